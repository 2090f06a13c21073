using System;
using System.Runtime.InteropServices;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Kernel.NMathNative
{
  /// <summary>
  /// The native one-dimensional convolution and correlation tasks for double, float, DoubleComplex
  /// and FloatComplex data: create (with x fixed, or with x given at each run), run, delete. Every
  /// call returns the native status, 0 for success.
  /// </summary>
  internal static class ConvCorrNative
  {
    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int NewConvTask1d( ref IntPtr task, int mode, int xshape, int yshape, int zshape );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int NewConvTaskX1d( ref IntPtr task, int mode, int xshape, int yshape, int zshape, double* x, int xstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int Execute1DConvTask( IntPtr task, double* x, int xstride, double* y, int ystride, double* z, int zstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int ExecuteX1DConvTask( IntPtr task, double* y, int ystride, double* z, int zstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int NewConvTask1s( ref IntPtr task, int mode, int xshape, int yshape, int zshape );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int NewConvTaskX1s( ref IntPtr task, int mode, int xshape, int yshape, int zshape, float* x, int xstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int sExecute1DConvTask( IntPtr task, float* x, int xstride, float* y, int ystride, float* z, int zstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int sExecuteX1DConvTask( IntPtr task, float* y, int ystride, float* z, int zstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int NewConvTask1z( ref IntPtr task, int mode, int xshape, int yshape, int zshape );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int NewConvTaskX1z( ref IntPtr task, int mode, int xshape, int yshape, int zshape, DoubleComplex* x, int xstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int Execute1DConvTaskz( IntPtr task, DoubleComplex* x, int xstride, DoubleComplex* y, int ystride, DoubleComplex* z, int zstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int ExecuteX1DConvTaskz( IntPtr task, DoubleComplex* y, int ystride, DoubleComplex* z, int zstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int NewConvTask1c( ref IntPtr task, int mode, int xshape, int yshape, int zshape );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int NewConvTaskX1c( ref IntPtr task, int mode, int xshape, int yshape, int zshape, FloatComplex* x, int xstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int sExecute1DConvTaskc( IntPtr task, FloatComplex* x, int xstride, FloatComplex* y, int ystride, FloatComplex* z, int zstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int sExecuteX1DConvTaskc( IntPtr task, FloatComplex* y, int ystride, FloatComplex* z, int zstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int NewCorrTask1d( ref IntPtr task, int mode, int xshape, int yshape, int zshape );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int NewCorrTaskX1d( ref IntPtr task, int mode, int xshape, int yshape, int zshape, double* x, int xstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int ExecuteCorrTask1Dd( IntPtr task, double* x, int xstride, double* y, int ystride, double* z, int zstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int ExecuteCorrTaskX1Dd( IntPtr task, double* y, int ystride, double* z, int zstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int NewCorrTask1s( ref IntPtr task, int mode, int xshape, int yshape, int zshape );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int NewCorrTaskX1s( ref IntPtr task, int mode, int xshape, int yshape, int zshape, float* x, int xstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int ExecuteCorrTask1Ds( IntPtr task, float* x, int xstride, float* y, int ystride, float* z, int zstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int ExecuteCorrTaskX1Ds( IntPtr task, float* y, int ystride, float* z, int zstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int NewCorrTask1z( ref IntPtr task, int mode, int xshape, int yshape, int zshape );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int NewCorrTaskX1z( ref IntPtr task, int mode, int xshape, int yshape, int zshape, DoubleComplex* x, int xstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int ExecuteCorrTask1Dz( IntPtr task, DoubleComplex* x, int xstride, DoubleComplex* y, int ystride, DoubleComplex* z, int zstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int ExecuteCorrTaskX1Dz( IntPtr task, DoubleComplex* y, int ystride, DoubleComplex* z, int zstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int NewCorrTask1c( ref IntPtr task, int mode, int xshape, int yshape, int zshape );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int NewCorrTaskX1c( ref IntPtr task, int mode, int xshape, int yshape, int zshape, FloatComplex* x, int xstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int ExecuteCorrTask1Dc( IntPtr task, FloatComplex* x, int xstride, FloatComplex* y, int ystride, FloatComplex* z, int zstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int ExecuteCorrTaskX1Dc( IntPtr task, FloatComplex* y, int ystride, FloatComplex* z, int zstride );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int SetPrecision( IntPtr task, int precision );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int ConvDeleteTask( ref IntPtr task );

    [DllImport( KernelBase.NMATH_LAPACK_DLL )]
    public static extern unsafe int CorrDeleteTask( ref IntPtr task );
  }
}
