using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// BLAS and LAPACK kernel (DotNetBlas).
    /// </summary>
    public interface INMathKernel
    {
    }

    /// <summary>
    /// Element-wise vector math kernel (VectorMathFunctions).
    /// </summary>
    public interface IVectorMathKernel
    {
    }

    /// <summary>
    /// One-dimensional convolution kernel.
    /// </summary>
    public interface IConvolutionKernel
    {
    }

    /// <summary>
    /// One-dimensional correlation kernel.
    /// </summary>
    public interface ICorrelationKernel
    {
    }

    /// <summary>
    /// Runs transforms on the descriptor that an <see cref="IFFTManager"/> holds.
    /// </summary>
    public interface IFFTKernel
    {
        /// <summary>
        /// Runs the manager's transform in place on data (an array of the element type the
        /// manager's precision and domain call for).
        /// </summary>
        void Transform(IFFTManager manager, FFTDirection direction, Array data);

        /// <summary>
        /// Runs the manager's transform from input into output.
        /// </summary>
        void Transform(IFFTManager manager, FFTDirection direction, Array input, Array output);
    }

    /// <summary>
    /// Hands out FFT kernels.
    /// </summary>
    public interface IFFTKernelInstantiator
    {
        /// <summary>
        /// Returns a new FFT kernel.
        /// </summary>
        IFFTKernel CreateKernel();
    }

    /// <summary>
    /// Owns a native FFT descriptor and its settings.
    /// </summary>
    public interface IFFTManager : ICloneable, IDisposable, ISerializable
    {
        IntPtr DescriptorHandle { get; }
        IFFTManager GetInstance();
        IFFTManager FromSerializationInfo(SerializationInfo si, StreamingContext ctx);
        int Length { get; }
        FFTPrecision Precision { get; }
        FFTDomain Domain { get; }
        int Dimension { get; }
        bool IsInPlace();
        int DataStride { get; set; }
        int DataOffset { get; set; }
        int SignalCount { get; set; }
        int SignalStride { get; set; }
        void SetInPlace();
        void SetOutOfPlace();
        void SetForwardScale(double scale);
        double GetForwardScaleFactor();
        void SetBackwardScale(double scale);
        double GetBackwardScaleFactor();
        void CommitConfiguration();
    }

    /// <summary>
    /// A native convolution or correlation task and the shapes it was created with.
    /// </summary>
    public interface IConvCorrManager
    {
        IntPtr TaskDescriptor { get; }
        int XShape { get; }
        int YShape { get; }
        int ZShape { get; }
    }

    /// <summary>
    /// Convolution method; the values are the native task API's mode numbers.
    /// </summary>
    public enum ConvolutionMode { Auto = 0, Direct = 1, FFT = 2 }

    /// <summary>
    /// Correlation method; the values are the native task API's mode numbers.
    /// </summary>
    public enum CorrelationMode { Auto = 0, Direct = 1, FFT = 2 }
}

namespace CenterSpace.NMath.Matrix
{
    /// <summary>
    /// Structured-matrix kernel (MatrixDotNetBlas).
    /// </summary>
    public interface IMatrixKernel
    {
    }
}
