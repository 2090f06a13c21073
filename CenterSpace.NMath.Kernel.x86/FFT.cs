using System;
using System.Runtime.InteropServices;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Kernel
{
    /// <summary>
    /// Configuration parameters of a native FFT descriptor (the native API's numbers).
    /// </summary>
    public enum FFTParameter
    {
        ForwardScale = 4,
        BackwardScale = 5,
        NumberOfTransforms = 7,
        ConjugateEvenStorage = 10,
        PlacementOption = 11,
        InputStrides = 12,
        FwdDistance = 58
    }

    /// <summary>
    /// Whether a transform overwrites its input (the native API's numbers).
    /// </summary>
    public enum FFTPlacement
    {
        InPlace = 43,
        NotInPlace = 44
    }

    /// <summary>
    /// How the conjugate-even result of a real transform is stored (the native API's numbers).
    /// </summary>
    public enum FFTStorage
    {
        ComplexComplex = 39
    }

    /// <summary>
    /// Classes of native FFT status codes (the native API's numbers).
    /// </summary>
    public enum FFTErrorClass
    {
        NoError = 0,
        MemoryError = 1,
        InvalidConfiguration = 2,
        InconsistentConfiguration = 3
    }

    /// <summary>
    /// The native FFT descriptor API: create, configure, commit, copy and destroy a descriptor.
    /// </summary>
    public static class FFT
    {
        // The native numbers of the core's precision and domain.
        private static int Native( FFTPrecision precision )
        {
            return precision == FFTPrecision.Double ? 36 : 35;
        }

        private static int Native( FFTDomain domain )
        {
            return domain == FFTDomain.Real ? 33 : 32;
        }

        [DllImport( KernelBase.NMATH_LAPACK_DLL, EntryPoint = "DftiCreateDescriptor" )]
        private static extern long CreateDescriptor( out IntPtr handle, int precision, int domain,
          long dimension, IntPtr lengthOrLengths );

        public static long CreateDFTIConfiguration( out IntPtr handle, FFTPrecision precision,
          FFTDomain domain, int dimension, int length )
        {
            return CreateDescriptor( out handle, Native( precision ), Native( domain ), dimension, (IntPtr)length );
        }

        public static unsafe long CreateDFTIConfiguration( out IntPtr handle, FFTPrecision precision,
          FFTDomain domain, int dimension, int* lengths )
        {
            return CreateDescriptor( out handle, Native( precision ), Native( domain ), dimension, (IntPtr)lengths );
        }

        [DllImport( KernelBase.NMATH_LAPACK_DLL, EntryPoint = "DftiCommitDescriptor" )]
        public static extern long CommitDFTIConfiguration( IntPtr handle );

        [DllImport( KernelBase.NMATH_LAPACK_DLL, EntryPoint = "DftiCopyDescriptor" )]
        public static extern long CloneDFTIConfiguration( IntPtr handle, ref IntPtr clone );

        [DllImport( KernelBase.NMATH_LAPACK_DLL, EntryPoint = "DftiFreeDescriptor" )]
        public static extern long DestroyDFTIConfiguration( ref IntPtr handle );

        [DllImport( KernelBase.NMATH_LAPACK_DLL, EntryPoint = "DftiErrorClass" )]
        public static extern bool IsErrorClass( long status, FFTErrorClass errorClass );

        // The native setter takes the value in the slot its parameter reads: an integer or pointer,
        // or a double.
        [DllImport( KernelBase.NMATH_LAPACK_DLL, EntryPoint = "DftiSetValue" )]
        private static extern long SetValue( IntPtr handle, FFTParameter parameter, IntPtr value, double realValue );

        public static long SetDFTIParameter( IntPtr handle, FFTParameter parameter, uint value )
        {
            return SetValue( handle, parameter, (IntPtr)value, 0 );
        }

        public static long SetDFTIParameter( IntPtr handle, FFTParameter parameter, int value )
        {
            return SetValue( handle, parameter, (IntPtr)value, 0 );
        }

        public static long SetDFTIParameter( IntPtr handle, FFTParameter parameter, double value )
        {
            return SetValue( handle, parameter, IntPtr.Zero, value );
        }

        public static unsafe long SetDFTIParameter( IntPtr handle, FFTParameter parameter, int[] values )
        {
            fixed( int* p = values )
            {
                return SetValue( handle, parameter, (IntPtr)p, 0 );
            }
        }

        [DllImport( KernelBase.NMATH_LAPACK_DLL, EntryPoint = "DftiGetValue" )]
        public static extern long GetDFTIParameter( IntPtr handle, FFTParameter parameter, int[] values );

        [DllImport( KernelBase.NMATH_LAPACK_DLL, EntryPoint = "DftiGetValue" )]
        public static extern long GetDFTIParameter( IntPtr handle, FFTParameter parameter, ref int value );

        [DllImport( KernelBase.NMATH_LAPACK_DLL, EntryPoint = "DftiGetValue" )]
        public static extern long GetDFTIParameter( IntPtr handle, FFTParameter parameter, ref double value );

        [DllImport( KernelBase.NMATH_LAPACK_DLL, EntryPoint = "DftiGetValue" )]
        public static extern long GetDFTIParameter( IntPtr handle, FFTParameter parameter, ref float value );

        [DllImport( KernelBase.NMATH_LAPACK_DLL, EntryPoint = "DftiGetValue" )]
        public static extern long GetDFTIParameter( IntPtr handle, FFTParameter parameter, ref FFTPlacement value );
    }
}
