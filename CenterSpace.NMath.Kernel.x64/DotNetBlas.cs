/*
 * Wraps native BLAS, LAPACK and random-number entry points, and adds managed loops that work on
 * strided vectors and submatrices of float, double and complex data blocks. Most methods pin the
 * block's backing array with fixed, work out a start index from the block's Offset, and then
 * either hand raw pointers to a P/Invoke routine or walk the memory in C# by stride.
 * AdjustVectorOffset moves that start index when an increment is negative. Submatrix operations
 * either run one vector routine per column, using the row stride as the element increment, or
 * visit every element through nested row and column loops. The only shared state is the
 * SAFE_DIVIDE constant, and no method keeps data between calls.
 */
using System;
using System.Runtime.InteropServices;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Kernel {
public partial class DotNetBlas : KernelBase, INMathKernel {

#region Native Methods

	/// <summary>
	/// Releases the internal memory buffers MKL keeps for itself. It takes no arguments and is
	/// reached only through MklFreeBuffers.
	/// </summary>
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "MKL_FreeBuffers")]
	private static extern void MKL_FreeBuffers();

	/// <summary>
	/// These Fortran-style entry points, named with a trailing underscore, take every argument by
	/// reference. That is why dimensions, leading dimensions and flags are passed as the addresses
	/// of locals or parameters rather than as values.
	/// </summary>
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cgecon_")]
	private static extern unsafe int cgecon_(char* norm, int* n, FloatComplex* a, int* lda, float* anorm, float* rcond,
		FloatComplex* work, float* rwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cgelsy_")]
	private static extern unsafe int cgelsy_(int* m, int* n, int* nrhs, FloatComplex* a, int* lda, FloatComplex* b, int* ldb,
		int* jpvt, float* rcond, int* rank, FloatComplex* work, int* lwork, float* rwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cgetrf_")]
	private static extern unsafe int cgetrf_(int* m, int* n, FloatComplex* a, int* lda, int* ipiv, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cgetri_")]
	private static extern unsafe int cgetri_(int* n, FloatComplex* a, int* lda, int* ipiv, FloatComplex* work, int* lwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cgetrs_")]
	private static extern unsafe int cgetrs_(char* trans, int* n, int* nrhs, FloatComplex* a, int* lda, int* ipiv,
		FloatComplex* b, int* ldb, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "clatdf_")]
	private static extern unsafe int clatdf_(int* ijob, int* n, FloatComplex* z, int* ldz, FloatComplex* rhs, float* rdsum,
		float* rdscal, int* ipiv, int* jpiv);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "ctgsy2_")]
	private static extern unsafe int ctgsy2_(char* trans, int* ijob, int* m, int* n, FloatComplex* a, int* lda, FloatComplex* b,
		int* ldb, FloatComplex* c, int* ldc, FloatComplex* d, int* ldd, FloatComplex* e, int* lde, FloatComplex* f, int* ldf,
		float* scale, float* rdsum, float* rdscal, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "ctrsm_")]
	private static extern unsafe int ctrsm_(char* side, char* uplo, char* transa, char* diag, int* m, int* n,
		FloatComplex* alpha, FloatComplex* a, int* lda, FloatComplex* b, int* ldb);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dcopy_")]
	private static extern unsafe int dcopy_(int* n, double* x, int* incx, double* y, int* incy);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgecon_")]
	private static extern unsafe int dgecon_(char* norm, int* n, double* a, int* lda, double* anorm, double* rcond,
		double* work, int* iwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgels_")]
	private static extern unsafe int dgels_(char* trans, int* m, int* n, int* nrhs, double* a, int* lda, double* b, int* ldb,
		double* work, int* lwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgelsd_")]
	private static extern unsafe int dgelsd_(int* m, int* n, int* nrhs, double* a, int* lda, double* b, int* ldb, double* s,
		double* rcond, int* rank, double* work, int* lwork, int* iwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgelss_")]
	private static extern unsafe int dgelss_(int* m, int* n, int* nrhs, double* a, int* lda, double* b, int* ldb, double* s,
		double* rcond, int* rank, double* work, int* lwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgelsx_")]
	private static extern unsafe int dgelsx_(int* m, int* n, int* nrhs, double* a, int* lda, double* b, int* ldb, int* jpvt,
		double* rcond, int* rank, double* work, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgelsy_")]
	private static extern unsafe int dgelsy_(int* m, int* n, int* nrhs, double* a, int* lda, double* b, int* ldb, int* jpvt,
		double* rcond, int* rank, double* work, int* lwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgemm_")]
	private static extern unsafe int dgemm_(char* transa, char* transb, int* m, int* n, int* k, double* alpha, double* a,
		int* lda, double* b, int* ldb, double* beta, double* c, int* ldc);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgemv_")]
	private static extern unsafe int dgemv_(char* trans, int* m, int* n, double* alpha, double* a, int* lda, double* x,
		int* incx, double* beta, double* y, int* incy);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgeqrf_")]
	private static extern unsafe int dgeqrf_(int* m, int* n, double* a, int* lda, double* tau, double* work, int* lwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgesv_")]
	private static extern unsafe int dgesv_(int* n, int* nrhs, double* a, int* lda, int* ipiv, double* b, int* ldb, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgesvd_")]
	private static extern unsafe int dgesvd_(char* jobu, char* jobvt, int* m, int* n, double* a, int* lda, double* s,
		double* u, int* ldu, double* vt, int* ldvt, double* work, int* lwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgesvx_")]
	private static extern unsafe int dgesvx_(char* fact, char* trans, int* n, int* nrhs, double* a, int* lda, double* af,
		int* ldaf, int* ipiv, char* equed, double* r, double* c, double* b, int* ldb, double* x, int* ldx, double* rcond,
		double* ferr, double* berr, double* work, int* iwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgetrf_")]
	private static extern unsafe int dgetrf_(int* m, int* n, double* a, int* lda, int* ipiv, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgetri_")]
	private static extern unsafe int dgetri_(int* n, double* a, int* lda, int* ipiv, double* work, int* lwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgetrs_")]
	private static extern unsafe int dgetrs_(char* trans, int* n, int* nrhs, double* a, int* lda, int* ipiv, double* b,
		int* ldb, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgtsv_")]
	private static extern unsafe int dgtsv_(int* n, int* nrhs, double* dl, double* d, double* du, double* b, int* ldb, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgtsvx_")]
	private static extern unsafe int dgtsvx_(char* fact, char* trans, int* n, int* nrhs, double* dl, double* d, double* du,
		double* dlf, double* df, double* duf, double* du2, int* ipiv, double* b, int* ldb, double* x, int* ldx,
		double* rcond, double* ferr, double* berr, double* work, int* iwork, int* info);

	/// <summary>
	/// ?lange returns the norm value directly. In the LAPACK convention, work is only read for the
	/// infinity norm 'I', where it needs at least m entries.
	/// </summary>
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dlange_")]
	private static extern unsafe double dlange_(char* norm, int* m, int* n, double* a, int* lda, double* work);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "slange_")]
	private static extern unsafe float slange_(char* norm, int* m, int* n, float* a, int* lda, float* work);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "clange_")]
	private static extern unsafe float clange_(char* norm, int* m, int* n, FloatComplex* a, int* lda, float* work);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zlange_")]
	private static extern unsafe double zlange_(char* norm, int* m, int* n, DoubleComplex* a, int* lda, double* work);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dlatdf_")]
	private static extern unsafe int dlatdf_(int* ijob, int* n, double* z, int* ldz, double* rhs, double* rdsum,
		double* rdscal, int* ipiv, int* jpiv);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dnrm2_")]
	private static extern unsafe double dnrm2_(int* n, double* x, int* incx);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dormqr_")]
	private static extern unsafe int dormqr_(char* side, char* trans, int* m, int* n, int* k, double* a, int* lda,
		double* tau, double* c, int* ldc, double* work, int* lwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dtgsy2_")]
	private static extern unsafe int dtgsy2_(char* trans, int* ijob, int* m, int* n, double* a, int* lda, double* b, int* ldb,
		double* c, int* ldc, double* d, int* ldd, double* e, int* lde, double* f, int* ldf, double* scale, double* rdsum,
		double* rdscal, int* iwork, int* pq, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dtrsm_")]
	private static extern unsafe int dtrsm_(char* side, char* uplo, char* transa, char* diag, int* m, int* n,
		double* alpha, double* a, int* lda, double* b, int* ldb);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dznrm2_")]
	private static extern unsafe double dznrm2_(int* n, DoubleComplex* x, int* incx);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sdot_")]
	private static extern unsafe float sdot_(int* n, float* x, int* incx, float* y, int* incy);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sgecon_")]
	private static extern unsafe int sgecon_(char* norm, int* n, float* a, int* lda, float* anorm, float* rcond,
		float* work, int* iwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sgelsy_")]
	private static extern unsafe int sgelsy_(int* m, int* n, int* nrhs, float* a, int* lda, float* b, int* ldb, int* jpvt,
		float* rcond, int* rank, float* work, int* lwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sgemm_")]
	private static extern unsafe int sgemm_(char* transa, char* transb, int* m, int* n, int* k, float* alpha, float* a,
		int* lda, float* b, int* ldb, float* beta, float* c, int* ldc);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sgemv_")]
	private static extern unsafe int sgemv_(char* trans, int* m, int* n, float* alpha, float* a, int* lda, float* x,
		int* incx, float* beta, float* y, int* incy);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sgetrf_")]
	private static extern unsafe int sgetrf_(int* m, int* n, float* a, int* lda, int* ipiv, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sgetri_")]
	private static extern unsafe int sgetri_(int* n, float* a, int* lda, int* ipiv, float* work, int* lwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sgetrs_")]
	private static extern unsafe int sgetrs_(char* trans, int* n, int* nrhs, float* a, int* lda, int* ipiv, float* b,
		int* ldb, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "slatdf_")]
	private static extern unsafe int slatdf_(int* ijob, int* n, float* z, int* ldz, float* rhs, float* rdsum,
		float* rdscal, int* ipiv, int* jpiv);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "stgsy2_")]
	private static extern unsafe int stgsy2_(char* trans, int* ijob, int* m, int* n, float* a, int* lda, float* b, int* ldb,
		float* c, int* ldc, float* d, int* ldd, float* e, int* lde, float* f, int* ldf, float* scale, float* rdsum,
		float* rdscal, int* iwork, int* pq, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "strsm_")]
	private static extern unsafe int strsm_(char* side, char* uplo, char* transa, char* diag, int* m, int* n,
		float* alpha, float* a, int* lda, float* b, int* ldb);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zgecon_")]
	private static extern unsafe int zgecon_(char* norm, int* n, DoubleComplex* a, int* lda, double* anorm, double* rcond,
		DoubleComplex* work, double* rwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zgelsy_")]
	private static extern unsafe int zgelsy_(int* m, int* n, int* nrhs, DoubleComplex* a, int* lda, DoubleComplex* b,
		int* ldb, int* jpvt, double* rcond, int* rank, DoubleComplex* work, int* lwork, double* rwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zgetrf_")]
	private static extern unsafe int zgetrf_(int* m, int* n, DoubleComplex* a, int* lda, int* ipiv, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zgetri_")]
	private static extern unsafe int zgetri_(int* n, DoubleComplex* a, int* lda, int* ipiv, DoubleComplex* work,
		int* lwork, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zgetrs_")]
	private static extern unsafe int zgetrs_(char* trans, int* n, int* nrhs, DoubleComplex* a, int* lda, int* ipiv,
		DoubleComplex* b, int* ldb, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zlatdf_")]
	private static extern unsafe int zlatdf_(int* ijob, int* n, DoubleComplex* z, int* ldz, DoubleComplex* rhs,
		double* rdsum, double* rdscal, int* ipiv, int* jpiv);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "ztgsy2_")]
	private static extern unsafe int ztgsy2_(char* trans, int* ijob, int* m, int* n, DoubleComplex* a, int* lda,
		DoubleComplex* b, int* ldb, DoubleComplex* c, int* ldc, DoubleComplex* d, int* ldd, DoubleComplex* e, int* lde,
		DoubleComplex* f, int* ldf, double* scale, double* rdsum, double* rdscal, int* info);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "ztrsm_")]
	private static extern unsafe int ztrsm_(char* side, char* uplo, char* transa, char* diag, int* m, int* n,
		DoubleComplex* alpha, DoubleComplex* a, int* lda, DoubleComplex* b, int* ldb);

	/// <summary>
	/// The MKL statistics stream routines form a sequence. vslNewStream writes a handle through its
	/// pointer, the vdRng calls fill r with n doubles from that stream, and vslDeleteStream
	/// releases it, so the handle must outlive every generation call made with it.
	/// </summary>
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "vslNewStream")]
	private static extern unsafe int vslNewStream(IntPtr* stream, int brng, uint seed);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "vdRngUniform")]
	private static extern unsafe int vdRngUniform(int method, void* stream, int n, double* r, double a, double b);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "vdRngGaussian")]
	private static extern unsafe int vdRngGaussian(int method, void* stream, int n, double* r, double a, double sigma);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "vslDeleteStream")]
	private static extern unsafe int vslDeleteStream(IntPtr* stream);

#endregion

  // Local epsilon. 
  static readonly double SAFE_DIVIDE = 1.0E-9;

  /// <summary>
  /// Empty constructor, since the instance holds no fields of its own.
  /// </summary>
  public DotNetBlas() {
  }

  /// <summary>
  /// Public wrapper that lets callers release MKL's cached buffers.
  /// </summary>
  public void MklFreeBuffers() {
    MKL_FreeBuffers();
  }

#region BLAS Level III Methods

#region General Matrix Multiply - Real

  /// <summary>
  /// Computes op(A)·op(B) into C. It uses the fast block path only when all three matrices are
  /// stored densely; otherwise it falls back to an element-wise multiply that honours arbitrary
  /// strides.
  /// </summary>
  public void GeneralMatrixMultiply( char transa, char transb,
                                     int m, int n, int k,
                                     DoubleMatrix a, DoubleMatrix b,
                                     DoubleMatrix c ) {
    // The data blocks can go straight to the native routine only when every matrix is densely
    // packed; a single non-compact operand sends the whole product down the slow path.
    if (a.IsCompactStride && b.IsCompactStride && c.IsCompactStride) {
      // In the GEMM form alpha·op(A)·op(B) + beta·C, alpha 1 and beta 0 give a plain product that
      // discards C's earlier contents.
      double alpha = 1.0;
      double beta = 0.0;
      GeneralMatrixMultiply( transa, transb, m, n, k, alpha, a.DataBlock,
                             b.DataBlock, beta, c.DataBlock );
    }
    else {
      // The fallback receives the transpose flags after the matrices, in a different order from
      // this method's own parameters.
      SimpleMatrixMultiply( a, b, c, transa, transb );
    }
  }


  /// <summary>
  /// Double-complex version of the same dispatch; the literals 1.0 and 0.0 convert implicitly to
  /// DoubleComplex for alpha and beta.
  /// </summary>
  public void GeneralMatrixMultiply( char transa, char transb,
                                     int m, int n, int k,
                                     DoubleComplexMatrix a,
                                     DoubleComplexMatrix b,
                                     DoubleComplexMatrix c ) {
    if (a.IsCompactStride && b.IsCompactStride && c.IsCompactStride) {
      DoubleComplex alpha = 1.0;
      DoubleComplex beta = 0.0;
      GeneralMatrixMultiply( transa, transb, m, n, k, alpha, a.DataBlock,
                             b.DataBlock, beta, c.DataBlock );
    }
    else {
      SimpleMatrixMultiply( a, b, c, transa, transb );
    }
  }

  /// <summary>
  /// Single-precision complex version; alpha and beta are built from float literals.
  /// </summary>
  public void GeneralMatrixMultiply( char transa, char transb,
                                     int m, int n, int k,
                                     FloatComplexMatrix a,
                                     FloatComplexMatrix b,
                                     FloatComplexMatrix c ) {
    if (a.IsCompactStride && b.IsCompactStride && c.IsCompactStride) {
      FloatComplex alpha = 1.0f;
      FloatComplex beta = 0.0f;
      GeneralMatrixMultiply( transa, transb, m, n, k, alpha, a.DataBlock,
                             b.DataBlock, beta, c.DataBlock );
    }
    else {
      SimpleMatrixMultiply( a, b, c, transa, transb );
    }
  }


  /// <summary>
  /// Real single-precision version of the same compact-or-fallback choice.
  /// </summary>
  public void GeneralMatrixMultiply( char transa, char transb,
                                     int m, int n, int k,
                                     FloatMatrix a, FloatMatrix b,
                                     FloatMatrix c ) {
    if (a.IsCompactStride && b.IsCompactStride && c.IsCompactStride) {
      float alpha = 1.0f;
      float beta = 0.0f;
      GeneralMatrixMultiply( transa, transb, m, n, k, alpha, a.DataBlock, b.DataBlock,
                             beta, c.DataBlock );
    }
    else {
      SimpleMatrixMultiply( a, b, c, transa, transb );
    }
  }

 #endregion

 #endregion

#region BLAS Level I Methods

#region Copy - Real and Complex

 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "scopy_")]
	private static extern unsafe int scopy_(int* n, float* x, int* incx, float* y, int* incy);

	/// <summary>
	/// Copies n floats from x to y with independent increments. The caller's xOffset and yOffset
	/// are added on top of each block's own Offset.
	/// </summary>
	public unsafe void copy(
		int n, FloatDataBlock x, int xOffset, int incx,
		FloatDataBlock y, int yOffset, int incy) {

     // Returning before the fixed statement means an empty or negative count never indexes into
     // Data.
     if (n <= 0)
      return;
    // The caller's offset is added to the adjusted block offset. With xOffset 2, x.Offset 5, n 3
    // and incx -1, the start becomes 2 + 5 + 2·(-1) = 5, which is the lowest address the backward
    // walk touches.
    xOffset += AdjustVectorOffset(n, incx, x.Offset);
    yOffset += AdjustVectorOffset(n, incy, y.Offset);
    // fixed pins both arrays, so the garbage collector cannot move them while the native copy
    // holds raw pointers.
    fixed (float* xpa = &x.Data[xOffset], ypa = &y.Data[yOffset]) {
      int result = scopy_(&n, xpa, &incx, ypa, &incy);
    }
  }

#endregion

#region Scale - Real

 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sscal_")]
	private static extern unsafe int sscal_(int* n, float* a, float* x, int* incx);
 
	/// <summary>
	/// Scales n floats in place by a. Counts below one return at once, so nothing is pinned for an
	/// empty vector.
	/// </summary>
	public unsafe void Scale(int n, float a, FloatDataBlock x, int incx) {
		if (n < 1)
			return;
		// The pointer handed to sscal_ is the block offset, moved back for a negative increment as
		// BLAS expects.
		int offset = AdjustVectorOffset(n, incx, x.Offset);
		fixed (float* xp = &x.Data[offset]) {
			int result = sscal_(&n, &a, xp, &incx);
		}
	}


#endregion

#region Norms, etc
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "isamax_")]
	private static extern unsafe int isamax_(int* n, float* x, int* incx);

	// isamax_
	public unsafe int amax(int n, FloatDataBlock x, int incx) {
    // A negative increment moves the pointer to the far end of the logical vector before the
    // native search.
    int offset = AdjustVectorOffset(n, incx, x.Offset);
    fixed (float* xpa = &x.Data[offset]) {
      // isamax_ reports a 1-based position, so subtracting one gives a 0-based index. A native
      // result of 3 becomes 2, and an empty vector, for which BLAS returns 0, becomes -1.
      int result = isamax_(&n, xpa, &incx) - 1;
      return result;
    }
  }

  // utility method to find maximum sum of squares 
  public unsafe int amaxL2(int length, FloatComplexDataBlock b, int stride) {
    // The search starts at zero and only a strictly larger squared magnitude wins. An all-zero or
    // empty vector therefore returns -1, and ties keep the earliest index. The start is b.Offset
    // itself, with no negative-stride adjustment.
    double norm = 0;
    int result = -1;
    fixed (FloatComplex* bb = &b.Data[b.Offset]) {
      // Each FloatComplex is read as a pair of floats, real part first, so element i begins at
      // float 2·i·stride.
      float *ybb = (float*)bb;
      int index;
      for (int i = 0; i < length; ++i) {
        // With stride 3 and i 2, index is 12, which is the real part of complex element 6. index+1
        // is its imaginary part.
        index = 2*i*stride;
        
        // The squared magnitude is compared without a square root, because the root does not
        // change which element is largest.
        double val = ybb[index]*ybb[index] + ybb[index+1]*ybb[index+1];
        if (val > norm) {
          norm = val;
          result = i;
        }
      }
    }
    return result;
  }

 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "isamin_")]
	private static extern unsafe int isamin_(int* n, float* x, int* incx);

	// isamin_
	public unsafe int amin(int n, FloatDataBlock x, int incx) {
    // Same offset handling as amax, applied to the minimum-magnitude search.
    int offset = AdjustVectorOffset(n, incx, x.Offset);
    fixed (float* xpa = &x.Data[offset]) {
      // Converted to 0-based like amax; an empty vector gives -1.
      int result = isamin_(&n, xpa, &incx) - 1;

      return result;
    }
  }
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sasum_")]
	private static extern unsafe float sasum_(int* n, float* x, int* incx);

	// sasum_
	public unsafe float asum(int n, FloatDataBlock x,
													 int incx) {
    // sasum_ returns the sum of absolute values. For {1, -2, 3} the result is 6.
    int offset = AdjustVectorOffset(n, incx, x.Offset);
    fixed (float* xpa = &x.Data[offset]) {
      float result = sasum_(&n, xpa, &incx);
      return result;
    }
  }

