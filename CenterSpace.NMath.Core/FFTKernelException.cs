using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Exceptions thrown by Fast Fourier Transform kernel functions.
    /// </summary>
    public class FFTKernelException : NMathException
    {
        /// <summary>
        /// Construct a new FFTKernelException with default error message.
        /// </summary>
        public FFTKernelException() : base()
        {}

        /// <summary>
        /// Construct a new FFTKernelException with the specified error message.
        /// </summary>
        /// <param name="s">error message</param>
        public FFTKernelException(String s) : base(s)
        {}

        /// <summary>
        /// Construct a new FFTKernelException with the specified error message
        /// and inner exception.
        /// </summary>
        /// <param name="s">error message</param>
        /// <param name="e">inner exception</param>
        public FFTKernelException(String s, Exception e) : base(s, e)
        {}

        /// <summary>
        /// Construct a new FFTKernelException with the specified error message
        /// and error code.
        /// </summary>
        /// <param name="s">error message</param>
        /// <param name="errorcode">error code</param>
        /// <param name="dimension">dimension of the FFT operation</param>
        /// <param name="length">length of the data</param>
        /// <param name="precision">precision used in the FFT operation</param>
        /// <param name="domain">FFT domain of the operation</param>
        public FFTKernelException(string s, int errorcode, int dimension,
            int length, FFTPrecision precision, FFTDomain domain) :
            base(String.Format("{0} \n Error code:{1} \n " +
            "Dimension: {2} Length: {3} Precision: {4} Domain: {5} Forward",
                s, errorcode, dimension, length, precision, domain))
        {}
    }
}
