/*
 * Wraps native vector math routines from the library named by NMATH_LAPACK_DLL behind the
 * IVectorMathKernel methods. Element-wise div, mul and sub pass whole arrays straight to the
 * native calls. Cos, Exp and Ln take a count, a stride and an offset for both the input and the
 * output. For real data with a non-unit stride, PrepareStrides first gathers the strided elements
 * into contiguous temporaries. The native routine then runs on contiguous memory, and a native
 * unpack scatters the results back to the strided output. Complex overloads take no stride and
 * work directly on consecutive elements starting at each offset.
 */
using System;
using System.Runtime.InteropServices;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Kernel
{
  /// <summary>
  /// The NMATH_LAPACK_DLL name used by every DllImport here is inherited from KernelBase, and each
  /// extern binds to the export with the same name as the declared method.
  /// </summary>
  public class VectorMathFunctions : KernelBase, IVectorMathKernel
  {
    //// operator kernels

    #region div

    #region intrinsics

    // vector div vector
    [DllImport( NMATH_LAPACK_DLL )]
    private static extern void vdDiv(
      int size, double[] vectorA, double[] vectorB, double[] vectorScaledReal );

    /// <summary>
    /// Float arrays, like the double arrays above, are blittable, so the marshaller passes a
    /// pointer to element 0 for the duration of the call and values the native code writes into the
    /// third array are visible afterwards.
    /// </summary>
    [DllImport( NMATH_LAPACK_DLL )]
    private static extern void vsDiv(
      int size, float[] vectorA, float[] vectorB, float[] vectorScaledReal );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern void vcDiv(
      int size, FloatComplex[] vectorA, FloatComplex[] vectorB,
      FloatComplex[] vectorScaled );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern void vzDiv(
      int size, DoubleComplex[] vectorA, DoubleComplex[] vectorB,
      DoubleComplex[] vectorScaled );

    #endregion

    /// <summary>
    /// Writes a[i] / b[i] into r[i] for i from 0 to n-1. There is no offset, so all three arrays
    /// are used from index 0. Each must hold at least n elements, because the native routine
    /// receives only pointers and cannot check lengths.
    /// </summary>
    public void div( int n, double[] a, double[] b, double[] r )
    {
      vdDiv( n, a, b, r );
    }

    #endregion

    #region mul

    #region intrinsics

    // vector multiply vector
    [DllImport( NMATH_LAPACK_DLL )]
    private static extern void vdMul(
      int size, double[] vectorA, double[] vectorB, double[] vectorScaledReal );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern void vsMul(
      int size, float[] vectorA, float[] vectorB, float[] vectorScaledReal );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern void vcMul(
      int size, FloatComplex[] vectorA, FloatComplex[] vectorB,
      FloatComplex[] vectorScaled );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern void vzMul(
      int size, DoubleComplex[] vectorA, DoubleComplex[] vectorB,
      DoubleComplex[] vectorScaled );

    #endregion

    /// <inheritdoc/>
    public void mul( int n, double[] a, double[] b, double[] r )
    {
      // Same contract as div: the products of the first n elements of a and b are written to r
      // starting at index 0.
      vdMul( n, a, b, r );
    }

    #endregion

    #region sub

    #region intrinsics

    // vector subtract vector
    [DllImport( NMATH_LAPACK_DLL )]
    private static extern void vdSub(
      int size, double[] vectorA, double[] vectorB, double[] vectorScaledReal );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern void vsSub(
      int size, float[] vectorA, float[] vectorB, float[] vectorScaledReal );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern void vcSub(
      int size, FloatComplex[] vectorA, FloatComplex[] vectorB,
      FloatComplex[] vectorScaled );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern void vzSub(
      int size, DoubleComplex[] vectorA, DoubleComplex[] vectorB,
      DoubleComplex[] vectorScaled );
    #endregion

    /// <inheritdoc/>
    public void sub( int n, double[] a, double[] b, double[] r )
    {
      // Subtraction counterpart of div and mul, with the same rule that every array holds at least
      // n elements from index 0.
      vdSub( n, a, b, r );
    }

    #endregion

    #region PrepareStrides

    /// <summary>
    /// Gathers each operand whose stride is not 1 into a new contiguous buffer of n elements and
    /// reports which operands were gathered. A unit-stride operand gets a null buffer and a false
    /// flag, so callers use the original array from its offset. Example: n = 3, a_stride = 2,
    /// a_offset = 1 packs a[1], a[3], a[5] into buffer1[0..2]. In the callers the second operand is
    /// the output y, so buffer2 starts out holding y's current strided values, which the kernel
    /// then overwrites.
    /// </summary>
    private static void PrepareStrides( int n,
      int a_stride,  // input
      int a_offset, double[] a, int b_stride,
      int b_offset, double[] b,
      out double[] buffer1, out double[] buffer2,
      out bool requireBuffer1, out bool requireBuffer2 ) // output
    {
      // Each flag is set to true only inside its if branch, so clearing both here is what leaves
      // them definitely assigned on the other paths.
      requireBuffer1 = requireBuffer2 = false;

      if( a_stride != 1 )
      {
        buffer1 = new double[n];
        unsafe
        {
          // fixed pins a so the pointer to element a_offset stays valid while vdPackI reads n
          // values spaced a_stride apart. The destination is passed as a managed array. An
          // a_offset outside the array makes the address expression throw before any native call.
          fixed ( double* pa = &a[a_offset] )
            vdPackI( n, pa, a_stride, buffer1 );
        }
        requireBuffer1 = true;
      }
      else
        buffer1 = null;

      // The second operand is checked on its own, so any of the four combinations of the two flags
      // can be returned.
      if( b_stride != 1 )
      {
        buffer2 = new double[n];
        unsafe
        {
          fixed ( double* pb = &b[b_offset] )
            vdPackI( n, pb, b_stride, buffer2 );
        }
        requireBuffer2 = true;
      }
      else
        buffer2 = null;
    }

    /// <summary>
    /// Single-precision twin of the double overload, using vsPackI for the gather and the same
    /// null-and-false result for unit strides.
    /// </summary>
    private static void PrepareStrides( int n,
      int a_stride,  // input
      int a_offset, float[] a, int b_stride,
      int b_offset, float[] b,
      out float[] buffer1, out float[] buffer2,
      out bool requireBuffer1, out bool requireBuffer2 ) // output
    {
      requireBuffer1 = requireBuffer2 = false;

      if( a_stride != 1 )
      {
        buffer1 = new float[n];
        unsafe
        {
          fixed ( float* pa = &a[a_offset] )
            vsPackI( n, pa, a_stride, buffer1 );
        }
        requireBuffer1 = true;
      }
      else
        buffer1 = null;

      if( b_stride != 1 )
      {
        buffer2 = new float[n];
        unsafe
        {
          fixed ( float* pb = &b[b_offset] )
            vsPackI( n, pb, b_stride, buffer2 );
        }
        requireBuffer2 = true;
      }
      else
        buffer2 = null;
    }

    #endregion

    #region trig

    #region Cosine

    // cos
    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void vdCos( int size,
      double* vectorA, double* vectorReal );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void vsCos( int size,
      float* vectorA, float* vectorReal );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void vcCos( int size,
      FloatComplex* vectorA, FloatComplex* vectorReal );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void vzCos( int size,
      DoubleComplex* vectorA, DoubleComplex* vectorReal );

    /// <inheritdoc/>
    public unsafe void Cos( int n, int a_inc, int a_offset, double[] a,
      int y_inc, int y_offset, double[] y )
    {
      // Computes the cosine of n strided elements of a into n strided elements of y. The two flags
      // choose where the kernel reads (gathered buffer or a directly) and where it writes (y
      // directly or a temporary that is scattered afterwards).
      double[] buffer1 = null, buffer2 = null;
      bool requireBuffer1 = false, requireBuffer2 = false;
      PrepareStrides( n, a_inc, a_offset, a, y_inc, y_offset, y, out buffer1,
        out buffer2, out requireBuffer1, out requireBuffer2 );

      if( requireBuffer1 || requireBuffer2 )
      {
        // Only the input was gathered. The kernel reads the packed buffer1 and writes straight
        // into y, which is contiguous from y_offset because y_inc is 1.
        if( !requireBuffer2 )
        {
          fixed ( double* pb2 = &buffer1[0], py = &y[y_offset] )
            vdCos( n, pb2, py );
        }
        else if( requireBuffer2 && !requireBuffer1 )
        {
          // Only the output is strided. The kernel reads a directly from a_offset and writes the
          // contiguous buffer2, which is scattered into y below.
          fixed ( double* pa = &a[a_offset], pb1 = &buffer2[0] )
            vdCos( n, pa, pb1 );
        }
        else
        {
          // Both operands are strided, so the kernel goes from one contiguous temporary to the
          // other and the stride is applied only by the scatter that follows.
          fixed ( double* pb1 = &buffer1[0], pb2 = &buffer2[0] )
            vdCos( n, pb1, pb2 );
        }

        // When y is strided the results are packed in buffer2, and vdUnpackI spreads them out with
        // step y_inc starting at y_offset. For example, n = 3, y_inc = 3, y_offset = 0 fills y[0],
        // y[3] and y[6]. This must follow the kernel call, since buffer2 holds results only after
        // it returns.
        if( requireBuffer2 )
        {
          fixed ( double* pb2 = &buffer2[0], py = &y[y_offset] )
            vdUnpackI( n, pb2, py, y_inc );
        }
      }
      else
      {
        // Both strides are 1, so no temporaries are allocated and the kernel works directly on the
        // pinned arrays from their offsets.
        fixed ( double* pa = &a[a_offset], py = &y[y_offset] )
          vdCos( n, pa, py );
      }
    }

    /// <inheritdoc/>
    public unsafe void Cos( int n, int a_inc, int a_offset, float[] a,
      int y_inc, int y_offset, float[] y )
    {
      // Same buffering flow as the double Cos, with vsCos as the kernel and vsUnpackI for the
      // scatter.
      float[] buffer1 = null, buffer2 = null;
      bool requireBuffer1 = false, requireBuffer2 = false;
      PrepareStrides( n, a_inc, a_offset, a, y_inc, y_offset, y, out buffer1,
        out buffer2, out requireBuffer1, out requireBuffer2 );

      if( requireBuffer1 || requireBuffer2 )
      {
        if( !requireBuffer2 )
        {
          fixed ( float* pb2 = &buffer1[0], py = &y[y_offset] )
            vsCos( n, pb2, py );
        }
        else if( requireBuffer2 && !requireBuffer1 )
        {
          fixed ( float* pa = &a[a_offset], pb1 = &buffer2[0] )
            vsCos( n, pa, pb1 );
        }
        else
        {
          fixed ( float* pb1 = &buffer1[0], pb2 = &buffer2[0] )
            vsCos( n, pb1, pb2 );
        }

        if( requireBuffer2 )
        {
          fixed ( float* pb2 = &buffer2[0], py = &y[y_offset] )
            vsUnpackI( n, pb2, py, y_inc );
        }
      }
      else
      {
        fixed ( float* pa = &a[a_offset], py = &y[y_offset] )
          vsCos( n, pa, py );
      }
    }

    /// <inheritdoc/>
    public unsafe void Cos( int n, int a_offset, DoubleComplex[] a,
      int y_offset, DoubleComplex[] y )
    {
      // Complex overloads take no stride: n consecutive elements are read from a_offset and n
      // consecutive elements written from y_offset. Both arrays stay pinned for the call.
      fixed ( DoubleComplex* pa = &a[a_offset], py = &y[y_offset] )
        vzCos( n, pa, py );
    }

    /// <inheritdoc/>
    public unsafe void Cos( int n, int a_offset, FloatComplex[] a,
      int y_offset, FloatComplex[] y )
    {
      // Single-precision complex form of the cosine, with the same contiguous layout and pinning
      // as the double complex overload.
      fixed ( FloatComplex* pa = &a[a_offset], py = &y[y_offset] )
        vcCos( n, pa, py );
    }

    #endregion

    #endregion

    #region trans

    #region Exp

    // exp
    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void vdExp( int size,
      double* vectorA, double* vectorReal );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void vsExp( int size,
      float* vectorA, float* vectorReal );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void vcExp( int size,
      FloatComplex* vectorA, FloatComplex* vectorReal );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void vzExp( int size,
      DoubleComplex* vectorA, DoubleComplex* vectorReal );

    /// <inheritdoc/>
    public unsafe void Exp( int n, int a_inc, int a_offset, double[] a,
      int y_inc, int y_offset, double[] y )
    {
      // Exponential over strided real data, following the same pack, compute and unpack sequence
      // as Cos with vdExp as the kernel.
      double[] buffer1 = null, buffer2 = null;
      bool requireBuffer1 = false, requireBuffer2 = false;
      PrepareStrides( n, a_inc, a_offset, a, y_inc, y_offset, y, out buffer1,
        out buffer2, out requireBuffer1, out requireBuffer2 );

      if( requireBuffer1 || requireBuffer2 )
      {
        if( !requireBuffer2 )
        {
          fixed ( double* pb2 = &buffer1[0], py = &y[y_offset] )
            vdExp( n, pb2, py );
        }
        else if( requireBuffer2 && !requireBuffer1 )
        {
          // The pointer named pb1 refers to buffer2, the output temporary, so this path writes
          // results there rather than into y.
          fixed ( double* pa = &a[a_offset], pb1 = &buffer2[0] )
            vdExp( n, pa, pb1 );
        }
        else
        {
          fixed ( double* pb1 = &buffer1[0], pb2 = &buffer2[0] )
            vdExp( n, pb1, pb2 );
        }

        if( requireBuffer2 )
        {
          fixed ( double* pb2 = &buffer2[0], py = &y[y_offset] )
            vdUnpackI( n, pb2, py, y_inc );
        }
      }
      else
      {
        // With unit strides the only work is pinning both arrays at their offsets and one native
        // call.
        fixed ( double* pa = &a[a_offset], py = &y[y_offset] )
          vdExp( n, pa, py );
      }
    }

    /// <inheritdoc/>
    public unsafe void Exp( int n, int a_inc, int a_offset, float[] a,
      int y_inc, int y_offset, float[] y )
    {
      // Float Exp mirrors the double version, with vsExp as the kernel and vsUnpackI for the
      // scatter.
      float[] buffer1 = null, buffer2 = null;
      bool requireBuffer1 = false, requireBuffer2 = false;
      PrepareStrides( n, a_inc, a_offset, a, y_inc, y_offset, y, out buffer1,
        out buffer2, out requireBuffer1, out requireBuffer2 );

      if( requireBuffer1 || requireBuffer2 )
      {
        if( !requireBuffer2 )
        {
          fixed ( float* pb2 = &buffer1[0], py = &y[y_offset] )
            vsExp( n, pb2, py );
        }
        else if( requireBuffer2 && !requireBuffer1 )
        {
          fixed ( float* pa = &a[a_offset], pb1 = &buffer2[0] )
            vsExp( n, pa, pb1 );
        }
        else
        {
          fixed ( float* pb1 = &buffer1[0], pb2 = &buffer2[0] )
            vsExp( n, pb1, pb2 );
        }

        if( requireBuffer2 )
        {
          fixed ( float* pb2 = &buffer2[0], py = &y[y_offset] )
            vsUnpackI( n, pb2, py, y_inc );
        }
      }
      else
      {
        fixed ( float* pa = &a[a_offset], py = &y[y_offset] )
          vsExp( n, pa, py );
      }
    }

    /// <inheritdoc/>
    public unsafe void Exp( int n, int a_offset, DoubleComplex[] a,
      int y_offset, DoubleComplex[] y )
    {
      // Complex exponential over consecutive elements. At least n elements must exist after each
      // offset, because the native call receives only raw pointers.
      fixed ( DoubleComplex* pa = &a[a_offset], py = &y[y_offset] )
        vzExp( n, pa, py );
    }

    /// <inheritdoc/>
    public unsafe void Exp( int n, int a_offset, FloatComplex[] a,
      int y_offset, FloatComplex[] y )
    {
      fixed ( FloatComplex* pa = &a[a_offset], py = &y[y_offset] )
        vcExp( n, pa, py );
    }

    #endregion

    #region Ln

    // ln
    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void vdLn( int size,
      double* vectorA, double* vectorReal );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void vsLn( int size,
      float* vectorA, float* vectorReal );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void vcLn( int size,
      FloatComplex* vectorA, FloatComplex* vectorReal );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void vzLn( int size,
      DoubleComplex* vectorA, DoubleComplex* vectorReal );

    /// <inheritdoc/>
    public unsafe void Ln( int n, int a_inc, int a_offset, double[] a,
      int y_inc, int y_offset, double[] y )
    {
      // Natural logarithm with the same four-way buffer selection as Cos and Exp. Results for zero
      // or negative inputs come from vdLn itself, since this wrapper passes values through
      // unchanged.
      double[] buffer1 = null, buffer2 = null;
      bool requireBuffer1 = false, requireBuffer2 = false;
      PrepareStrides( n, a_inc, a_offset, a, y_inc, y_offset, y, out buffer1,
        out buffer2, out requireBuffer1, out requireBuffer2 );

      if( requireBuffer1 || requireBuffer2 )
      {
        if( !requireBuffer2 )
        {
          fixed ( double* pb2 = &buffer1[0], py = &y[y_offset] )
            vdLn( n, pb2, py );
        }
        else if( requireBuffer2 && !requireBuffer1 )
        {
          fixed ( double* pa = &a[a_offset], pb1 = &buffer2[0] )
            vdLn( n, pa, pb1 );
        }
        else
        {
          fixed ( double* pb1 = &buffer1[0], pb2 = &buffer2[0] )
            vdLn( n, pb1, pb2 );
        }

        if( requireBuffer2 )
        {
          // After vdLn has filled buffer2, the scatter writes every result to its strided position
          // in y, leaving the elements between strides untouched.
          fixed ( double* pb2 = &buffer2[0], py = &y[y_offset] )
            vdUnpackI( n, pb2, py, y_inc );
        }
      }
      else
      {
        fixed ( double* pa = &a[a_offset], py = &y[y_offset] )
          vdLn( n, pa, py );
      }
    }

    /// <inheritdoc/>
    public unsafe void Ln( int n, int a_inc, int a_offset, float[] a,
      int y_inc, int y_offset, float[] y )
    {
      // Float Ln mirrors the double version, with vsLn and vsUnpackI.
      float[] buffer1 = null, buffer2 = null;
      bool requireBuffer1 = false, requireBuffer2 = false;
      PrepareStrides( n, a_inc, a_offset, a, y_inc, y_offset, y, out buffer1,
        out buffer2, out requireBuffer1, out requireBuffer2 );

      if( requireBuffer1 || requireBuffer2 )
      {
        if( !requireBuffer2 )
        {
          fixed ( float* pb2 = &buffer1[0], py = &y[y_offset] )
            vsLn( n, pb2, py );
        }
        else if( requireBuffer2 && !requireBuffer1 )
        {
          fixed ( float* pa = &a[a_offset], pb1 = &buffer2[0] )
            vsLn( n, pa, pb1 );
        }
        else
        {
          fixed ( float* pb1 = &buffer1[0], pb2 = &buffer2[0] )
            vsLn( n, pb1, pb2 );
        }

        if( requireBuffer2 )
        {
          fixed ( float* pb2 = &buffer2[0], py = &y[y_offset] )
            vsUnpackI( n, pb2, py, y_inc );
        }
      }
      else
      {
        fixed ( float* pa = &a[a_offset], py = &y[y_offset] )
          vsLn( n, pa, py );
      }
    }

    /// <inheritdoc/>
    public unsafe void Ln( int n, int a_offset, DoubleComplex[] a,
      int y_offset, DoubleComplex[] y )
    {
      // Complex logarithm over consecutive elements from each offset, with no gathering step.
      fixed ( DoubleComplex* pa = &a[a_offset], py = &y[y_offset] )
        vzLn( n, pa, py );
    }

    /// <inheritdoc/>
    public unsafe void Ln( int n, int a_offset, FloatComplex[] a,
      int y_offset, FloatComplex[] y )
    {
      // Single-precision complex logarithm, using the same pinned contiguous layout as the other
      // complex overloads.
      fixed ( FloatComplex* pa = &a[a_offset], py = &y[y_offset] )
        vcLn( n, pa, py );
    }

    #endregion

    #endregion

    #region [Un]PackI
    // pack/unpack strided double vectors
    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void vdPackI(
      int size, double* vecx, int incx, double[] vecz );

    // pack/unpack strided float vectors
    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void vsPackI(
      int size, float* vecx, int incx, float[] vecz );

    // double vector pack/unpack
    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void vdUnpackI(
      int size, double* vecx, double* vecy, int incy );

    // float vector pack/unpack
    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void vsUnpackI(
      int size, float* vecx, float* vecy, int incy );

    #endregion
  }
}