#endregion

#region Subtract - Real
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "saxpy_")]
	private static extern unsafe int saxpy_(int* n, float* alpha, float* x, int* incx, float* y, int* incy);

	// saxpy_
	public unsafe void Subtract(int n, FloatDataBlock x, int incx, FloatDataBlock y, int incy) {
    // Each block is moved to its BLAS start position independently, so x and y may use different
    // increments.
    int xOffset = AdjustVectorOffset(n, incx, x.Offset);
    int yOffset = AdjustVectorOffset(n, incy, y.Offset);
    fixed (float* xpa = &x.Data[xOffset], ypa = &y.Data[yOffset]) {
      float MINUS_ONE = -1.0f;
      // y is passed as the axpy source and x as the destination, so the result is x := x − y, with
      // y left unchanged. With x 5 and y 2, x becomes 3.
      int result = saxpy_(&n, &MINUS_ONE, ypa, &incy, xpa, &incx);
    }
  }


#endregion

#region Negate - Real

  /// <summary>
  /// Negation is a scale by -1, routed through Multiply rather than a separate loop.
  /// </summary>
  public void Negate(int n, FloatDataBlock x, int incx) {
    Multiply(n, -1f, x, incx);
  }

  /// <summary>
  /// The two-block form passes both blocks and increments to the matching two-block Multiply
  /// overload.
  /// </summary>
  public void Negate(int n, FloatDataBlock x, int incx,
                               FloatDataBlock y, int incy) {
    Multiply(n, -1f, x, incx, y, incy);
  }

#endregion

#region Increment - Real

  /// <summary>
  /// Adds one to n strided floats in place. The walk starts at x.Offset without AdjustVectorOffset,
  /// so a negative stride moves toward lower indices from there.
  /// </summary>
  public unsafe void Increment(int n, FloatDataBlock x, int stride) {
    fixed (float *xp = &x.Data[x.Offset]) {
      float *ptr = xp;
      for (int i = 0; i < n; ++i) {
        *ptr += 1f;
        ptr += stride;
      }
    }
  }

#endregion

#region Decrement - Real

  /// <summary>
  /// Subtracts one from each of n strided floats, walking from x.Offset in the same way as
  /// Increment.
  /// </summary>
  public unsafe void Decrement(int n, FloatDataBlock x, int stride) {
    fixed (float* xp = &x.Data[x.Offset]) {
      float *ptr = xp;
      for (int i = 0; i < n; ++i) {
        *ptr -= 1f;
        ptr += stride;
      }
    }
  }

#endregion

#region Multiply - Real

  /// <summary>
  /// Same work as Scale but without the n &lt; 1 guard, so a zero count still pins Data[offset]
  /// before sscal_ is called.
  /// </summary>
  public unsafe void Multiply(int n, float s, FloatDataBlock x, int incx) {
    int offset = AdjustVectorOffset(n, incx, x.Offset);
    fixed (float* xp = &x.Data[offset]) {
      int result = sscal_(&n, &s, xp, &incx);
    }
  }

#endregion

#region Sum - Real

  // Float

  public unsafe float Sum(int n, FloatDataBlock x, int stride) {
    // Plain float accumulation from x.Offset by stride. A count of zero returns 0, but the first
    // element is still pinned, so Data must be non-empty.
    fixed (float* p = &x.Data[x.Offset]) {
      float sum = 0;
      float* xDPtr = p;
      for (int i = 0; i < n; i += 1) {
        sum += *xDPtr;
        xDPtr += stride;
      }
      return sum;
    }
  }

#endregion

#region Max - Real

  // Float

  public unsafe int MaxIndex(int n, FloatDataBlock x, int stride) {
    // The first element seeds the maximum, and a strict > keeps the earliest index on ties. n of 0
    // or 1 returns 0. Comparisons with NaN are false, so a NaN seed is never replaced and a NaN
    // later in the vector is never chosen.
    fixed (float* p = &x.Data[x.Offset]) {
      int result = 0;
      float max = *p;
      float* xDPtr = p;
      for (int i = 1; i < n; i += 1) {
        xDPtr += stride;
        if (*xDPtr > max) {
          result = i;
          max = *xDPtr;
        }
      }
      return result;
    }
  }

  /// <summary>
  /// Returns the largest value with the same seeding rule; a NaN first element is returned
  /// unchanged.
  /// </summary>
  public unsafe float MaxValue(int n, FloatDataBlock x, int stride) {
    fixed (float* p = &x.Data[x.Offset]) {
      float max = *p;
      float* xDPtr = p;
      for (int i = 1; i < n; i += 1) {
        xDPtr += stride;
        if (*xDPtr > max)
          max = *xDPtr;
      }
      return max;
    }
  }

#endregion

#region Min - Real

  // Float

  public unsafe int MinIndex(int n, FloatDataBlock x, int stride) {
    // Mirror of MaxIndex using <. Ties keep the earliest index, and a NaN seed sticks.
    fixed (float* p = &x.Data[x.Offset]) {
      int result = 0;
      float min = *p;
      float* xDPtr = p;
      for (int i = 1; i < n; i += 1) {
        xDPtr += stride;
        if (*xDPtr < min) {
          result = i;
          min = *xDPtr;
        }
      }
      return result;
    }
  }

  /// <summary>
  /// Smallest value, seeded from the first element.
  /// </summary>
  public unsafe float MinValue(int n, FloatDataBlock x, int stride) {
    fixed (float* p = &x.Data[x.Offset]) {
      float min = *p;
      float* xDPtr = p;
      for (int i = 1; i < n; i += 1) {
        xDPtr += stride;
        if (*xDPtr < min)
          min = *xDPtr;
      }
      return min;
    }
  }

