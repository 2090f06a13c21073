using System;
using System.Runtime.InteropServices;
using Codes;

namespace CenterSpace.NMath.Kernel
{
  /// <summary>
  /// The native FFT descriptor API. A descriptor is created for a precision, domain and lengths,
  /// configured value by value, committed, then run forward or backward. The Codes values are
  /// passed to the native library as they are.
  /// </summary>
  internal static class NativeFftApi
  {
    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern long DftiCreateDescriptor( ref IntPtr handle, ResultCode precision,
      ResultCode domain, long dimension, long length );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe long DftiCreateDescriptor( ref IntPtr handle, ResultCode precision,
      ResultCode domain, long dimension, int* lengths );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern long DftiCommitDescriptor( IntPtr handle );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern long DftiCopyDescriptor( IntPtr handle, ref IntPtr copy );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern long DftiFreeDescriptor( ref IntPtr handle );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern bool DftiErrorClass( long status, LevelCode errorClass );

    // The native setter takes the value in the slot its parameter reads: an integer or pointer,
    // or a double.
    [DllImport( KernelBase.NMATH_LAPACK_DLL, EntryPoint = "DftiSetValue" )]
    private static extern long SetValue( IntPtr handle, StateCode parameter, IntPtr value, double realValue );

    public static long DftiSetValue( IntPtr handle, StateCode parameter, int value )
    {
      return SetValue( handle, parameter, (IntPtr)value, 0 );
    }

    public static long DftiSetValue( IntPtr handle, StateCode parameter, ResultCode value )
    {
      return SetValue( handle, parameter, (IntPtr)(int)value, 0 );
    }

    public static long DftiSetValue( IntPtr handle, StateCode parameter, double value )
    {
      return SetValue( handle, parameter, IntPtr.Zero, value );
    }

    public static unsafe long DftiSetValue( IntPtr handle, StateCode parameter, int[] values )
    {
      fixed( int* p = values )
      {
        return SetValue( handle, parameter, (IntPtr)p, 0 );
      }
    }

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern long DftiGetValue( IntPtr handle, StateCode parameter, ref ResultCode value );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern long DftiGetValue( IntPtr handle, StateCode parameter, ref int value );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern long DftiGetValue( IntPtr handle, StateCode parameter, ref float value );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern long DftiGetValue( IntPtr handle, StateCode parameter, ref double value );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern long DftiGetValue( IntPtr handle, StateCode parameter, int[] values );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe long DftiComputeForward( IntPtr handle, void* data );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe long DftiComputeForward( IntPtr handle, void* inData, void* outData );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe long DftiComputeBackward( IntPtr handle, void* data );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe long DftiComputeBackward( IntPtr handle, void* inData, void* outData );
  }
}