#endregion

#region NaN Max - Real

  // Float

  public unsafe int NaNMaxIndex(int n, FloatDataBlock x, int stride) {
    // The seed is -1 with float.MinValue, so an empty or all-NaN vector returns -1. Because the
    // test is strict, elements equal to float.MinValue or negative infinity are never chosen. For
    // {NaN, 2, 5, 5} the result is 2.
    fixed (float* p = &x.Data[x.Offset]) {
      int result = -1;
      float max = float.MinValue;
      float *xDPtr = p;
      for (int i = 0; i < n; i += 1) {
        if (!(float.IsNaN(*xDPtr))) {
          if (*xDPtr > max) {
            result = i;
            max = *xDPtr;
          }
        }
        xDPtr += stride;
      }
      return result;
    }
  }

  /// <summary>
  /// Seeded with the first element even when it is NaN. The IsNaN(max) test lets the first non-NaN
  /// value replace such a seed, and an all-NaN vector returns NaN.
  /// </summary>
  public unsafe float NaNMaxValue(int n, FloatDataBlock x, int stride) {
    fixed (float* p = &x.Data[x.Offset]) {
      float max = *p;
      float *xDPtr = p;
      for (int i = 1; i < n; i += 1) {
        xDPtr += stride;
        if (!(float.IsNaN(*xDPtr))) {
          if (float.IsNaN(max) || *xDPtr > max)
            max = *xDPtr;
        }
      }
      return max;
    }
  }

#endregion

#region NaN Min - Real

  // Float

  public unsafe int NaNMinIndex(int n, FloatDataBlock x, int stride) {
    // Mirror of NaNMaxIndex, seeded with float.MaxValue and -1. Positive infinity and exact
    // float.MaxValue entries are never chosen.
    fixed (float* p = &x.Data[x.Offset]) {
      int result = -1;
      float *xDPtr = p;
      float min = float.MaxValue;
      for (int i = 0; i < n; i += 1) {
        if (!(float.IsNaN(*xDPtr))) {
          if (*xDPtr < min) {
            result = i;
            min = *xDPtr;
          }
        }
        xDPtr += stride;
      }
      return result;
    }
  }

  /// <summary>
  /// Mirror of NaNMaxValue; a NaN seed gives way to the first real value.
  /// </summary>
  public unsafe float NaNMinValue(int n, FloatDataBlock x, int stride) {
    fixed (float *p = &x.Data[x.Offset]) {
      float min = *p;
      float *xDPtr = p;
      for (int i = 1; i < n; i += 1) {
        xDPtr += stride;
        if (!(float.IsNaN(*xDPtr))) {
          if (float.IsNaN(min) || *xDPtr < min)
            min = *xDPtr;
        }
      }
      return min;
    }
  }

#endregion

#region Product - Real

  // Float

  public unsafe float Product(int n, FloatDataBlock x, int stride) {
    // Multiplies strided elements, seeded with the first one, so n of 0 or 1 returns x[0]. The
    // running product stays in float and can overflow to infinity.
    fixed (float* p = &x.Data[x.Offset]) {
      float result = *p;
      float* xDPtr = p;
      for (int i = 1; i < n; i += 1) {
        xDPtr += stride;
        result *= *xDPtr;
      }
      return result;
    }
  }

#endregion

#region Variance - Real

  // Float

  public unsafe float SumOfSquares(int n, FloatDataBlock x, int stride) {
    // Returns the centred sum of squares Σx² − (Σx)²/n, with both sums held in double. For {1, 2,
    // 3}: 14 − 36/3 = 2. With n 0, the division is 0/0 and the result is NaN.
    fixed (float* p = &x.Data[x.Offset]) {
      // Calculate sum of squares for faster variance calculation:
      // Var(X) = (Sum{X^2} - (Sum{X}^2/N))/N
      double sumSq = 0;
      double sumX = 0;
      float* xDPtr = p;
      for (int i = 0; i < n; i += 1) {
        sumX += *xDPtr;
        sumSq += *xDPtr * *xDPtr;
        xDPtr += stride;
      }
      // The value is not clamped, so rounding can leave a small negative number when all values
      // are nearly equal.
      return (float)(sumSq - ((sumX * sumX) / n));
    }
  }

  /// <summary>
  /// Dividing by n gives the population variance; for {1, 2, 3} that is 2/3.
  /// </summary>
  public float Variance(int n, FloatDataBlock x, int stride) {
    return SumOfSquares(n, x, stride) / n;
  }

#endregion

#region NaN Count - Real

  // Float

  public unsafe int NaNCount(int n, FloatDataBlock x, int stride) {
    // Counts the entries that are not NaN, which is the divisor the NaN-aware mean and variance
    // use.
    fixed (float* p = &x.Data[x.Offset]) {
      int result = 0;
      float * xDPtr = p;
      for (int i = 0; i < n; i += 1) {
        if (!(float.IsNaN(*xDPtr)))
          result++;

        xDPtr += stride;
      }
      return result;
    }
  }

#endregion

#region NaN Sum - Real

  // Float

  public unsafe float NaNSum(int n, FloatDataBlock x, int stride) {
    // NaN entries are skipped, so an all-NaN vector sums to 0.
    fixed (float *p = &x.Data[x.Offset]) {
      float result = 0.0f;
      float * xDPtr = p;
      for (int i = 0; i < n; i += 1) {
        if (!(float.IsNaN(*xDPtr)))
          result += *xDPtr;

        xDPtr += stride;
      }
      return result;
    }
  }

#endregion

#region NaN Mean - Real

  // Float

  public unsafe float NaNMean(int n, FloatDataBlock x, int stride) {
    // Sums and counts only the non-NaN entries. When none remain, the float division 0/0 returns
    // NaN rather than throwing.
    float sum;

    fixed (float* p = &x.Data[x.Offset]) {
      sum = 0;
      int count = 0;
      float* xDPtr = p;
      for (int i = 0; i < n; i += 1) {
        if (!(float.IsNaN(*xDPtr))) {
          sum += *xDPtr;
          count++;
        }

        xDPtr += stride;
      }
      return sum/count;
    }
  }

#endregion

#region NaN Herlpers - Real

  // Float

  public unsafe float NaNSumOfSquares(int n, FloatDataBlock x, int stride) {
    // Same centred formula as SumOfSquares, but over non-NaN entries, with their count in place of
    // n.
    fixed (float* p = &x.Data[x.Offset]) {
      // Calculate sum of squares for faster variance calculation:
      // Var(X) = (Sum{X^2} - (Sum{X}^2/N))/N
      double sumSq = 0;
      double sumX = 0;
      int count = 0;
      float * xDPtr = p;
      for (int i = 0; i < n; i += 1) {
        if (!(float.IsNaN(*xDPtr))) {
          sumX += *xDPtr;
          sumSq += *xDPtr * *xDPtr;
          count++;
        }
        xDPtr += stride;
      }
      return (float)(sumSq - ((sumX * sumX) / count));
    }
  }

  /// <summary>
  /// Two passes: NaNMean fixes the mean first, then the squared deviations of the non-NaN entries
  /// are summed and divided by their count. For {1, NaN, 3}, the mean is 2, the sum is 2, the count
  /// is 2, and the result is 1.
  /// </summary>
  public unsafe float NaNVariance(int n, FloatDataBlock x, int stride) {
    float mean = NaNMean(n, x, stride);

    fixed (float * p = &x.Data[x.Offset]) {
      float sum = 0;
      float d = 0;
      float * xDPtr = p;
      int count = 0;
      for (int i = 0; i < n; i += 1) {
        if (!(float.IsNaN(*xDPtr))) {
          d = *xDPtr - mean;
          sum += d * d;
          count++;
        }
        xDPtr += stride;
      }
      return sum/count;
    }
  }

#endregion

#region Scale - Real

  // Double
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dscal_")]
	private static extern unsafe int dscal_(int* n, double* a, double* x, int* incx);
   
	/// <summary>
	/// Double-precision Scale. It has the same early return for n &lt; 1 and the same
	/// negative-increment start.
	/// </summary>
	public unsafe void Scale(int n, double a, DoubleDataBlock x, int incx)
	{
		if (n < 1)
			return;
		int offset = AdjustVectorOffset(n, incx, x.Offset);
		fixed (double* xp = &x.Data[offset]) {
			int result = dscal_(&n, &a, xp, &incx);
		}
	}

#endregion

#region Dot Product - Real
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "ddot_")]
	private static extern unsafe double ddot_(int* n, double* x, int* incx, double* y, int* incy);
 
	/// <summary>
	/// ddot_ returns its real result directly, unlike the complex dot products, which need an
	/// output pointer.
	/// </summary>
	public unsafe double dot(int n, DoubleDataBlock x, int incx, DoubleDataBlock y, int incy) {
		int xOffset = AdjustVectorOffset(n, incx, x.Offset);
		int yOffset = AdjustVectorOffset(n, incy, y.Offset);
		fixed (double* xp = &x.Data[xOffset], yp = &y.Data[yOffset]) {
			double result = ddot_(&n, xp, &incx, yp, &incy);
			return result;
		}
	}

#endregion

#region Norms, etc
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "idamax_")]
	private static extern unsafe int idamax_(int* n, double* x, int* incx);
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "idamin_")]
	private static extern unsafe int idamin_(int* n, double* x, int* incx);

	// idamax_
	public unsafe int amax(int n, DoubleDataBlock x, int incx) {
    // Same negative-increment start and 1-based-to-0-based conversion as the float amax.
    int offset = AdjustVectorOffset(n, incx, x.Offset);
    fixed (double* xp = &x.Data[offset]) {
      int result = idamax_(&n, xp, &incx) - 1;
      return result;
    }
  }

  // idamax_
  public unsafe int amax(int n, double[] x) {
    // Works on a raw array from index 0 with increment 1. Taking &x[0] of an empty array throws
    // IndexOutOfRangeException before any native call.
    fixed (double* xp = &x[0]) {
      int incx = 1;
      int result = idamax_(&n, xp, &incx) - 1;
      return result;
    }
  }
	// idamin_
	public unsafe int amin(int n, DoubleDataBlock x, int incx) {
		// idamin_ result converted to 0-based; an empty vector yields -1.
		int offset = AdjustVectorOffset(n, incx, x.Offset);
		fixed (double* xp = &x.Data[offset]) {
			int result = idamin_(&n, xp, &incx) - 1;
			return result;
		}
	}

  // idamin_
  public unsafe int amin(int n, double[] x) {
    // Array form of amin with the same empty-array behaviour as the array amax.
    fixed (double* xp = &x[0]) {
      int incx = 1;
      int result = idamin_(&n, xp, &incx) - 1;
      return result;
    }
  }

 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dasum_")]
	private static extern unsafe double dasum_(int* n, double* x, int* incx);

	// dasum_
	public unsafe double asum(int n, DoubleDataBlock x, int incx) {
    // dasum_ returns the sum of absolute values.
    int offset = AdjustVectorOffset(n, incx, x.Offset);
    fixed (double* xp = &x.Data[offset]) {
      double result = dasum_(&n, xp, &incx);
      return result;
    }
  }

  // dasum_
  public unsafe double asum(int n, double[] x) {
    // Array form starting at index 0 with unit increment.
    fixed (double* xp = &x[0]) {
      int incx = 1;
      double result = dasum_(&n, xp, &incx);
      return result;
    }
  }

#endregion

#region Admin - Double

 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "daxpy_")]
	private static extern unsafe int daxpy_(int* n, double* alpha, double* x, int* incx, double* y, int* incy);

	// daxpy_
	public unsafe void Add(int n, DoubleDataBlock x, int incx,
                         DoubleDataBlock y, int incy) {
    // Both starts are adjusted separately so each vector's increment sign is honoured.
    int xOffset = AdjustVectorOffset(n, incx, x.Offset);
    int yOffset = AdjustVectorOffset(n, incy, y.Offset);
    fixed (double* xp = &x.Data[xOffset], yp = &y.Data[yOffset]) {
      double one = 1.0;
      // With alpha 1, daxpy_ performs y := y + x, updating y and leaving x unchanged. This is the
      // opposite direction from Subtract, which updates x.
      int result = daxpy_(&n, &one, xp, &incx, yp, &incy);
    }
  }

#endregion

#region Negate - Double

  /// <summary>
  /// The integer -1 converts to double for the Multiply scale factor.
  /// </summary>
  public void Negate(int n, DoubleDataBlock x, int incx) {
    Multiply(n, -1, x, incx);
  }

  public void Negate(int n, DoubleDataBlock x, int incx,
                               DoubleDataBlock y, int incy) {
    Multiply(n, -1, x, incx, y, incy);
  }

#endregion

#region Increment - Double

  /// <summary>
  /// Double version of the strided in-place increment, starting at x.Offset.
  /// </summary>
  public unsafe void Increment(int n, DoubleDataBlock x, int stride) {
    fixed (double *xp = &x.Data[x.Offset]) {
      double *ptr = xp;
      for (int i = 0; i < n; ++i) {
        *ptr += 1;
        ptr += stride;
      }
    }
  }

#endregion

#region Decrement - Double

  /// <summary>
  /// Double version of the strided in-place decrement.
  /// </summary>
  public unsafe void Decrement(int n, DoubleDataBlock x, int stride) {
    fixed (double *xp = &x.Data[x.Offset]) {
      double *ptr = xp;
      for (int i = 0; i < n; ++i) {
        *ptr -= 1;
        ptr += stride;
      }
    }
  }

#endregion

#region Multiply - Double

  /// <summary>
  /// Double scaling through dscal_, with no guard for a zero count.
  /// </summary>
  public unsafe void Multiply(int n, double s, DoubleDataBlock x, int incx) {
    int offset = AdjustVectorOffset(n, incx, x.Offset);
    fixed (double *xp = &x.Data[offset]) {
      int result = dscal_(&n, &s, xp, &incx);
    }
  }

#endregion

#region Sum - Double

  // Double

  public unsafe double Sum(int n, DoubleDataBlock x, int stride) {
    // Double accumulation; n 0 returns 0 after pinning the first element.
    fixed (double *p = &x.Data[x.Offset]) {
      double sum = 0;
      double *xDPtr = p;
      for (int i = 0; i < n; i += 1) {
        sum += *xDPtr;
        xDPtr += stride;
      }
      return sum;
    }
  }

#endregion

#region Max - Double

  // Double

  public unsafe int MaxIndex(int n, DoubleDataBlock x, int stride) {
    // Same seeding, tie and NaN behaviour as the float MaxIndex.
    fixed (double *p = &x.Data[x.Offset]) {
      int result = 0;
      double max = *p;
      double *xDPtr = p;
      for (int i = 1; i < n; i += 1) {
        xDPtr += stride;
        if (*xDPtr > max) {
          result = i;
          max = *xDPtr;
        }
      }
      return result;
    }
  }

  /// <summary>
  /// Largest double value, seeded from the first element.
  /// </summary>
  public unsafe double MaxValue(int n, DoubleDataBlock x, int stride) {
    fixed (double *p = &x.Data[x.Offset]) {
      double max = *p;
      double *xDPtr = p;
      for (int i = 1; i < n; i += 1) {
        xDPtr += stride;
        if (*xDPtr > max)
          max = *xDPtr;
      }
      return max;
    }
  }

#endregion

#region Min - Double

  // Double

  public unsafe int MinIndex(int n, DoubleDataBlock x, int stride) {
    // Earliest index of the smallest double.
    fixed (double *p = &x.Data[x.Offset]) {
      int result = 0;
      double min = *p;
      double *xDPtr = p;
      for (int i = 1; i < n; i += 1) {
        xDPtr += stride;
        if (*xDPtr < min) {
          result = i;
          min = *xDPtr;
        }
      }
      return result;
    }
  }

  /// <summary>
  /// Smallest double value, seeded from the first element.
  /// </summary>
  public unsafe double MinValue(int n, DoubleDataBlock x, int stride) {
    fixed (double *p = &x.Data[x.Offset]) {
      double min = *p;
      double *xDPtr = p;
      for (int i = 1; i < n; i += 1) {
        xDPtr += stride;
        if (*xDPtr < min)
          min = *xDPtr;
      }
      return min;
    }
  }

#endregion

#region NaN Max - Double

  // Double

  public unsafe int NaNMaxIndex(int n, DoubleDataBlock x, int stride) {
    // Seeded with -1 and double.MinValue, so empty or all-NaN input returns -1.
    fixed (double *p = &x.Data[x.Offset]) {
      int result = -1;
      double max = double.MinValue;
      double *xDPtr = p;
      for (int i = 0; i < n; i += 1) {
        if (!(double.IsNaN(*xDPtr))) {
          if (*xDPtr > max) {
            result = i;
            max = *xDPtr;
          }
        }
        xDPtr += stride;
      }
      return result;
    }
  }

  /// <summary>
  /// A NaN seed gives way to the first non-NaN value; an all-NaN vector returns NaN.
  /// </summary>
  public unsafe double NaNMaxValue(int n, DoubleDataBlock x, int stride) {
    fixed (double *p = &x.Data[x.Offset]) {
      double max = *p;
      double *xDPtr = p;
      for (int i = 1; i < n; i += 1) {
        xDPtr += stride;
        if (!(double.IsNaN(*xDPtr))) {
          if (double.IsNaN(max) || *xDPtr > max)
            max = *xDPtr;
        }
      }
      return max;
    }
  }

#endregion

#region NaN Min - Double

  // Double

  public unsafe int NaNMinIndex(int n, DoubleDataBlock x, int stride) {
    // Seeded with -1 and double.MaxValue; ties keep the earliest index.
    fixed (double *p = &x.Data[x.Offset]) {
      int result = -1;
      double *xDPtr = p;
      double min = double.MaxValue;
      for (int i = 0; i < n; i += 1) {
        if (!(double.IsNaN(*xDPtr))) {
          if (*xDPtr < min) {
            result = i;
            min = *xDPtr;
          }
        }
        xDPtr += stride;
      }
      return result;
    }
  }

  /// <summary>
  /// Mirror of NaNMaxValue for the minimum.
  /// </summary>
  public unsafe double NaNMinValue(int n, DoubleDataBlock x, int stride) {
    fixed (double *p = &x.Data[x.Offset]) {
      double min = *p;
      double *xDPtr = p;
      for (int i = 1; i < n; i += 1) {
        xDPtr += stride;
        if (!(double.IsNaN(*xDPtr))) {
          if (double.IsNaN(min) || *xDPtr < min)
            min = *xDPtr;
        }
      }
      return min;
    }
  }

#endregion

#region Product - Double

  // Double

  public unsafe double Product(int n, DoubleDataBlock x, int stride) {
    // Product seeded with the first element; n of 0 or 1 returns x[0].
    fixed (double *p = &x.Data[x.Offset]) {
      double result = *p;

      double *xDPtr = p;
      for (int i = 1; i < n; i += 1) {
        xDPtr += stride;
        result *= *xDPtr;
      }
      return result;
    }
  }

#endregion

#region Variance - Double

  // Double

  public unsafe double SumOfSquares(int n, DoubleDataBlock x, int stride) {
    // Calculate sum of squares for faster variance calculation:
    // Var(X) = (Sum{X^2} - (Sum{X}^2/N))/N

    fixed (double* data = &x.Data[x.Offset]) {
      // Delegates to the pointer helper, which clamps the result at zero. The double variance
      // therefore never goes negative, unlike the float and NaN-aware versions.
      return SumOfSquares(n, data, stride);
    }
  }

  /// <summary>
  /// Population variance from the clamped sum of squares divided by n.
  /// </summary>
  public double Variance(int n, DoubleDataBlock x, int stride) {
    return SumOfSquares(n, x, stride) / n;
  }

#endregion

#region NaN Count - Double

  // Double

  public unsafe int NaNCount(int n, DoubleDataBlock x, int stride) {
    // Counts non-NaN doubles.
    fixed (double *p = &x.Data[x.Offset]) {
      int result = 0;
      double * xDPtr = p;
      for (int i = 0; i < n; i += 1) {
        if (!(double.IsNaN(*xDPtr)))
          result++;

        xDPtr += stride;
      }
      return result;
    }
  }

#endregion

#region NaN Sum - Double

  // Double

  public unsafe double NaNSum(int n, DoubleDataBlock x, int stride) {
    // Sum of the non-NaN doubles; the 0.0f literal widens to double.
    fixed (double *p = &x.Data[x.Offset]) {
      double result = 0.0f;
      double * xDPtr = p;
      for (int i = 0; i < n; i += 1) {
        if (!(double.IsNaN(*xDPtr)))
          result += *xDPtr;

        xDPtr += stride;
      }
      return result;
    }
  }

#endregion

#region NaN Mean - Double

  // Double

  public unsafe double NaNMean(int n, DoubleDataBlock x, int stride) {
    // Mean of the non-NaN doubles; with no such entries, 0/0 returns NaN.
    fixed (double *p = &x.Data[x.Offset]) {
      double sum = 0;
      int count = 0;
      double * xDPtr = p;
      for (int i = 0; i < n; i += 1) {
        if (!(double.IsNaN(*xDPtr))) {
          sum += *xDPtr;
          count++;
        }
        xDPtr += stride;
      }
      return sum/count;
    }
  }

#endregion

#region NaN Herlpers - Double

  // Double

  public unsafe double NaNSumOfSquares(int n, DoubleDataBlock x, int stride) {
    // Centred sum of squares over non-NaN doubles, using their count as the divisor.
    fixed (double *p = &x.Data[x.Offset]) {
      // Calculate sum of squares for faster variance calculation:
      // Var(X) = (Sum{X^2} - (Sum{X}^2/N))/N
      double sumSq = 0;
      double sumX = 0;
      int count = 0;
      double * xDPtr = p;
      for (int i = 0; i < n; i += 1) {
        if (!(double.IsNaN(*xDPtr))) {
          sumX += *xDPtr;
          sumSq += *xDPtr * *xDPtr;
          count++;
        }
        xDPtr += stride;
      }
      // Unlike the double SumOfSquares, this result is not clamped at zero.
      return (sumSq - ((sumX * sumX) / count));
    }
  }

  /// <summary>
  /// Two-pass variance of the non-NaN doubles around NaNMean.
  /// </summary>
  public unsafe double NaNVariance(int n, DoubleDataBlock x,
                                       int stride) {
    double mean = NaNMean(n, x, stride);

    fixed (double *p = &x.Data[x.Offset]) {
      double sum = 0;
      double d = 0;
      int count = 0;
      double * xDPtr = p;
      for (int i = 0; i < n; i += 1) {
        if (!(double.IsNaN(*xDPtr))) {
          d = *xDPtr - mean;
          sum += d * d;
          count++;
        }
        xDPtr += stride;
      }
      return sum/count;
    }
  }

#endregion

#region Copy - Complex
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "ccopy_")]
	private static extern unsafe int ccopy_(int* n, FloatComplex* x, int* incx, FloatComplex* y, int* incy);
 
	// ccopy_
	public unsafe void copy(int n, FloatComplexDataBlock x, int incx,
													FloatComplexDataBlock y, int incy) {
    // Non-positive counts return before the arrays are pinned.
    if (n <= 0)
      return;
    int offset = AdjustVectorOffset(n, incx, x.Offset);
    int yOffset = AdjustVectorOffset(n, incy, y.Offset);
    
    // Both FloatComplex arrays are pinned for the native copy, which moves whole complex elements.
    fixed (FloatComplex* xp = &x.Data[offset], yp = &y.Data[yOffset]) {
      int result = ccopy_(&n, xp, &incx, yp, &incy);
    }
  }

#endregion

#region Axpy - Complex
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "caxpy_")]
	private static extern unsafe int caxpy_(int* n, FloatComplex* alpha, FloatComplex* x, int* incx, FloatComplex* y, int* incy);

	// caxpy
	public unsafe void axpy(int n, FloatComplex  a, FloatComplexDataBlock x,
													int incx, FloatComplexDataBlock y, int incy) {
    // Empty counts return early, as copy does.
    if (n <= 0)
      return;

    int xOffset = AdjustVectorOffset(n, incx, x.Offset);
    int yOffset = AdjustVectorOffset(n, incy, y.Offset);
    fixed (FloatComplex *xp = &x.Data[xOffset], yp = &y.Data[yOffset]) {
      // caxpy_ computes y := a·x + y with the complex scale a.
      int result = caxpy_(&n, &a, xp, &incx, yp, &incy);
    }
  }

#endregion

#region Scale - Complex
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "csscal_")]
	private static extern unsafe int csscal_(int* n, float* sa, FloatComplex* cx, int* incx);

	// csscal_
	public unsafe void scal(int n, float a, FloatComplexDataBlock x, int incx) {
    // csscal_ multiplies complex elements by a real float, scaling the real and imaginary parts
    // alike. It has no guard for a zero count.
    int offset = AdjustVectorOffset(n, incx, x.Offset);
    fixed (FloatComplex *xp = &x.Data[offset]) {
      int result = csscal_(&n, &a, xp, &incx);
    }
  }

#endregion

#region Dot Product - Complex
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cdotu_")]
	private static extern unsafe void cdotu_(FloatComplex* result, int* n, FloatComplex* x, int* incx, FloatComplex* y, int* incy);
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cdotc_")]
	private static extern unsafe void cdotc_(FloatComplex* result, int* n, FloatComplex* x, int* incx, FloatComplex* y, int* incy);

	// cdotu_
	public unsafe FloatComplex dot(int n, FloatComplexDataBlock x, int incx,
				FloatComplexDataBlock y, int incy) {
    int xOffset = AdjustVectorOffset(n, incx, x.Offset);
    int yOffset = AdjustVectorOffset(n, incy, y.Offset);
    // The complex result comes back through a hidden first pointer argument rather than as a
    // return value, so a local is passed by address.
    var result = new FloatComplex(0.0, 0.0);
    fixed (FloatComplex *xp = &x.Data[xOffset], yp = &y.Data[yOffset]) {
      // cdotu_ forms the unconjugated sum Σ x_i·y_i.
      cdotu_(&result, &n, xp, &incx, yp, &incy);
      return result;
    }
  }

  // cdotc_
  public unsafe FloatComplex conjdot(int n, FloatComplexDataBlock x, int incx,
          FloatComplexDataBlock y, int incy) {
    int xOffset = AdjustVectorOffset(n, incx, x.Offset);
    int yOffset = AdjustVectorOffset(n, incy, y.Offset);
    fixed (FloatComplex *xp = &x.Data[xOffset], yp = &y.Data[yOffset]) {
      var result = new FloatComplex(0.0, 0.0);
      // cdotc_ conjugates x before multiplying, giving Σ conj(x_i)·y_i.
      cdotc_(&result, &n, xp, &incx, yp, &incy);
      return result;
    }
  }

#endregion

#region Norms, etc
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "icamax_")]
	private static extern unsafe int icamax_(int* n, FloatComplex* x, int* incx);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "icamin_")]
	private static extern unsafe int icamin_(int* n, FloatComplex* x, int* incx);

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "scasum_")]
	private static extern unsafe float scasum_(int* n, FloatComplex* x, int* incx);

  // icamax_
  public unsafe int amax(int n, FloatComplexDataBlock x, int incx) {
    // icamax_ ranks elements by |re| + |im|, not by true magnitude. amaxL2 covers the
    // squared-magnitude ranking.
    int offset = AdjustVectorOffset(n, incx, x.Offset);
    fixed (FloatComplex *xp = &x.Data[offset]) {
      // Converted from 1-based to 0-based; -1 for an empty vector.
      int result = icamax_(&n, xp, &incx) - 1;
      return result;
    }
  }

	// icamin_
	public unsafe int amin(int n, FloatComplexDataBlock x, int incx) {
		// Minimum of |re| + |im|, converted to 0-based.
		int offset = AdjustVectorOffset(n, incx, x.Offset);
		fixed (FloatComplex* xp = &x.Data[offset]) {
			int result = icamin_(&n, xp, &incx) - 1;
			return result;
		}
	}

  // utility method to find minimum sum of squares 
  public unsafe int aminL2(int length, FloatComplexDataBlock b, int stride) {
    // Seeded with float.MaxValue and -1. Ties keep the earliest index, and if every squared
    // magnitude, held in double, exceeds float.MaxValue, the result stays -1.
    double norm = float.MaxValue;
    int result = -1;
    fixed (FloatComplex* bb = &b.Data[b.Offset]) {
      float *ybb = (float*)bb;
      int index;
      for (int i = 0; i < length; ++i) {
        index = 2*i*stride;
        double val = ybb[index]*ybb[index] + ybb[index+1]*ybb[index+1];
        if (val < norm) {
          norm = val;
          result = i;
        }
      }
    }
    return result;
  }

	// scasum_
	public unsafe float asum(int n, FloatComplexDataBlock x, int incx) {
		// scasum_ adds |re| + |im| over the elements, so (3, -4) contributes 7, not 5.
		int offset = AdjustVectorOffset(n, incx, x.Offset);
		float result = 0.0f;
		fixed (FloatComplex *xp = &x.Data[offset]) {
			result = scasum_(&n, xp, &incx);
		}
		return result;
	}

#endregion

#region Subtract - Complex

	// caxpy_
	public unsafe void Subtract(int n, FloatComplexDataBlock x, int incx, FloatComplexDataBlock y, int incy) {
    // Independent start adjustment for x and y.
    int xOffset = AdjustVectorOffset(n, incx, x.Offset);
    int yOffset = AdjustVectorOffset(n, incy, y.Offset);
    fixed (FloatComplex *xp = &x.Data[xOffset], yp = &y.Data[yOffset]) {
      var c = new FloatComplex(-1, 0.0);
      // As in the real Subtract, y is the axpy source and x is updated, giving x := x − y.
      int result = caxpy_(&n, &c, yp, &incy, xp, &incx);
    }
  }

#endregion

#region Negate - Complex

  /// <summary>
  /// Negates by multiplying each element by the complex constant (-1, 0).
  /// </summary>
  public void Negate(int n, FloatComplexDataBlock x, int incx) {
    var c = new FloatComplex(-1, 0.0);
    Multiply(n, c, x, incx);
  }

  public void Negate(int n, FloatComplexDataBlock x, int incx,
                               FloatComplexDataBlock y, int incy) {
    var c = new FloatComplex(-1, 0.0);
    Multiply(n, c, x, incx, y, incy);
  }

#endregion

#region Multiply - Complex

  //C <- a * B
  public unsafe void Multiply(int n, FloatComplex a, FloatComplexDataBlock x, int xStride) {
    // Pins the Real field of the first element and moves between the real and imaginary floats by
    // ±1, so the code depends on the real part preceding the imaginary part in memory.
    fixed (float *bbPtr = &x.Data[x.Offset].Real) {
      double br, bi;

      float * bbptr = bbPtr;

      for (int i = 0; i < n; ++i) {
        // Both parts are read into locals before either is written. Otherwise the imaginary result
        // would use the already-overwritten real part. For a = (0, 1) and x = (2, 3) the result is
        // (-3, 2).
        br = *bbptr;
        bbptr += 1;
        bi = *bbptr;
        bbptr -= 1;
        *bbptr = (float)(a.Real*br - a.Imag*bi);
        bbptr += 1;
        *bbptr = (float)(a.Real*bi + a.Imag*br);
        bbptr -= 1;
        // One complex element spans two floats, so the stride is doubled to reach the next
        // element.
        bbptr += xStride*2;
      }
    }
  }

  // C <- B ./ a
  public unsafe void Divide(int n, FloatComplex a, FloatComplexDataBlock x, int xStride) {
    // Divides each element in place by a, using double arithmetic before casting back to float.
    fixed (float *bbPtr = &x.Data[x.Offset].Real) {
      double br, bi, div;

      float * bbptr = bbPtr;
      for (int i = 0; i < n; ++i) {
        br = *bbptr;
        bbptr += 1;
        bi = *bbptr;
        bbptr -= 1;

        // The quotient uses conj(a)/|a|². For a = (0, 2) and x = (4, 6), div is 4 and the result
        // is (3, -2). A zero a makes div 0, and the stored parts follow IEEE division.
        div = a.Real*a.Real + a.Imag*a.Imag;
        *bbptr = (float)((br*a.Real + bi*a.Imag) / div);

        bbptr += 1;
        *bbptr = (float)((bi*a.Real - br*a.Imag) / div);

        bbptr -= 1;
        bbptr += xStride*2;
      }
    }
  }

  //C <- a ./ B
  public unsafe void Divide(int n, float a, FloatComplexDataBlock x, int xStride) {
    // Replaces each element x with a/x, for a real a.
    fixed (float *bbPtr = &x.Data[x.Offset].Real) {
      double br, bi, div;

      float * bbptr = bbPtr;
      for (int i = 0; i < n; ++i) {
        br = *bbptr;
        bbptr += 1;
        bi = *bbptr;
        bbptr -= 1;
        // For a = 2 and x = (1, 1), div is 2 and the stored value is (1, -1). A zero element gives
        // division by zero under IEEE rules.
        div = br*br + bi*bi;
        *bbptr = (float)(a * br / div);
        bbptr += 1;
        *bbptr = (float)(-a * bi / div);
        bbptr -= 1;
        bbptr += xStride*2;
      }
    }
  }

#endregion

#region Sum - Complex

  /// <summary>
  /// Accumulates in DoubleComplex to limit rounding, seeded with the first element. n 0 therefore
  /// still returns x[0].
  /// </summary>
  public unsafe FloatComplex Sum(int n, FloatComplexDataBlock x, int stride) {
    fixed (FloatComplex *p = &x.Data[x.Offset]) {
      FloatComplex * xPtr = p;
      DoubleComplex sum = *p;
      for (int i = 1; i < n; i += 1) {
        xPtr += stride;
        sum += *xPtr;
      }
      // The sum is narrowed back to FloatComplex, and the double parts are rounded to float.
      return new FloatComplex(sum.Real, sum.Imag);
    }
  }

#endregion

#region Product - Complex

  /// <summary>
  /// Product kept in DoubleComplex and narrowed at the end; n of 0 or 1 returns the first element.
  /// </summary>
  public unsafe FloatComplex Product(int n, FloatComplexDataBlock x, int stride) {
    fixed (FloatComplex *p = &x.Data[x.Offset]) {
      DoubleComplex result = *p;
      FloatComplex * xPtr = p;

      for (int i = 1; i < n; i += 1) {
        xPtr += stride;
        result *= *xPtr;
      }
      return new FloatComplex(result.Real, result.Imag);
    }
  }

#endregion

#region SumOfSquares - Complex

  /// <summary>
  /// Squares each complex value itself rather than its magnitude, so i contributes -1. The result
  /// is Σx² − (Σx)²/n computed in DoubleComplex.
  /// </summary>
  public unsafe FloatComplex SumOfSquares(int n, FloatComplexDataBlock x, int stride) {
    fixed (FloatComplex *p = &x.Data[x.Offset]) {
      // Calculate sum of squares for faster variance calculation:
      // Var(X) = (Sum{X^2} - (Sum{X}^2/N))/N
      DoubleComplex sumSq = 0.0;
      DoubleComplex sumX = 0.0;
      FloatComplex * xPtr = p;
      for (int i = 0; i < n; i += 1) {
        sumX += *xPtr;
        sumSq += *xPtr * *xPtr;
        xPtr += stride;
      }
      DoubleComplex val = sumSq - ((sumX * sumX) / n);
      return new FloatComplex(val.Real, val.Imag);
    }
  }

#endregion

#region Variance - Complex

  /// <summary>
  /// Divides the complex sum of squares by n in double precision before narrowing to float.
  /// </summary>
  public FloatComplex Variance(int n, FloatComplexDataBlock x, int stride) {
    DoubleComplex varInfo = SumOfSquares(n, x, stride);
    DoubleComplex val = varInfo / n;
    return new FloatComplex((float)(val.Real), (float)(val.Imag));
  }

#endregion

#region Scale - Double Complex
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zdscal_")]
	private static extern unsafe int zdscal_(int* n, double* sa, DoubleComplex* cx, int* incx);

	// zdscal_
	public unsafe void scal(int n, double a, DoubleComplexDataBlock x, int incx) {
    // zdscal_ scales double-complex elements by a real double.
    int offset = AdjustVectorOffset(n, incx, x.Offset);
    fixed (DoubleComplex *xp = &x.Data[offset]) {
      int result = zdscal_(&n, &a, xp, &incx);
    }
  }

#endregion

#region Dot Product - Double Complex
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zdotu_")]
	private static extern unsafe void zdotu_(DoubleComplex* result, int* n, DoubleComplex* x, int* incx, DoubleComplex* y, int* incy);
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zdotc_")]
	private static extern unsafe void zdotc_(DoubleComplex* result, int* n, DoubleComplex* x, int* incx, DoubleComplex* y, int* incy);

	// zdotu_
	public unsafe DoubleComplex dot(int n, DoubleComplexDataBlock x, int incx,
				DoubleComplexDataBlock y, int incy) {
    // Offsets are adjusted for negative increments before pinning.
    int xOffset = AdjustVectorOffset(n, incx, x.Offset);
    int yOffset = AdjustVectorOffset(n, incy, y.Offset);
    fixed (DoubleComplex *xp = &x.Data[xOffset], yp = &y.Data[yOffset]) {
      // The output buffer starts as zero and is then overwritten through the hidden result
      // pointer.
      DoubleComplex result = new FloatComplex(0.0, 0.0);
      zdotu_(&result, &n, xp, &incx, yp, &incy);
      return result;
    }
  }

  // zdotc_
  public unsafe DoubleComplex conjdot(int n, DoubleComplexDataBlock x, int incx,
          DoubleComplexDataBlock y, int incy) {
    // Conjugated double-complex dot product, Σ conj(x_i)·y_i.
    int xOffset = AdjustVectorOffset(n, incx, x.Offset);
    int yOffset = AdjustVectorOffset(n, incy, y.Offset);
    fixed (DoubleComplex *xp = &x.Data[xOffset], yp = &y.Data[yOffset]) {
      var result = new DoubleComplex(0.0, 0.0);
      zdotc_(&result, &n, xp, &incx, yp, &incy);
      return result;
    }
  }

#endregion

#region Norms, etc
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "izamax_")]
	private static extern unsafe int izamax_(int* n, DoubleComplex* x, int* incx);

  // izamax_
  public unsafe int amax(int n, DoubleComplexDataBlock x, int incx) {
    // izamax_ ranks by |re| + |im|; the result is converted to 0-based.
    int offset = AdjustVectorOffset(n, incx, x.Offset);
    fixed (DoubleComplex *xp = &x.Data[offset]) {
      int result = izamax_(&n, xp, &incx) - 1;
      return result;
    }
  }

  // utility method to find maximum sum of squares 
  public unsafe int amaxL2(int length, DoubleComplexDataBlock b, int stride) {
    // Double-complex squared-magnitude search. Only values above zero win, so an all-zero vector
    // returns -1.
    double norm = 0;
    int result = -1;
    fixed (DoubleComplex* bb = &b.Data[b.Offset]) {
      double *ybb = (double*)bb;
      int index;
      for (int i = 0; i < length; ++i) {
        index = 2*i*stride;
        double val = ybb[index]*ybb[index] + ybb[index+1]*ybb[index+1];
        if (val > norm) {
          norm = val;
          result = i;
        }
      }
    }
    return result;
  }

  // amax
  public unsafe int amax(int n, DoubleComplex[] x) {
    // Array form with unit increment; an empty array throws when &x[0] is taken.
    fixed (DoubleComplex *xp = &x[0]) {
      int incx = 1;
      int result = izamax_(&n, xp, &incx) - 1;
      return result;
    }
  }
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "izamin_")]
	private static extern unsafe int izamin_(int* n, DoubleComplex* x, int* incx);

	// izamin_
	public unsafe int amin(int n, DoubleComplexDataBlock x, int incx) {
		// 0-based minimum of |re| + |im|.
		int offset = AdjustVectorOffset(n, incx, x.Offset);
		fixed (DoubleComplex* xp = &x.Data[offset]) {
			int result = izamin_(&n, xp, &incx) - 1;
			return result;
		}
	}

  // utility method to find minimum sum of squares 
  public unsafe int aminL2(int length, DoubleComplexDataBlock b, int stride) {
    // Seeded with double.MaxValue; ties keep the first index, and an empty vector returns -1.
    double norm = double.MaxValue;
    int result = -1;
    fixed (DoubleComplex * bb = &b.Data[b.Offset]) {
      double * ybb = (double*)bb;
      int index;
      for (int i = 0; i < length; ++i) {
        index = 2*i*stride;
        double val = ybb[index]*ybb[index] + ybb[index+1]*ybb[index+1];
        if (val < norm) {
          norm = val;
          result = i;
        }
      }
    }
    return result;
  }

  // amin
  public unsafe int amin(int n, DoubleComplex[] x) {
    // Array form of amin starting at index 0.
    fixed (DoubleComplex *xp = &x[0]) {
      int incx = 1;
      int result = izamin_(&n, xp, &incx) - 1;
      return result;
    }
  }

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dzasum_")]
	private static extern unsafe double dzasum_(int* n, DoubleComplex* x, int* incx);

	// dzasum_
	public unsafe double asum(int n, DoubleComplexDataBlock x, int incx) {
		// dzasum_ sums |re| + |im| over the elements.
		int offset = AdjustVectorOffset(n, incx, x.Offset);
		fixed (DoubleComplex *xp = &x.Data[offset]) {
			double result = dzasum_(&n, xp, &incx);
			return result;
		}
	}

  // asum_
  public unsafe double asum(int n, DoubleComplex[] x) {
    // Array form with unit increment.
    fixed (DoubleComplex *xp = &x[0]) {
      int incx = 1;
      double result = dzasum_(&n, xp, &incx);
      return result;
    }
  }

#endregion

#region Negate - Double Complex

  /// <summary>
  /// Negation as a multiply by (-1, 0).
  /// </summary>
  public void Negate(int n, DoubleComplexDataBlock x, int incx) {
    var c = new DoubleComplex(-1, 0.0);
    Multiply(n, c, x, incx);
  }

  /// <summary>
  /// Two-block negation through the two-block Multiply overload.
  /// </summary>
  public void Negate(int n, DoubleComplexDataBlock x, int incx,
                               DoubleComplexDataBlock y, int incy) {
    var c = new DoubleComplex(-1, 0.0);
    Multiply(n, c, x, incx, y, incy);
  }

#endregion

#region Multiply - Double Complex

  //C <- a * B
  public unsafe void Multiply(int n, DoubleComplex a, DoubleComplexDataBlock x, int incx) {
    // Same in-place complex multiply as the float version, done entirely in double. Here incx is
    // the element stride, doubled when stepping through doubles.
    fixed (double *bbPtr = &x.Data[x.Offset].Real) {
      double br, bi;

      double * bbptr = bbPtr;

      for (int i = 0; i < n; ++i) {
        br = *bbptr;
        bbptr += 1;
        bi = *bbptr;
        bbptr -= 1;

        *bbptr = a.Real*br - a.Imag*bi;
        bbptr += 1;
        *bbptr = a.Real*bi + a.Imag*br;
        bbptr -= 1;
        bbptr += incx*2;
      }
    }
  }

  // C <- B ./ a
  public unsafe void Divide(int n, DoubleComplex a,
                                 DoubleComplexDataBlock x, int xStride) {
    // Double-complex division of each element by a.
    fixed (double *bbPtr = &x.Data[x.Offset].Real) {
      double br, bi, div;

      double * bbptr = bbPtr;
      for (int i = 0; i < n; ++i) {
        br = *bbptr;
        bbptr += 1;
        bi = *bbptr;
        bbptr -= 1;
        // |a|² is recomputed on every pass; for a = (0, 2), div is 4.
        div = a.Real*a.Real + a.Imag*a.Imag;
        *bbptr = (br*a.Real + bi*a.Imag) / div;
        bbptr += 1;
        *bbptr = (bi*a.Real - br*a.Imag) / div;
        bbptr -= 1;
        bbptr += xStride*2;
      }
    }
  }

  //C <- a ./ B
  public unsafe void Divide(int n,double a,DoubleComplexDataBlock x, int xStride) {
    // Double-complex a/x for a real a, with the same formula as the float version.
    fixed (double *bbPtr = &x.Data[x.Offset].Real) {
      double br, bi, div;

      double * bbptr = bbPtr;
      for (int i = 0; i < n; ++i) {
        br = *bbptr;
        bbptr += 1;
        bi = *bbptr;
        bbptr -= 1;
        // div is |x|²; for a = 2 and x = (1, 1) the stored value is (1, -1).
        div = br*br + bi*bi;
        *bbptr = a * br / div;
        bbptr += 1;
        *bbptr = -a * bi / div;
        bbptr -= 1;
        bbptr += xStride*2;
      }
    }
  }

#endregion

#region Sum - Double Complex

  /// <summary>
  /// Seeded with the first element and summed by stride; n 0 still returns x[0].
  /// </summary>
  public unsafe DoubleComplex Sum(int n, DoubleComplexDataBlock x, int stride) {
    fixed (DoubleComplex *p = &x.Data[x.Offset]) {
      DoubleComplex result = *p;
      DoubleComplex * xPtr = p;
      for (int i = 1; i < n; i += 1) {
        xPtr += stride;
        result += *xPtr;
      }
      return result;
    }
  }

#endregion

#region Product - Double Complex

  public unsafe DoubleComplex Product(int n, DoubleComplexDataBlock x,
                                          int stride) {
    // Running complex product seeded with the first element.
    fixed (DoubleComplex *p = &x.Data[x.Offset]) {
      DoubleComplex result = *p;
      DoubleComplex * xPtr = p;

      for (int i = 1; i < n; i += 1) {
        xPtr += stride;
        result *= *xPtr;
      }
      return result;
    }
  }

#endregion

#region SumOfSquares - Double Complex

  public unsafe DoubleComplex SumOfSquares(int n, DoubleComplexDataBlock x,
                                               int stride) {
    // Complex squares, not magnitudes, as in the float version.
    fixed (DoubleComplex *p = &x.Data[x.Offset]) {
      // Calculate sum of squares for faster variance calculation:
      // Var(X) = (Sum{X^2} - (Sum{X}^2/N))/N
      DoubleComplex sumSq = 0.0;
      DoubleComplex sumX = 0.0;
      DoubleComplex * xPtr = p;
      for (int i = 0; i < n; i += 1) {
        sumX += *xPtr;
        sumSq += *xPtr * *xPtr;
        xPtr += stride;
      }
      // With n 0, the division has a zero divisor.
      return sumSq - ((sumX * sumX) / n);
    }
  }

#endregion

#region Variance - Double Complex

  /// <summary>
  /// Complex population variance: sum of squares divided by n.
  /// </summary>
  public DoubleComplex Variance(int n, DoubleComplexDataBlock x,
                                    int stride) {
    return SumOfSquares(n, x, stride) / n;
  }

#endregion

#endregion    // End Blas Level I methods

#region Additional Methods

#region AssignWithIncrement - Real

  /// <summary>
  /// Increment a submatrix by one
  /// </summary>
  public unsafe void Increment(int rows, int cols, FloatDataBlock AData,
                               int ARowStride, int AColStride) {

    // Visits every element of a rows × cols submatrix. The address is base + i·ARowStride +
    // j·AColStride, so with strides 1 and 5, element (2, 3) sits 17 places past AData.Offset.
    fixed (float *x = &AData.Data[AData.Offset]) {
      for (int i = 0; i < rows; ++i)
        for (int j = 0; j < cols; ++j) {
          float *ptr = (x + i*ARowStride + j*AColStride);
          *ptr = *ptr + 1;
        }
    }
  }

#endregion

#region AssignWithDecrement - Real

  /// <summary>
  /// Derement a submatrix by one
  /// </summary>
  public unsafe void Decrement(int rows, int cols, FloatDataBlock AData,
                               int ARowStride, int AColStride) {

    // Same addressing as the submatrix Increment, subtracting one instead.
    fixed (float * x = &AData.Data[AData.Offset]) {
      for (int i = 0; i < rows; ++i)
        for (int j = 0; j < cols; ++j) {
          float * ptr = (x + i*ARowStride + j*AColStride);
          *ptr = *ptr - 1;
        }
    }
  }

#endregion

#region AssignWithScaling - Real

	/// <summary>
	/// Scales a submatrix column by column with one sscal_ call per column, using the row stride as
	/// the element increment.
	/// </summary>
	public unsafe void Scale(int rows, int cols, float a, FloatDataBlock AData,
    int ARowStride, int AColStride)
  {
    int rn = rows;
    for ( int j = 0; j < cols; ++j ) {
      // Column j starts at Offset + j·AColStride, moved back when ARowStride is negative.
      int pOffset = AdjustVectorOffset( rn, ARowStride,
        AData.Offset + (j*AColStride) );

      fixed ( float * p = &AData.Data[pOffset] ) {
        int result = sscal_( &rn, &a, p, &ARowStride );
      }
    }
  }

#endregion

#region Product - Real

  /// <summary>
  /// Forwards to the overload that takes a storage-hint flag, passing false.
  /// </summary>
  public void Product(int m, int n, int k, FloatDataBlock a, int aRowStride,
                      int aColStride, FloatDataBlock b,
                      int bRowStride, int bColStride, FloatDataBlock c,
                      int cRowStride, int cColStride) {
    Product(m, n, k, a, aRowStride, aColStride, b, bRowStride, bColStride,
            c, cRowStride, cColStride, false);
  }

  /// <summary>
  /// Forwards to the TransposeProduct overload with the hint flag set to false.
  /// </summary>
  public void TransposeProduct(int m, int n, int k, FloatDataBlock a,
                               int aRowStride, int aColStride,
                               FloatDataBlock b, int bRowStride,
                               int bColStride, FloatDataBlock c,
                               int cRowStride, int cColStride) {
    TransposeProduct(m, n, k, a, aRowStride, aColStride, b, bRowStride,
                     bColStride, c, cRowStride,
                     cColStride, false);
  }

#endregion

#region SolveSymPD - Real
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dposv_")]
	private static extern unsafe void dposv_(char* uplo, int* n, int* nrhs, double* a, int* lda, double* b,
		int* ldb, int* info);

	/// <summary>
	/// DPOSV - DOUBLE precision SPd matrix Order and Solve (Linear systems)
	/// </summary>
	public unsafe int SolveSymPd(char uplo, int n, int nrhs,
                               DoubleDataBlock a, int lda,
                               DoubleDataBlock b, int ldb) {
    // dposv_ always writes info. In the LAPACK convention, 0 means solved, a negative value −i
    // flags argument i, and a positive i means the leading minor of order i is not positive
    // definite.
    int info;
    fixed (double * A = &a.Data[a.Offset], B = &b.Data[b.Offset]) {
      // On return, a holds the Cholesky factor in the triangle named by uplo, and b is overwritten
      // with the solution.
      dposv_(&uplo, &n, &nrhs, A, &lda, B, &ldb, &info);
    }

    return info;
  }

#endregion

#region AssignWithIncrement - Real

  /// <summary>
  /// Increment a submatrix by one
  /// </summary>
  public unsafe void Increment(int rows, int cols, DoubleDataBlock AData,
                               int ARowStride, int AColStride) {
    // Double submatrix increment with the same row and column addressing as the float version.
    fixed (double *ppa = &AData.Data[AData.Offset]) {
      for (int i = 0; i < rows; ++i)
        for (int j = 0; j < cols; ++j) {
          double *ptr = (ppa + i*ARowStride + j*AColStride);
          *ptr = *ptr + 1;
        }
    }
  }

#endregion

#region AssignWithDecrement - Real

  /// <summary>
  /// Derement a submatrix by one
  /// </summary>
  public unsafe void Decrement(int rows, int cols, DoubleDataBlock AData,
                               int ARowStride, int AColStride) {
    // Double submatrix decrement.
    fixed (double* ppa = &AData.Data[AData.Offset]) {
      for (int i = 0; i < rows; ++i)
        for (int j = 0; j < cols; ++j) {
          double* ptr = (ppa + i*ARowStride + j*AColStride);
          *ptr = *ptr - 1;
        }
    }
  }

#endregion

#region AssignWithScaling - Real

	/// <summary>
	/// One dscal_ call per column, using the row stride as the increment.
	/// </summary>
	public unsafe void Scale(int rows, int cols, double a, DoubleDataBlock AData,
    int ARowStride, int AColStride)
	{
    int rn = rows;
    for ( int j = 0; j < cols; ++j ) {
      int pOffset = AdjustVectorOffset( rn, ARowStride,
        AData.Offset + (j*AColStride) );

      fixed ( double * p = &AData.Data[pOffset] ) {
        int result = dscal_( &rn, &a, p, &ARowStride );
      }
    }
  }

#endregion

#region Product - Real

  /// <summary>
  /// Forwards to the hinted Product overload with false.
  /// </summary>
  public void Product(int m, int n, int k, DoubleDataBlock a, int aRowStride,
                      int aColStride, DoubleDataBlock b,
                      int bRowStride, int bColStride, DoubleDataBlock c,
                      int cRowStride, int cColStride) {
    Product(m, n, k, a, aRowStride, aColStride, b, bRowStride, bColStride,
            c, cRowStride, cColStride, false);
  }

  /// <summary>
  /// Forwards to the hinted TransposeProduct overload with false.
  /// </summary>
  public void TransposeProduct(int m, int n, int k, DoubleDataBlock a,
                               int aRowStride, int aColStride,
                               DoubleDataBlock b, int bRowStride,
                               int bColStride, DoubleDataBlock c,
                               int cRowStride, int cColStride) {
    TransposeProduct(m, n, k, a, aRowStride, aColStride, b, bRowStride,
                     bColStride, c, cRowStride,
                     cColStride, false);
  }

#endregion

#region Copy2 - Complex

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zcopy_")]
	private static extern unsafe int zcopy_(int* n, DoubleComplex* x, int* incx, DoubleComplex* y, int* incy);

  /// <summary>
  /// This version of copy takes row (BRowOffset) and column (BColOffset) offsets
  /// for the destination matrix (BData) into account.
  /// </summary>
  public unsafe void Copy2(int rows, int cols, DoubleComplexDataBlock AData,
      int ARowOffset, int AColOffset, int ARowStride, int AColStride,
      DoubleComplexDataBlock BData, int BRowOffset, int BColOffset,
      int BRowStride, int BColStride) {
    // Copies a submatrix one column at a time. Unlike the other Copy2, both the source and
    // destination starts add row and column offsets.
    int rn = rows;
    int offsetA, offsetB;

    for ( int j = 0; j < cols; ++j ) {
      // ARowOffset and AColOffset are added to the block offset as raw element counts. With Offset
      // 0, row offset 2, column offset 10 and AColStride 4, column j = 1 starts at 16.
      offsetA = AdjustVectorOffset( rn, ARowStride,
        AData.Offset + ARowOffset + AColOffset + (j*AColStride) );
      offsetB = AdjustVectorOffset( rn, BRowStride,
        BData.Offset + BRowOffset + BColOffset + (j*BColStride) );
      fixed ( DoubleComplex * x = &AData.Data[offsetA],
                              y = &BData.Data[offsetB] ) {
        // Each zcopy_ moves rn elements of one column, using the row strides as increments.
        int result = zcopy_( &rn, x, &ARowStride, y, &BRowStride );
      }
    }
  }

#endregion

#region AssignWithAdd - Complex
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zaxpy_")]
	private static extern unsafe int zaxpy_(int* n, DoubleComplex* alpha, DoubleComplex* x, int* incx, DoubleComplex* y, int* incy);

	/// <summary>
	/// Add a complex submatrix to another complex submatrix.
	/// </summary>
	public unsafe void Add(int rows, int cols, DoubleComplexDataBlock AData,
		int ARowStride, int AColStride,
		DoubleComplexDataBlock BData, int BRowStride, int BColStride)
  {
    // A local holds the scale 1 because zaxpy_ takes it by pointer.
    var one = new DoubleComplex(1.0, 0.0);

    int rn = rows;
    int offsetA, offsetB;

    for ( int j = 0; j < cols; ++j ) {
      offsetA = AdjustVectorOffset( rn, ARowStride,
                                    AData.Offset + (j*AColStride) );
      offsetB = AdjustVectorOffset( rn, BRowStride,
                                    BData.Offset + (j*BColStride) );
      fixed ( DoubleComplex * x = &AData.Data[offsetA],
                              y = &BData.Data[offsetB] ) {
        // A's column is the source and B's the destination, so the operation is B := B + A.
        int result = zaxpy_( &rn, &one, x, &ARowStride, y, &BRowStride );
      }
    }
  }
#endregion

#region AssignWithSubtract - Complex

  /// <summary>
  /// Subtract a complex submatrix to another complex submatrix.
  /// </summary>
  public unsafe void Subtract(int rows, int cols, DoubleComplexDataBlock AData,
    int ARowStride, int AColStride, DoubleComplexDataBlock BData,
    int BRowStride, int BColStride) {
    // The scale −1 is applied to B's column, while A is the destination.
    var minusOne = new DoubleComplex(-1, 0.0);
    int rn = rows;
    int offsetA, offsetB;

    for ( int j = 0; j < cols; ++j ) {
      offsetA = AdjustVectorOffset( rn, ARowStride,
                                    AData.Offset + (j*AColStride) );
      offsetB = AdjustVectorOffset( rn, BRowStride,
                                    BData.Offset + (j*BColStride) );
      fixed ( DoubleComplex * x = &AData.Data[offsetA],
                              y = &BData.Data[offsetB] ) {
        // The arguments are swapped relative to Add, giving A := A − B, which updates A rather
        // than B.
        int result = zaxpy_( &rn, &minusOne, y, &BRowStride, x, &ARowStride );
      }
    }
  }

#endregion

#region Scale - Complex
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zscal_")]
	private static extern unsafe int zscal_(int* n, DoubleComplex* za, DoubleComplex* zx, int* incx);

	/// <summary>
	/// Scales each column of a complex submatrix by a complex factor through zscal_.
	/// </summary>
	public unsafe void Scale(int rows, int cols, DoubleComplex a, DoubleComplexDataBlock AData,
    int ARowStride, int AColStride) {
    int rn = rows;
    for ( int j = 0; j < cols; ++j ) {
      int pOffset = AdjustVectorOffset( rn, ARowStride,
        AData.Offset + (j*AColStride) );
      fixed ( DoubleComplex *p = &AData.Data[pOffset] ) {
        int result = zscal_( &rn, &a, p, &ARowStride );
      }
    }
  }

#endregion

#region Product - Complex

  /// <summary>
  /// Forwards to the hinted double-complex Product with false.
  /// </summary>
  public void Product(int m, int n, int k, DoubleComplexDataBlock a,
                      int aRowStride, int aColStride,
                      DoubleComplexDataBlock b, int bRowStride, int bColStride,
                      DoubleComplexDataBlock c, int cRowStride, int cColStride) {
    Product(m, n, k, a, aRowStride, aColStride, b, bRowStride, bColStride,
            c, cRowStride, cColStride, false);
  }

  /// <summary>
  /// Forwards to the hinted double-complex TransposeProduct with false.
  /// </summary>
  public void TransposeProduct(int m, int n, int k, DoubleComplexDataBlock a,
                               int aRowStride, int aColStride,
                               DoubleComplexDataBlock b, int bRowStride, int bColStride,
                               DoubleComplexDataBlock c, int cRowStride, int cColStride) {
    TransposeProduct(m, n, k, a, aRowStride, aColStride, b, bRowStride, bColStride,
                     c, cRowStride, cColStride, false);
  }

#endregion

#region Product Helpers - Complex
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zgemm_")]
	private static extern unsafe int zgemm_(
		char* transa, char* transb, int* m, int* n, int* k, DoubleComplex* alpha, DoubleComplex* a, 
		int* lda, DoubleComplex* b, int* ldb, DoubleComplex* beta, DoubleComplex* c, int* ldc);
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zgemv_")]
	private static extern unsafe int zgemv_(
		char* trans, int* m, int* n, DoubleComplex* alpha, DoubleComplex* a, int* lda, DoubleComplex* x,
		int* incx, DoubleComplex* beta, DoubleComplex* y, int* incy);

	/// <summary>
	/// Forwards to the hinted ConjTransposeProduct overload with false.
	/// </summary>
	public unsafe void ConjTransposeProduct( int m, int n, int k,
      DoubleComplexDataBlock a, int aRowStride, int aColStride,
      DoubleComplexDataBlock b, int bRowStride, int bColStride,
      DoubleComplexDataBlock c, int cRowStride, int cColStride)
	{
    ConjTransposeProduct(m, n, k, a, aRowStride, aColStride, b, bRowStride, bColStride,
        c, cRowStride, cColStride, false);
  }

  /// <summary>
  /// Builds C one entry at a time: each C(i, j) is an unconjugated dot product of row i of A with
  /// column j of B. A transpose is applied by swapping a dimension together with the row and column
  /// strides, so the same loops read the data in transposed order.
  /// </summary>
  private unsafe void Product(
      int m,
      int n,
      int k,
      char transa,
      char transb,
      DoubleComplexDataBlock a,
      int aRowStride,
      int aColStride,
      DoubleComplexDataBlock b,
      int bRowStride,
      int bColStride,
      DoubleComplexDataBlock c,
      int cRowStride,
      int cColStride,
      bool obeyStorageHint
      ) {
    // rows and len are captured before any swap, so len keeps the original inner dimension as the
    // dot-product length.
    int rows = m;
    int len = k;
    // Only 'T' or 't' trigger a swap; other flags use the strides as given.
    if (transa == 'T' || transa == 't') {
      Swap(ref m, ref k, ref aRowStride, ref aColStride);
      rows = k;
    }
    int cols = n;
    if (transb == 'T' || transb == 't') {
      Swap(ref k, ref n, ref bRowStride, ref bColStride);
      cols = k;
    }

    int aOffset, bOffset;
    // C is pinned once for the whole loop, and each result is written through a pointer into it.
    fixed (DoubleComplex * zpC = &c.Data[c.Offset]) {
      for (int i = 0; i < rows; ++i) {
        // Row i of A starts at Offset + i·aRowStride and is walked by aColStride, moved back when
        // that stride is negative.
        aOffset = AdjustVectorOffset(k, aColStride,
            a.Offset + i*aRowStride);
        for (int j = 0; j < cols; ++j) {
          // Column j of B starts at Offset + j·bColStride and is walked by bRowStride.
          bOffset = AdjustVectorOffset(k, bRowStride,
              j*bColStride + b.Offset);
          // zdotu_ writes the dot product straight into C(i, j), so any earlier value there is
          // replaced, not added to.
          fixed (DoubleComplex * zpA = &a.Data[aOffset],
                                 zpB = &b.Data[bOffset])
            zdotu_(zpC + i*cRowStride + j*cColStride,
                &len, zpA, &aColStride, zpB, &bRowStride);
        }
      }
    }
  }

	/// <summary>
	/// Computes y = Aᴴx for an m × n matrix A, choosing one native matrix-vector call or a
	/// column-by-column fallback.
	/// </summary>
	public unsafe void ConjTransposeProduct( int m, int n,
				DoubleComplexDataBlock a,int aRowStride,int aColStride,
				DoubleComplexDataBlock x, int incx,
        DoubleComplexDataBlock y, int incy)
  {
    // Both vectors get their negative-increment start before pinning.
    int xOffset = AdjustVectorOffset( m, incx, x.Offset );
    int yOffset = AdjustVectorOffset( m, incy, y.Offset );
    fixed ( DoubleComplex * xPtr = &x.Data[xOffset],
      yPtr = &y.Data[yOffset] ) {

      // With compact storage the whole matrix goes to a single zgemv call with op = 'C', which
      // computes y := A^H x (beta = 0). Otherwise each y[j] is computed as a conjugated dot
      // product of column j with x.
      if ( IsCompactStride( m, aRowStride, aColStride ) ) {
        // A is pinned only on this path, because the loop below pins each column separately.
        fixed ( DoubleComplex * aPtr = &a.Data[a.Offset] ) {
          var alpha = new DoubleComplex( 1.0, 0.0 );
          // beta = 0 makes zgemv overwrite y, as the dot products below do.
          var beta = new DoubleComplex( 0.0, 0.0 );
          char trans = 'C';
          // Passing m as the leading dimension is correct here only because a compact stride means
          // colStride equals m.
          int result = zgemv_( &trans, &m, &n, &alpha, aPtr, &m, xPtr,
                               &incx, &beta, yPtr, &incy );
        }
      }
      else {
        for ( int j = 0; j < n; ++j ) {
          // Column j of A starts at Offset + j·aColStride and is walked by aRowStride.
          int aOffset = AdjustVectorOffset( m, aRowStride,
            a.Offset + (j*aColStride) );
          // The column is pinned for the duration of its own dot-product call only.
          fixed ( DoubleComplex * aPtr = &a.Data[aOffset] ) {
            // The conjugated dot product writes its result straight into y[j], overwriting it.
            zdotc_( yPtr + j*incy, &m, aPtr, &aRowStride, xPtr, &incx );
          }
        }
      }
    }
  }

	/// <summary>
	/// Float-complex form; forwards to the hinted overload with false.
	/// </summary>
	public void ConjTransposeProduct( int m, int n, int k,
      FloatComplexDataBlock a, int aRowStride, int aColStride,FloatComplexDataBlock b,
      int bRowStride, int bColStride,FloatComplexDataBlock c,
      int cRowStride, int cColStride)
  {
    ConjTransposeProduct(m, n, k, a, aRowStride, aColStride, b, bRowStride, bColStride,
        c, cRowStride, cColStride, false);
  }

#endregion

#region Copy2 - Complex

  /// <summary>
  /// Column-wise float-complex submatrix copy. Unlike the double-complex Copy2, there are no extra
  /// row or column offsets.
  /// </summary>
  public unsafe void Copy2(int rows, int cols, FloatComplexDataBlock AData,
      int ARowStride, int AColStride, FloatComplexDataBlock BData, 
      int BRowStride, int BColStride){
    int rn = rows;
    int offsetA, offsetB;

    for ( int j = 0; j < cols; ++j ) {
      offsetA = AdjustVectorOffset( rn, ARowStride,
        AData.Offset + (j*AColStride) );
      offsetB = AdjustVectorOffset( rn, BRowStride,
        BData.Offset + (j*BColStride) );
      fixed ( FloatComplex * x = &AData.Data[offsetA], 
              y = &BData.Data[offsetB] ) {
        // ccopy_ copies one column, using the row strides as increments.
        int result = ccopy_( &rn, x, &ARowStride, y, &BRowStride );
      }
    }
  }

#endregion

#region Subtract - Complex

	//  y = a*x+y
	public unsafe void Subtract( int rows, int cols, FloatComplexDataBlock AData,
      int ARowStride, int AColStride, FloatComplexDataBlock BData,
      int BRowStride, int BColStride) {
    // The −1 scale is applied to B, and A is the destination, so A := A − B column by column.
    var minusOne = new FloatComplex(-1, 0.0);
    int rn = rows;
    int offsetA, offsetB;
    for ( int j = 0; j < cols; ++j ) {
      offsetA = AdjustVectorOffset( rn, ARowStride,
                                    AData.Offset + (j*AColStride) );
      offsetB = AdjustVectorOffset( rn, BRowStride,
                                    BData.Offset + (j*BColStride) );
      fixed ( FloatComplex * x = &AData.Data[offsetA],
                              y = &BData.Data[offsetB] ) {
        // The argument order makes B's column the source and A's the updated column.
        int result = caxpy_( &rn, &minusOne, y, &BRowStride, x, &ARowStride );
      }
    }
  }

#endregion

#region Scale - Complex
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cscal_")]
	private static extern unsafe int cscal_(int* n, FloatComplex* ca, FloatComplex* cx, int* incx);

	/// <summary>
	/// Float-complex submatrix scaling, one cscal_ call per column.
	/// </summary>
	public unsafe void Scale(int rows, int cols, FloatComplex a, FloatComplexDataBlock AData,
      int ARowStride, int AColStride) {
    int rn = rows;
    for ( int j = 0; j < cols; ++j ) {
      int pOffset = AdjustVectorOffset( rn, ARowStride,
        AData.Offset + (j*AColStride) );
      fixed ( FloatComplex *p = &AData.Data[pOffset] ) {
        int result = cscal_( &rn, &a, p, &ARowStride );
      }
    }
  }

#endregion

#region Product - Complex

  /// <summary>
  /// Computes the unconjugated matrix-vector product y(j) = Σₖ A(j, k)·x(k) for j below m. It walks
  /// row j of A by aColStride across n entries, calling cdotu_ once per row.
  /// </summary>
  public unsafe void ProductUsingZdotu( int m, int n,
      FloatComplexDataBlock a, int aRowStride, int aColStride,
      FloatComplexDataBlock x, int incx, FloatComplexDataBlock y, int incy ) {
    int xOffset = AdjustVectorOffset( n, incx, x.Offset );
    int yOffset = AdjustVectorOffset( n, incy, y.Offset );
    fixed ( FloatComplex * xPtr = &x.Data[xOffset],
      yPtr = &y.Data[yOffset] ) {
      for ( int j = 0; j < m; ++j ) {
        int aOffset = AdjustVectorOffset( n, aColStride,
          a.Offset + (j*aRowStride) );
        fixed ( FloatComplex * aPtr = &a.Data[aOffset] ) {
          // Each cdotu_ call writes directly into y(j), overwriting it.
          cdotu_( yPtr + (j*incy), &n, aPtr, &aColStride, xPtr, &incx );
        }
      }
    }
  }

  // Matrix-matrix product.  Matrices are assumed to be in column-major
  // order.  We correctly handle the situation where a, b, or c are the
  // transposes of logically column-major matrices.
  public void Product( int m, int n, int k,
      FloatComplexDataBlock a, int aRowStride, int aColStride,
      FloatComplexDataBlock b, int bRowStride, int bColStride,
      FloatComplexDataBlock c, int cRowStride, int cColStride ) {
    // Forwards to the hinted float-complex Product with false.
    Product(m, n, k, a, aRowStride, aColStride, b, bRowStride, bColStride,
            c, cRowStride, cColStride, false);
  }

  // Matrix-matrix product.  Matrices are assumed to be in column-major
  // order.  We correctly handle the situation where a, b, or c are the
  // transposes of logically column-major matrices.
  public void TransposeProduct( int m, int n, int k,
      FloatComplexDataBlock a, int aRowStride, int aColStride,
      FloatComplexDataBlock b, int bRowStride, int bColStride,
      FloatComplexDataBlock c, int cRowStride, int cColStride ) {
    // Forwards to the hinted float-complex TransposeProduct with false.
    TransposeProduct(m, n, k, a, aRowStride, aColStride, b, bRowStride, bColStride,
                     c, cRowStride, cColStride, false);
  }
#endregion

#region Product Helpers - Complex
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cgemm_")]
	private static extern unsafe int cgemm_(
		char* transa, char* transb, int* m, int* n, int* k, FloatComplex* alpha, FloatComplex* a, 
		int* lda, FloatComplex* b, int* ldb, FloatComplex* beta, FloatComplex* c, int* ldc );

	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cgemv_")]
	private static extern unsafe int cgemv_( char* trans, int* m, int* n, FloatComplex* alpha,
		FloatComplex* a, int* lda, FloatComplex* x, int* incx, FloatComplex* beta, FloatComplex* y, int* incy );

  /// <summary>
  /// Float-complex twin of the double-complex entry-by-entry Product, using cdotu_. Transposes are
  /// likewise applied by swapping dimensions and strides.
  /// </summary>
  private
	unsafe void Product(
      int m,
      int n,
      int k,
      char transa,
      char transb,
      FloatComplexDataBlock a,
      int aRowStride,
      int aColStride,
      FloatComplexDataBlock b,
      int bRowStride,
      int bColStride,
      FloatComplexDataBlock c,
      int cRowStride,
      int cColStride,
      bool obeyStorageHint
      ) {
    // len is fixed before the swaps as the dot-product length.
    int rows = m;
    int len = k;
    if (transa == 'T' || transa == 't') {
      Swap(ref m, ref k, ref aRowStride, ref aColStride);
      rows = k;
    }
    int cols = n;
    if (transb == 'T' || transb == 't') {
      Swap(ref k, ref n, ref bRowStride, ref bColStride);
      cols = k;
    }

    int aOffset, bOffset;
    fixed (FloatComplex *cPtr = &c.Data[c.Offset]) {
      // Row i of A starts at Offset + i·aRowStride.
      for (int i = 0; i < rows; ++i) {
        aOffset = AdjustVectorOffset(k, aColStride,
            a.Offset + i*aRowStride);
        for (int j = 0; j < cols; ++j) {
          bOffset = AdjustVectorOffset(k, bRowStride,
              j*bColStride + b.Offset);
          // Both operands are pinned per entry; cdotu_ writes C(i, j) in place.
          fixed (FloatComplex * caPtr = &a.Data[aOffset],
                                cbPtr = &b.Data[bOffset])
            cdotu_(cPtr + i*cRowStride + j*cColStride,
                &len, caPtr, &aColStride, cbPtr,
                &bRowStride);
        }
      }
    }
  }

#endregion
#endregion  // End Additional Methods

#region Protected Members

  /// <summary>
  /// Non-negativity function: max
  /// </summary>
  public unsafe void MakeNonNegative(int rows, int cols, DoubleDataBlock AData,
                                     int ARowStride, int AColStride) {
    // Replaces negative entries with 0 in place. NaN and −0.0 are left as they are, because < 0 is
    // false for both.
    fixed (double *ppa = &AData.Data[AData.Offset]) {
      for (int i = 0; i < rows; ++i)
        for (int j = 0; j < cols; ++j) {
          double val = *(ppa + i*ARowStride + j*AColStride);
          // The value is read once and written back only when negative, so non-negative entries
          // are untouched.
          if (val < 0.0)
            *(ppa + i*ARowStride + j*AColStride) = 0.0;
        }
    }
  }
 
	[DllImport(NMATH_LAPACK_DLL, EntryPoint = "vddiv")]
	private static extern unsafe void vddiv(int* n, double* a, double* b, double* y);

	// Double

	/// <summary>
  /// Element-wise division c = a / b, replacing zero divisors by a small epsilon.
  /// </summary>
  public unsafe void SafeDivide(int len, double[] a, double[] b, double[] c) {
    // Throws only when some array is shorter than len; longer arrays are accepted, and only the
    // first len entries are used.
    if ((len > b.Length) || (len > c.Length) || (len > a.Length))
			throw new System.ArgumentException("The arrays are not the same size.");

    // Taking &a[0] throws on an empty array even when len is 0.
    fixed (double* p1 = &a[0], p2 = &b[0], p3 = &c[0]) {
      for (int i = 0; i < len; i += 1) {
        // A zero divisor is swapped for SAFE_DIVIDE, so 3 / 0 gives 3e9 instead of infinity. A
        // negative zero also compares equal to 0 and is replaced.
        double foo = (p2[i] == 0 ? SAFE_DIVIDE : p2[i]);
        p3[i] = p1[i]/foo;
      }
    }
  }


  #region Matrix Norms - Real

  /// <summary>
  /// Computes the Frobenius norm of a matrix.
  /// </summary>
  /// <param name="m">Actual number of rows in a.</param>
  /// <param name="n">Actual number of cols in a.</param>
  /// <param name="lda">Physical number of rows in a.</param>
  /// <param name="a">Matrix.</param>
  public double FrobNorm(int m, int n, int lda, DoubleDataBlock a) {
    // 'F' is the LAPACK norm code for the Frobenius norm. lda is the physical row count, m and n
    // the logical size.
    char norm = 'F'; // Frobenius norm
		return MatrixNorm( norm, m, n, lda, a );
	}

	public float FrobNorm( int m, int n, int lda, FloatDataBlock a ) {
		char norm = 'F'; // Frobenius norm.
		return MatrixNorm( norm, m, n, lda, a );
	}

	public double FrobNorm( int m, int n, int lda, DoubleComplexDataBlock a ) {
		char norm = 'F'; // Frobenius norm
		return MatrixNorm( norm, m, n, lda, a );
	}

	public float FrobNorm( int m, int n, int lda, FloatComplexDataBlock a ) {
		char norm = 'F'; // Frobenius norm.
		return MatrixNorm( norm, m, n, lda, a );
	}
	/// <summary>
	/// '1' is the LAPACK norm code for the one norm.
	/// </summary>
	public double OneNorm( int m, int n, int lda, DoubleDataBlock a ) {
		char norm = '1'; // one norm.
		return MatrixNorm( norm, m, n, lda, a );
	}

  /// <summary>
  /// 'I' is the LAPACK norm code for the infinity norm.
  /// </summary>
  public double InfinityNorm(int m, int n, int lda, DoubleDataBlock a) {
    char norm = 'I'; // infinity norm.
    return MatrixNorm(norm, m, n, lda, a);
  }

#endregion

// Utility methods

#region Adjust Methods - Real

  public static int AdjustVectorOffset( int n, int inc, int offset ) {
    // BLAS expects the lowest address a negative-increment vector touches. For n 4, inc −2 and
    // offset 10, the result is 10 + 3·(−2) = 4, and the elements 10, 8, 6 and 4 are then visited.
    // Zero or positive increments leave the offset unchanged.
    if ( inc < 0 )
      return offset + (n - 1) * inc;
    else
      return offset;
  }

  // Subtract one from each element of indices
  public static void AdjustIndicesDown( int[] indices ) {
    // Converts 1-based indices to 0-based in place, so {1, 3, 3} becomes {0, 2, 2}.
    for ( int i = 0; i < indices.Length; ++i )
      indices[i]--;
  }

  // Add one from each element of indices
  public static void AdjustIndicesUp( int[] indices ) {
    // Converts 0-based indices back to 1-based in place.
    for ( int i = 0; i < indices.Length; ++i )
      indices[i]++;
  }

  /// <summary>
  /// True only for dense column-major layout: rows adjacent, with columns exactly numRows apart. A
  /// 3-row matrix with strides 1 and 3 qualifies, but with strides 1 and 4, or any row-major
  /// layout, it does not.
  /// </summary>
  public static bool IsCompactStride(int numRows, int rowStride, int colStride) {
    if (rowStride == 1)
      return colStride == numRows;
    else
      return false;
  }

#endregion

// Variance

#region SumOfSquares - Double

  static unsafe double SumOfSquares(int n, double *x, int stride) {
    // Calculate sum of squares for faster variance calculation:
    // Var(X) = (Sum{X^2} - (Sum{X}^2/N))/N

    double sumSq = 0;
    // Shared pointer-based core of the double sum of squares, walking n elements by stride from x.
    double sumX = 0;
    double * xDPtr = x;
    for (int i = 0; i < n; i += 1) {
      sumX += *xDPtr;
      sumSq += *xDPtr * *xDPtr;
      xDPtr += stride;
    }
    // Centred sum Σx² − (Σx)²/n; for {1, 1, 1}, this is 3 − 9/3 = 0.
    double result = (sumSq - ((sumX * sumX) / n));
    // Clamping at zero removes small negative results that rounding can produce when values are
    // nearly equal. A NaN result is also mapped to 0.0, which is what Math.Max returns when its
    // second argument is NaN.
    return Math.Max(0.0, result);
  }

#endregion

#region Virtual Methods - Complex

#region Helpers - Complex

  /// <summary>
  /// Swaps a with b and c with d in place. Product uses it to exchange a dimension and a pair of
  /// strides in one step.
  /// </summary>
  static unsafe void Swap(ref int a, ref int b, ref int c, ref int d) {
    int temp = a;
    a = b;
    b = temp;
    temp = c;
    c = d;
    d = temp;
  }

#endregion

#endregion    // End Virtual Methods - Complex

#endregion    // End Protected Members
}    // end class DotNetBlas
}    // end namespace CenterSpace.NMath.Kernel
