/*
 * Implements the vector, matrix and statistics kernels for float, double, single-complex and
 * double-complex data blocks, partly by calling a native BLAS/LAPACK library through the P/Invoke
 * declarations at the top and partly with hand-written pointer loops. Each public routine turns a
 * block's Offset plus a stride into a pinned pointer, then either passes it to a native routine or
 * walks the memory element by element. AdjustVectorOffset moves the start for negative increments,
 * and IsCompactStride picks the single-call path for packed column-major matrices. Index results
 * are turned from one-based to zero-based. The only shared state is the static
 * DivideByZeroSubstitute that SafeDivide reads, and pointer walks check no bounds beyond pinning
 * the first element.
 */
using System;
using System.Runtime.InteropServices;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Kernel
{
  public partial class DotNetBlas : KernelBase, INMathKernel
  {
    /// <summary>
    /// The native entry points below are bound by exact symbol name from the library named by
    /// NMATH_LAPACK_DLL. The names with a trailing underscore take every scalar by address, as the
    /// Fortran calling convention expects, so each wrapper takes the address of a local or
    /// parameter (for example &amp;n, &amp;incx) instead of passing the value.
    /// </summary>
    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "MKL_FreeBuffers" )]
    private static extern void MKL_FreeBuffers();

    /// <summary>
    /// The index-returning routines (the i?amin_ and i?amax_ families) give a one-based position,
    /// so every wrapper in this class subtracts 1 from the result. By the BLAS rule, a count below
    /// 1 yields 0, which becomes -1 after the subtraction.
    /// </summary>
    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "isamin_" )]
    private static extern unsafe int isamin_( int* n, float* x, int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "idamin_" )]
    private static extern unsafe int idamin_( int* n, double* x, int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "icamin_" )]
    private static extern unsafe int icamin_( int* n, FloatComplex* x, int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "izamin_" )]
    private static extern unsafe int izamin_( int* n, DoubleComplex* x, int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "caxpy_" )]
    private static extern unsafe int caxpy_( int* n, FloatComplex* alpha,
      FloatComplex* x, int* incx, FloatComplex* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "ccopy_" )]
    private static extern unsafe int ccopy_( int* n, FloatComplex* x, int* incx,
      FloatComplex* y, int* incy );

    /// <summary>
    /// Complex dot routines return their value through the first pointer argument instead of as a
    /// return value, so the wrappers pass the address of a local to receive it. Following BLAS,
    /// cdotc conjugates the first vector and cdotu does not.
    /// </summary>
    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cdotc_" )]
    private static extern unsafe void cdotc_( FloatComplex* result, int* n,
      FloatComplex* x, int* incx, FloatComplex* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cdotu_" )]
    private static extern unsafe void cdotu_( FloatComplex* result, int* n,
      FloatComplex* x, int* incx, FloatComplex* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cgecon_" )]
    private static extern unsafe int cgecon_( char* norm, int* n, FloatComplex* a,
      int* lda, float* anorm, float* rcond, FloatComplex* work, float* rwork,
      int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cgelsy_" )]
    private static extern unsafe int cgelsy_( int* m, int* n, int* nrhs,
      FloatComplex* a, int* lda, FloatComplex* b, int* ldb, int* jpvt,
      float* rcond, int* rank, FloatComplex* work, int* lwork, float* rwork,
      int* info );

    /// <summary>
    /// Character options such as transa are passed as pointers to a C# char, which is two bytes. On
    /// little-endian x86 the first byte holds the ASCII letter, and a one-character Fortran
    /// argument reads that byte.
    /// </summary>
    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cgemm_" )]
    private static extern unsafe int cgemm_( char* transa, char* transb, int* m,
      int* n, int* k, FloatComplex* alpha, FloatComplex* a, int* lda,
      FloatComplex* b, int* ldb, FloatComplex* beta, FloatComplex* c, int* ldc );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cgemv_" )]
    private static extern unsafe int cgemv_( char* trans, int* m, int* n,
      FloatComplex* alpha, FloatComplex* a, int* lda, FloatComplex* x, int* incx,
      FloatComplex* beta, FloatComplex* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cgetrf_" )]
    private static extern unsafe int cgetrf_( int* m, int* n, FloatComplex* a,
      int* lda, int* ipiv, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cgetri_" )]
    private static extern unsafe int cgetri_( int* n, FloatComplex* a, int* lda,
      int* ipiv, FloatComplex* work, int* lwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cgetrs_" )]
    private static extern unsafe int cgetrs_( char* trans, int* n, int* nrhs,
      FloatComplex* a, int* lda, int* ipiv, FloatComplex* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "clatdf_" )]
    private static extern unsafe int clatdf_( int* ijob, int* n, FloatComplex* z,
      int* ldz, FloatComplex* rhs, float* rdsum, float* rdscal, int* ipiv,
      int* jpiv );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cscal_" )]
    private static extern unsafe int cscal_( int* n, FloatComplex* alpha,
      FloatComplex* x, int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "csscal_" )]
    private static extern unsafe int csscal_( int* n, float* alpha,
      FloatComplex* x, int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "ctgsy2_" )]
    private static extern unsafe int ctgsy2_( char* trans, int* ijob, int* m,
      int* n, FloatComplex* a, int* lda, FloatComplex* b, int* ldb,
      FloatComplex* c, int* ldc, FloatComplex* d, int* ldd, FloatComplex* e,
      int* lde, FloatComplex* f, int* ldf, float* scale, float* rdsum,
      float* rdscal, int* info );

    /// <summary>
    /// ctrsm_ is what SolveTriSystem calls. Under the trsm convention, with side 'L' it overwrites
    /// b with the solution X of op(A)·X = alpha·B.
    /// </summary>
    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "ctrsm_" )]
    private static extern unsafe int ctrsm_( char* side, char* uplo, char* transa,
      char* diag, int* m, int* n, FloatComplex* alpha, FloatComplex* a, int* lda,
      FloatComplex* b, int* ldb );

    /// <summary>
    /// Real-valued reductions such as dasum_, ddot_ and dnrm2_ return their result directly, unlike
    /// the complex dot routines.
    /// </summary>
    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dasum_" )]
    private static extern unsafe double dasum_( int* n, double* x, int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "daxpy_" )]
    private static extern unsafe int daxpy_( int* n, double* alpha, double* x,
      int* incx, double* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dcopy_" )]
    private static extern unsafe int dcopy_( int* n, double* x, int* incx,
      double* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "ddot_" )]
    private static extern unsafe double ddot_( int* n, double* x, int* incx,
      double* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgecon_" )]
    private static extern unsafe int dgecon_( char* norm, int* n, double* a,
      int* lda, double* anorm, double* rcond, double* work, int* iwork,
      int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgels_" )]
    private static extern unsafe int dgels_( char* trans, int* m, int* n,
      int* nrhs, double* a, int* lda, double* b, int* ldb, double* work,
      int* lwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgelsd_" )]
    private static extern unsafe int dgelsd_( int* m, int* n, int* nrhs,
      double* a, int* lda, double* b, int* ldb, double* s, double* rcond,
      int* rank, double* work, int* lwork, int* iwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgelss_" )]
    private static extern unsafe int dgelss_( int* m, int* n, int* nrhs,
      double* a, int* lda, double* b, int* ldb, double* s, double* rcond,
      int* rank, double* work, int* lwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgelsx_" )]
    private static extern unsafe int dgelsx_( int* m, int* n, int* nrhs,
      double* a, int* lda, double* b, int* ldb, int* jpvt, double* rcond,
      int* rank, double* work, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgelsy_" )]
    private static extern unsafe int dgelsy_( int* m, int* n, int* nrhs,
      double* a, int* lda, double* b, int* ldb, int* jpvt, double* rcond,
      int* rank, double* work, int* lwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgemm_" )]
    private static extern unsafe int dgemm_( char* transa, char* transb, int* m,
      int* n, int* k, double* alpha, double* a, int* lda, double* b, int* ldb,
      double* beta, double* c, int* ldc );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgemv_" )]
    private static extern unsafe int dgemv_( char* trans, int* m, int* n,
      double* alpha, double* a, int* lda, double* x, int* incx, double* beta,
      double* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgeqrf_" )]
    private static extern unsafe int dgeqrf_( int* m, int* n, double* a, int* lda,
      double* tau, double* work, int* lwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgesv_" )]
    private static extern unsafe int dgesv_( int* n, int* nrhs, double* a,
      int* lda, int* ipiv, double* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgesvd_" )]
    private static extern unsafe int dgesvd_( char* jobu, char* jobvt, int* m,
      int* n, double* a, int* lda, double* s, double* u, int* ldu, double* vt,
      int* ldvt, double* work, int* lwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgesvx_" )]
    private static extern unsafe int dgesvx_( char* fact, char* trans, int* n,
      int* nrhs, double* a, int* lda, double* af, int* ldaf, int* ipiv,
      char* equed, double* r, double* c, double* b, int* ldb, double* x,
      int* ldx, double* rcond, double* ferr, double* berr, double* work,
      int* iwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgetrf_" )]
    private static extern unsafe int dgetrf_( int* m, int* n, double* a, int* lda,
      int* ipiv, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgetri_" )]
    private static extern unsafe int dgetri_( int* n, double* a, int* lda,
      int* ipiv, double* work, int* lwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgetrs_" )]
    private static extern unsafe int dgetrs_( char* trans, int* n, int* nrhs,
      double* a, int* lda, int* ipiv, double* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgtsv_" )]
    private static extern unsafe int dgtsv_( int* n, int* nrhs, double* dl,
      double* d, double* du, double* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgtsvx_" )]
    private static extern unsafe int dgtsvx_( char* fact, char* trans, int* n,
      int* nrhs, double* dl, double* d, double* du, double* dlf, double* df,
      double* duf, double* du2, int* ipiv, double* b, int* ldb, double* x,
      int* ldx, double* rcond, double* ferr, double* berr, double* work,
      int* iwork, int* info );

    /// <summary>
    /// The ?lange_ routines take a one-letter norm selector. 'F' means Frobenius, '1' the largest
    /// column sum of absolute values and 'I' the largest row sum; FrobNorm, OneNorm and
    /// InfinityNorm below pass these letters on.
    /// </summary>
    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dlange_" )]
    private static extern unsafe double dlange_( char* norm, int* m, int* n,
      double* a, int* lda, double* work );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "slange_" )]
    private static extern unsafe float slange_( char* norm, int* m, int* n,
      float* a, int* lda, float* work );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "clange_" )]
    private static extern unsafe float clange_( char* norm, int* m, int* n,
      FloatComplex* a, int* lda, float* work );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zlange_" )]
    private static extern unsafe double zlange_( char* norm, int* m, int* n,
      DoubleComplex* a, int* lda, double* work );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dlatdf_" )]
    private static extern unsafe int dlatdf_( int* ijob, int* n, double* z,
      int* ldz, double* rhs, double* rdsum, double* rdscal, int* ipiv,
      int* jpiv );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dnrm2_" )]
    private static extern unsafe double dnrm2_( int* n, double* x, int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dormqr_" )]
    private static extern unsafe int dormqr_( char* side, char* trans, int* m,
      int* n, int* k, double* a, int* lda, double* tau, double* c, int* ldc,
      double* work, int* lwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dscal_" )]
    private static extern unsafe int dscal_( int* n, double* alpha, double* x,
      int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dtgsy2_" )]
    private static extern unsafe int dtgsy2_( char* trans, int* ijob, int* m,
      int* n, double* a, int* lda, double* b, int* ldb, double* c, int* ldc,
      double* d, int* ldd, double* e, int* lde, double* f, int* ldf,
      double* scale, double* rdsum, double* rdscal, int* iwork, int* pq,
      int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dtrsm_" )]
    private static extern unsafe int dtrsm_( char* side, char* uplo, char* transa,
      char* diag, int* m, int* n, double* alpha, double* a, int* lda, double* b,
      int* ldb );

    /// <summary>
    /// Following BLAS, dzasum_ and scasum_ add |Re| + |Im| for each element rather than the
    /// modulus, so the element (3, -4) contributes 7, not 5.
    /// </summary>
    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dzasum_" )]
    private static extern unsafe double dzasum_( int* n, DoubleComplex* x,
      int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dznrm2_" )]
    private static extern unsafe double dznrm2_( int* n, DoubleComplex* x,
      int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "icamax_" )]
    private static extern unsafe int icamax_( int* n, FloatComplex* x, int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "idamax_" )]
    private static extern unsafe int idamax_( int* n, double* x, int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "isamax_" )]
    private static extern unsafe int isamax_( int* n, float* x, int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "izamax_" )]
    private static extern unsafe int izamax_( int* n, DoubleComplex* x, int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sasum_" )]
    private static extern unsafe float sasum_( int* n, float* x, int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "saxpy_" )]
    private static extern unsafe int saxpy_( int* n, float* alpha, float* x,
      int* incx, float* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "scasum_" )]
    private static extern unsafe float scasum_( int* n, FloatComplex* x,
      int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "scopy_" )]
    private static extern unsafe int scopy_( int* n, float* x, int* incx,
      float* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sdot_" )]
    private static extern unsafe float sdot_( int* n, float* x, int* incx,
      float* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sgecon_" )]
    private static extern unsafe int sgecon_( char* norm, int* n, float* a,
      int* lda, float* anorm, float* rcond, float* work, int* iwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sgelsy_" )]
    private static extern unsafe int sgelsy_( int* m, int* n, int* nrhs,
      float* a, int* lda, float* b, int* ldb, int* jpvt, float* rcond,
      int* rank, float* work, int* lwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sgemm_" )]
    private static extern unsafe int sgemm_( char* transa, char* transb, int* m,
      int* n, int* k, float* alpha, float* a, int* lda, float* b, int* ldb,
      float* beta, float* c, int* ldc );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sgemv_" )]
    private static extern unsafe int sgemv_( char* trans, int* m, int* n,
      float* alpha, float* a, int* lda, float* x, int* incx, float* beta,
      float* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sgetrf_" )]
    private static extern unsafe int sgetrf_( int* m, int* n, float* a, int* lda,
      int* ipiv, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sgetri_" )]
    private static extern unsafe int sgetri_( int* n, float* a, int* lda,
      int* ipiv, float* work, int* lwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sgetrs_" )]
    private static extern unsafe int sgetrs_( char* trans, int* n, int* nrhs,
      float* a, int* lda, int* ipiv, float* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "slatdf_" )]
    private static extern unsafe int slatdf_( int* ijob, int* n, float* z,
      int* ldz, float* rhs, float* rdsum, float* rdscal, int* ipiv, int* jpiv );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sscal_" )]
    private static extern unsafe int sscal_( int* n, float* alpha, float* x,
      int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "stgsy2_" )]
    private static extern unsafe int stgsy2_( char* trans, int* ijob, int* m,
      int* n, float* a, int* lda, float* b, int* ldb, float* c, int* ldc,
      float* d, int* ldd, float* e, int* lde, float* f, int* ldf, float* scale,
      float* rdsum, float* rdscal, int* iwork, int* pq, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "strsm_" )]
    private static extern unsafe int strsm_( char* side, char* uplo, char* transa,
      char* diag, int* m, int* n, float* alpha, float* a, int* lda, float* b,
      int* ldb );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zaxpy_" )]
    private static extern unsafe int zaxpy_( int* n, DoubleComplex* alpha,
      DoubleComplex* x, int* incx, DoubleComplex* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zcopy_" )]
    private static extern unsafe int zcopy_( int* n, DoubleComplex* x, int* incx,
      DoubleComplex* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zdotc_" )]
    private static extern unsafe void zdotc_( DoubleComplex* result, int* n,
      DoubleComplex* x, int* incx, DoubleComplex* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zdotu_" )]
    private static extern unsafe void zdotu_( DoubleComplex* result, int* n,
      DoubleComplex* x, int* incx, DoubleComplex* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zdscal_" )]
    private static extern unsafe int zdscal_( int* n, double* alpha,
      DoubleComplex* x, int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zgecon_" )]
    private static extern unsafe int zgecon_( char* norm, int* n, DoubleComplex* a,
      int* lda, double* anorm, double* rcond, DoubleComplex* work,
      double* rwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zgelsy_" )]
    private static extern unsafe int zgelsy_( int* m, int* n, int* nrhs,
      DoubleComplex* a, int* lda, DoubleComplex* b, int* ldb, int* jpvt,
      double* rcond, int* rank, DoubleComplex* work, int* lwork, double* rwork,
      int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zgemm_" )]
    private static extern unsafe int zgemm_( char* transa, char* transb, int* m,
      int* n, int* k, DoubleComplex* alpha, DoubleComplex* a, int* lda,
      DoubleComplex* b, int* ldb, DoubleComplex* beta, DoubleComplex* c,
      int* ldc );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zgemv_" )]
    private static extern unsafe int zgemv_( char* trans, int* m, int* n,
      DoubleComplex* alpha, DoubleComplex* a, int* lda, DoubleComplex* x,
      int* incx, DoubleComplex* beta, DoubleComplex* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zgetrf_" )]
    private static extern unsafe int zgetrf_( int* m, int* n, DoubleComplex* a,
      int* lda, int* ipiv, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zgetri_" )]
    private static extern unsafe int zgetri_( int* n, DoubleComplex* a, int* lda,
      int* ipiv, DoubleComplex* work, int* lwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zgetrs_" )]
    private static extern unsafe int zgetrs_( char* trans, int* n, int* nrhs,
      DoubleComplex* a, int* lda, int* ipiv, DoubleComplex* b, int* ldb,
      int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zlatdf_" )]
    private static extern unsafe int zlatdf_( int* ijob, int* n, DoubleComplex* z,
      int* ldz, DoubleComplex* rhs, double* rdsum, double* rdscal, int* ipiv,
      int* jpiv );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zscal_" )]
    private static extern unsafe int zscal_( int* n, DoubleComplex* alpha,
      DoubleComplex* x, int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "ztgsy2_" )]
    private static extern unsafe int ztgsy2_( char* trans, int* ijob, int* m,
      int* n, DoubleComplex* a, int* lda, DoubleComplex* b, int* ldb,
      DoubleComplex* c, int* ldc, DoubleComplex* d, int* ldd, DoubleComplex* e,
      int* lde, DoubleComplex* f, int* ldf, double* scale, double* rdsum,
      double* rdscal, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "ztrsm_" )]
    private static extern unsafe int ztrsm_( char* side, char* uplo, char* transa,
      char* diag, int* m, int* n, DoubleComplex* alpha, DoubleComplex* a,
      int* lda, DoubleComplex* b, int* ldb );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dposv_" )]
    private static extern unsafe void dposv_( char* uplo, int* n, int* nrhs,
      double* a, int* lda, double* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "vddiv" )]
    private static extern unsafe void vddiv( int* n, double* a, double* b,
      double* y );

    /// <summary>
    /// Unlike the BLAS imports, the stream routines take counts and bounds by value. vslNewStream
    /// writes a new opaque handle through its first argument, and vslDeleteStream takes the address
    /// of that handle.
    /// </summary>
    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "vslNewStream" )]
    private static extern unsafe int vslNewStream( IntPtr* stream, int brng,
      uint seed );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "vdRngUniform" )]
    private static extern unsafe int vdRngUniform( int method, void* stream,
      int n, double* r, double a, double b );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "vdRngGaussian" )]
    private static extern unsafe int vdRngGaussian( int method, void* stream,
      int n, double* r, double mean, double sigma );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "vslDeleteStream" )]
    private static extern unsafe int vslDeleteStream( IntPtr* stream );

    /// <summary>
    /// SafeDivide divides by this value whenever a denominator is exactly zero, so 3.0 / 0.0 yields
    /// 3.0 / 1e-09 = 3e9. The field is static and not readonly, so one assignment changes the
    /// result for every instance and thread.
    /// </summary>
    private static double DivideByZeroSubstitute = 1e-09;

    /// <summary>
    /// Only forwards to the native buffer-release entry; no state in this class changes.
    /// </summary>
    public void MklFreeBuffers()
    {
      MKL_FreeBuffers();
    }

    /// <summary>
    /// Computes C = op(A)·op(B), with transa and transb passed straight to the native routine and
    /// m, n, k as its dimensions. The native path runs only when all three matrices are packed. It
    /// uses alpha 1 and beta 0, so the old contents of C are overwritten and never read.
    /// </summary>
    public void GeneralMatrixMultiply(
      char                 transa,
      char                 transb,
      int                  m,
      int                  n,
      int                  k,
      DoubleMatrix         a,
      DoubleMatrix         b,
      DoubleMatrix         c
      )
    {
      // A single non-packed operand, such as a strided slice of a larger matrix, sends the whole
      // call to the fallback. The fallback gets the matrices and transpose codes but not m, n or
      // k.
      if (a.IsCompactStride &&
          b.IsCompactStride &&
          c.IsCompactStride
         )
      {
        double alpha = 1.0;
        double beta  = 0.0;
        GeneralMatrixMultiply(
          transa, transb,
          m, n, k,
          alpha, a.DataBlock, b.DataBlock,
          beta,  c.DataBlock
         );
      }
      else
      {
        SimpleMatrixMultiply( a, b, c, transa, transb );
      }
    }

    /// <summary>
    /// Same dispatch as the double overload, with complex alpha (1, 0) and beta (0, 0) for the
    /// packed path.
    /// </summary>
    public void GeneralMatrixMultiply(
      char                 transa,
      char                 transb,
      int                  m,
      int                  n,
      int                  k,
      DoubleComplexMatrix   a,
      DoubleComplexMatrix   b,
      DoubleComplexMatrix   c
      )
    {
      if ( a.IsCompactStride &&
           b.IsCompactStride &&
           c.IsCompactStride
         )
      {
        DoubleComplex alpha = 1.0;
        DoubleComplex beta  = 0.0;
        GeneralMatrixMultiply( transa, transb,
                    m, n, k,
                    alpha, a.DataBlock, b.DataBlock,
                    beta,  c.DataBlock
                    );
      }
      else
      {
        SimpleMatrixMultiply( a, b, c, transa, transb );
      }
    }
    
    /// <summary>
    /// Same dispatch as the double overload, for single-precision complex data.
    /// </summary>
    public void GeneralMatrixMultiply(
      char transa, char transb,
      int m, int n, int k,
      FloatComplexMatrix a,
      FloatComplexMatrix b,
      FloatComplexMatrix c
      )
    {
      if ( a.IsCompactStride &&
           b.IsCompactStride &&
           c.IsCompactStride
         )
      {
        FloatComplex alpha = 1.0f;
        FloatComplex beta  = 0.0f;
        GeneralMatrixMultiply( transa, transb,
                    m, n, k,
                    alpha, a.DataBlock, b.DataBlock,
                    beta,  c.DataBlock
                    );
      }
      else
      {
        SimpleMatrixMultiply( a, b, c, transa, transb );
      }
    }
    
    /// <summary>
    /// Same dispatch as the double overload, for float data.
    /// </summary>
    public void GeneralMatrixMultiply(
      char transa, char transb,
      int m, int n, int k,
      FloatMatrix a,
      FloatMatrix b,
      FloatMatrix c
      )
    {
      if ( a.IsCompactStride &&
           b.IsCompactStride &&
           c.IsCompactStride
         )
      {
        float alpha = 1.0f;
        float beta  = 0.0f;
        GeneralMatrixMultiply( transa, transb,
                    m, n, k,
                    alpha, a.DataBlock, b.DataBlock,
                    beta,  c.DataBlock
                    );
      }
      else
      {
        SimpleMatrixMultiply( a, b, c, transa, transb );
      }
    }

    /// <summary>
    /// Copies n strided elements of x into y. Returning early for n below 1 means nothing is
    /// pinned, so even empty blocks are accepted. Example: n=3, incx=2, Offset 0 copies x[0], x[2],
    /// x[4] into y.
    /// </summary>
    public void copy(int n, FloatDataBlock x, int incx, FloatDataBlock y, int incy)
    {
      if ( n < 1 )
        return;

      // BLAS walks a negative-stride vector from its highest-addressed element downward but wants
      // the lowest address as the base. Both starts are therefore shifted before pinning.
      int startX = AdjustVectorOffset( n, incx, x.Offset );
      int startY = AdjustVectorOffset( n, incy, y.Offset );

      unsafe
      {
        fixed( float* pXData = &x.Data[startX],
          pYData = &y.Data[startY] )
        {
          scopy_( &n, pXData, &incx, pYData, &incy );
        }
      }
    }
    
    /// <summary>
    /// Scales n strided elements of x in place by a, with one sscal_ call; for n ≤ 0 it returns
    /// without touching x.
    /// </summary>
    public void Scale(int n, float a, FloatDataBlock x, int incx)
    {
      if (n <= 0)
      {
        return;
      }

      int start = AdjustVectorOffset(n, incx, x.Offset);

      unsafe
      {
        fixed( float* pData = &x.Data[start])
        {
          sscal_( &n, &a, pData, &incx );
        }
      }
    }
    
    /// <summary>
    /// Returns the unconjugated sum of x[i]*y[i]. There is no early return for small n, so the
    /// start element of each block must exist even when n is 0.
    /// </summary>
    public float dot(int n, FloatDataBlock x, int incx, FloatDataBlock y, int incy)
    {
      int startX = AdjustVectorOffset(n, incx, x.Offset);
      int startY = AdjustVectorOffset(n, incy, y.Offset);
      float dotProduct = 0.0f;

      unsafe
      {
        fixed (float* pXData = &x.Data[startX],
          pYData = &y.Data[startY] )
        {
          dotProduct = sdot_( &n, pXData, &incx, pYData, &incy );
        }        
      }

      return dotProduct;
    }

    /// <summary>
    /// Returns the zero-based position of the element with the largest absolute value. BLAS keeps
    /// the first of equal maxima, so [3, -7, 7] gives 1, and n below 1 gives -1.
    /// </summary>
    public int amax(int n, FloatDataBlock x, int incx)
    {
      int start = AdjustVectorOffset( n, incx, x.Offset );
      unsafe
      {
        fixed( float* pXData = &x.Data[start] )
        {
          int retVal = isamax_( &n, pXData, &incx ) - 1;
          return retVal;
        }
      }
    }
    
    /// <summary>
    /// Finds the element with the largest squared modulus re²+im², not the |re|+|im| measure that
    /// icamax_ uses. For (3,0) and (2,2), the L1 measures are 3 and 4 but the squared moduli are 9
    /// and 8, so this method picks (3,0) where amax picks (2,2). Returns -1 when length is 0 or
    /// every element is zero, since the running maximum starts at 0 and only a strictly larger
    /// value replaces it.
    /// </summary>
    unsafe public int amaxL2( int length, FloatComplexDataBlock b, int stride )
    {
      double amax2 = 0.0;
      int index = -1;

      fixed( FloatComplex* bPtr = &(b.Data[b.Offset]) )
      {
        float* pc = (float*)bPtr;

        for( int k = 0; k < length; k++ )
        {
          // pc is a float pointer, so the stride, counted in complex elements, is doubled.
          int pcIndex = 2 * k * stride;

          // The products are formed in float arithmetic, because pc is a float pointer, and only
          // the sum is widened to double.
          double norm2 =
            pc[pcIndex] * pc[pcIndex] + pc[pcIndex + 1] * pc[pcIndex + 1];
          // The strict comparison keeps the first of equal maxima.
          if( norm2 > amax2 )
          {
            amax2 = norm2;
            index = k;
          }
        }
      }
      return index;
    }

    /// <summary>
    /// Same as amax, but the native routine returns the position of the smallest absolute value.
    /// </summary>
    public int amin(int n, FloatDataBlock x, int incx)
    {
      int start = AdjustVectorOffset( n, incx, x.Offset );
      unsafe
      {
        fixed( float* pXData = &x.Data[start] )
        {
          int retVal = isamin_( &n, pXData, &incx ) - 1;
          return retVal;
        }
      }
    }

    /// <summary>
    /// Returns the sum of absolute values of n strided elements, so [1, -2, 3] gives 6.
    /// </summary>
    public float asum(int n, FloatDataBlock x, int incx)
    {
      int start = AdjustVectorOffset( n, incx, x.Offset );
      unsafe
      {
        fixed( float* pXData = &x.Data[start] )
        {
          float sum = sasum_( &n, pXData, &incx );
          return sum;
        }
      }
    }

    /// <summary>
    /// Computes x ← x − y through saxpy_ with alpha −1, passing y as the source and x as the
    /// destination, so the result lands in x. Example: x=[5,7], y=[1,2] leaves x=[4,5]. The double
    /// Add below writes into its second block instead.
    /// </summary>
    public void Subtract(int n, FloatDataBlock x, int incx,
        FloatDataBlock y, int incy)
    {
      int startX = AdjustVectorOffset(n, incx, x.Offset);
      int startY = AdjustVectorOffset(n, incy, y.Offset);

      unsafe
      {
        fixed (float* pXData = &x.Data[startX],
          pYData = &y.Data[startY] )
        {
          float alpha = -1.0f;
          saxpy_( &n, &alpha, pYData, &incy, pXData, &incx );
        }
      }
    }

    /// <summary>
    /// In-place negation, done by scaling with −1 through Multiply.
    /// </summary>
    public void Negate(int n, FloatDataBlock x, int incx)
    {
      Multiply( n, -1.0f, x, incx);
    }

    /// <summary>
    /// Passes −1 as the factor to the Multiply overload that takes a second block.
    /// </summary>
    public void Negate(int n, FloatDataBlock x, int incx, FloatDataBlock y,
        int incy)
    {
      Multiply( n, -1.0f, x, incx, y, incy);
    }
    
    /// <summary>
    /// Adds 1 to n elements by raw pointer stepping, with stride counted in elements. Unlike the
    /// BLAS wrappers, the start is not adjusted, so a negative stride walks backward from Offset.
    /// The element at Offset is pinned even when n is 0.
    /// </summary>
    unsafe public void Increment( int n, FloatDataBlock x, int stride )
    {
      fixed( float* pXData = &x.Data[x.Offset] )
      {
        float* xPtr = (float*) pXData;
        for ( int i = 0; i < n; i++, xPtr += stride ) *xPtr += 1.0f;
      }
    }
    
    /// <summary>
    /// Mirror of Increment: subtracts 1 from each of the n strided elements, starting at Offset.
    /// </summary>
    unsafe public void Decrement( int n, FloatDataBlock x, int stride )
    {
      fixed( float* pXData = &x.Data[x.Offset] )
      {
        float* xPtr = (float*) pXData;
        for ( int i = 0; i < n; i++, xPtr += stride ) *xPtr -= 1.0f;
      }
    }

    /// <summary>
    /// Scales in place through sscal_ like Scale, but without the n ≤ 0 early return.
    /// </summary>
    public void Multiply(int n, float s, FloatDataBlock x, int incx)
    {
      int start = AdjustVectorOffset(n, incx, x.Offset);

      unsafe
      {
        fixed( float* pData = &x.Data[start])
        {
          sscal_( &n, &s, pData, &incx );
        }
      }
    }

    /// <summary>
    /// Plain strided sum in a float accumulator, starting at Offset; n of 0 returns 0.
    /// </summary>
    unsafe public float Sum( int n, FloatDataBlock x, int stride )
    {
      fixed( float* pdX = &x.Data[x.Offset] )
      {
        float sum = 0.0f;
        float* px = pdX;
        for ( int i = 0; i < n; i++, px += stride ) sum += *px;

        return sum;
      }
    }

    /// <summary>
    /// The first element seeds the maximum, so n must be at least 1 for a meaningful result. Ties
    /// keep the earliest index, so [3, 7, 7, 1] gives 1. Comparisons with NaN are false, so a later
    /// NaN is never chosen, and a leading NaN makes the result 0.
    /// </summary>
    unsafe public int MaxIndex( int n, FloatDataBlock x, int stride )
    {
      fixed( float* pdX = &x.Data[x.Offset] )
      {
        int maxIndex = 0;
        float* px = pdX;
        float max = *px;
        
        for ( int i = 1; i < n; i++ )
        {
          px += stride;
          if ( *px > max )
          {
            maxIndex = i;
            max = *px;
          }
        }

        return maxIndex;
      }
    }

    /// <summary>
    /// Same scan as MaxIndex, returning the value. A leading NaN is returned unchanged because no
    /// comparison against it succeeds.
    /// </summary>
    unsafe public float MaxValue( int n, FloatDataBlock x, int stride )
    {
      fixed( float* pdX = &x.Data[x.Offset] )
      {
        float* px = pdX;
        float max = *px;

        for ( int i = 1; i < n; i++ )
        {
          px += stride;
          if ( *px > max ) max = *px;
        }

        return max;
      }
    }

    /// <summary>
    /// Mirror of MaxIndex using a strict less-than, so [4, 1, 1] gives 1.
    /// </summary>
    unsafe public int MinIndex( int n, FloatDataBlock x, int stride )
    {
      fixed( float* pdX = &x.Data[x.Offset] )
      {
        int minIndex = 0;
        float* px = pdX;
        float min = *px;

        for ( int i = 1; i < n; i++ )
        {
          px += stride;
          if ( *px < min )
          {
            minIndex = i;
            min = *px;
          }
        }

        return minIndex;
      }
    }

    /// <summary>
    /// Mirror of MaxValue, returning the smallest value; a leading NaN is returned unchanged.
    /// </summary>
    unsafe public float MinValue( int n, FloatDataBlock x, int stride )
    {
      fixed( float* pdX = &x.Data[x.Offset] )
      {
        float* px = pdX;
        float min = *px;

        for ( int i = 1; i < n; i++)
        {
          px += stride;
          if ( *px < min ) min = *px;
        }

        return min;
      }
    }

    /// <summary>
    /// Skips NaN elements and returns -1 when n is 0 or every element is NaN. Example: [NaN, 2, 5,
    /// NaN] gives 2.
    /// </summary>
    unsafe public int NaNMaxIndex( int n, FloatDataBlock x, int stride )
    {
      fixed( float* pdX = &x.Data[x.Offset] )
      {
        int maxIndex = -1;
        float max = float.MinValue;
        float* px = pdX;

        for ( int i = 0; i < n; i++)
        {
          // Double.IsNaN on a float widens the value first, and NaN stays NaN under widening, so
          // the test matches Single.IsNaN.
          if ( !Double.IsNaN(*px) && (*px > max) )
          {
            maxIndex = i;
            max = *px;
          }
          px += stride;
        }
        return maxIndex;
      }
    }

    /// <summary>
    /// Seeds with the first element even if it is NaN. The IsNaN(max) branch then replaces a NaN
    /// seed with the first non-NaN value found, so [NaN, 4, 9] moves max to 4, then 9. The result
    /// is NaN only when every element is NaN. n must be at least 1 because the first element is
    /// always read.
    /// </summary>
    unsafe public float NaNMaxValue( int n, FloatDataBlock x, int stride )
    {
      fixed( float* pdX = &x.Data[x.Offset] )
      {
        float* px = pdX;
        float max = *px;
        
        for ( int i = 1; i < n; i++)
        {
          px += stride;
          if ( Double.IsNaN(*px) ) continue;
          if ( Double.IsNaN(max) ) max = *px;
          else if ( *px > max ) max = *px;
        }

        return max;
      }
    }

    /// <summary>
    /// Mirror of NaNMaxIndex for the minimum, seeded with float.MaxValue. The pointer is advanced
    /// on both paths so skipped NaNs keep positions aligned with i.
    /// </summary>
    unsafe public int NaNMinIndex( int n, FloatDataBlock x, int stride )
    {
      fixed( float* pdX = &x.Data[x.Offset] )
      {
        int minIndex = -1;
        float* px = pdX;
        float min = float.MaxValue;
        
        for ( int i = 0; i < n; i++)
        {
          if ( Double.IsNaN(*px) )
          {
            px += stride;
            continue;
          }
          if ( *px < min )
          {
            minIndex = i;
            min = *px;
          }
          px += stride;
        }

        return minIndex;
      }
    }

    /// <summary>
    /// Mirror of NaNMaxValue for the minimum: a NaN seed gives way to the first number seen, and
    /// NaNs are skipped afterwards.
    /// </summary>
    unsafe public float NaNMinValue( int n, FloatDataBlock x, int stride )
    {
      fixed( float* pdX = &x.Data[x.Offset] )
      {
        float* px = pdX;
        float min = *px;
        
        for ( int i = 1; i < n; i++)
        {
          px += stride;
          if ( Double.IsNaN(*px) ) continue;
          if ( Double.IsNaN(min) ) min = *px;
          else if ( *px < min ) min = *px;
        }

        return min;
      }
    }

    // BLAS doesn't have a scalar product
    unsafe public float Product( int n, FloatDataBlock x, int stride )
    {
      // The product starts at the first element, so n of 0 returns that element rather than 1, and
      // [2, 3, 4] gives 24. Float overflow gives infinity.
      fixed( float* pdX = &x.Data[x.Offset] )
      {
        float product = *pdX;
        float* px = pdX;

        for ( int i = 1; i < n; i++)
        {
          px += stride;
          product *= *px;
        }

        return product;
      }
    }

    /// <summary>
    /// Returns the sum of squared deviations from the mean in one pass, as Σx² − (Σx)²/n, with both
    /// sums in double. Example [1,2,3]: sum 6, sumsq 14, 14 − 36/3 = 2. n of 0 evaluates 0 − 0/0,
    /// which is NaN. Unlike the double overload, the result is not clamped at zero.
    /// </summary>
    unsafe public float SumOfSquares( int n, FloatDataBlock x, int stride )
    {
      fixed( float* pdX = &x.Data[x.Offset] )
      {
        double sumsq = 0.0;
        double sum = 0.0;
        float* px = pdX;

        for ( int i = 0; i < n; i++)
        {
          sum += *px;
          sumsq += ( (double) (*px) ) * (*px);
          px += stride;
        }

        float retVal = (float)(sumsq - (sum * sum) / n);

        return retVal;
      }
    }

    /// <summary>
    /// Population variance: the deviation sum is divided by n, not n−1, so [1,2,3] gives 2/3.
    /// </summary>
    public float Variance(int n, FloatDataBlock x, int stride)
    {
      return SumOfSquares( n, x, stride ) / n;
    }
    
    /// <summary>
    /// Counts the elements that are not NaN, so [1, NaN, 3] gives 2.
    /// </summary>
    unsafe public int NaNCount( int n, FloatDataBlock x, int stride )
    {
      fixed( float* pdX = &x.Data[x.Offset] )
      {
        int count = 0;
        float* px = pdX;
        for ( int i = 0; i < n; i++ )
        {
          if ( !Double.IsNaN(*px) ) count += 1;
          px += stride;
        }

        return count;
      }
    }

    /// <summary>
    /// Sums only the non-NaN elements; if every element is NaN, the result is 0.
    /// </summary>
    unsafe public float NaNSum( int n, FloatDataBlock x, int stride )
    {
      fixed( float* pdX = &x.Data[x.Offset] )
      {
        float sum = 0.0f;
        float* px = pdX;
        for ( int i = 0; i < n; i++ )
        {
          if ( !Double.IsNaN(*px) ) sum += *px;
          px += stride;
        }

        return sum;
      }
    }

    /// <summary>
    /// Mean of the non-NaN elements. When none exist, count is 0 and the float division 0/0 yields
    /// NaN rather than throwing.
    /// </summary>
    unsafe public float NaNMean( int n, FloatDataBlock x, int stride )
    {
      fixed( float* pdX = &x.Data[x.Offset] )
      {
        float sum = 0.0f;
        int count = 0;
        float* px = pdX;

        for ( int i = 0; i < n; i++)
        {
          if ( !Double.IsNaN(*px) )
          {
            sum += *px;
            count += 1;
          }
          px += stride;
        }

        float mean = sum / count;

        return mean;
      }
    }

    /// <summary>
    /// Same one-pass deviation formula as SumOfSquares, with n replaced by the count of non-NaN
    /// elements. Example [1, NaN, 3]: sum 4, sumsq 10, count 2, 10 − 16/2 = 2.
    /// </summary>
    unsafe public float NaNSumOfSquares( int n, FloatDataBlock x, int stride )
    {
      fixed( float* pdX = &x.Data[x.Offset] )
      {
        double sumsq = 0.0;
        double sum = 0.0;
        int count = 0;
        float* px = pdX;

        for ( int i = 0; i < n; i++)
        {
          if ( !Single.IsNaN(*px) )
          {
            sum += *px;
            sumsq += ( (double) (*px) ) * (*px);
            count += 1;
          }
          px += stride;
        }

        float retVal = (float)(sumsq - (sum * sum) / count);

        return retVal;
      }
    }

    /// <summary>
    /// Two passes: NaNMean first, then squared deviations from that mean over the non-NaN elements,
    /// divided by their count. Example [1, NaN, 3]: mean 2, deviations 1 and 1, result 2/2 = 1. If
    /// every element is NaN, the result is NaN.
    /// </summary>
    unsafe public float NaNVariance( int n, FloatDataBlock x,
        int stride )
    {
      float mean = NaNMean( n, x, stride );

      fixed( float* pdX = &x.Data[x.Offset] )
      {
        float sum = 0.0f;
        
        float temp = 0.0f;
        int count = 0;
        float* px = pdX;

        for ( int i = 0; i < n; i++ )
        {
          if ( Double.IsNaN(*px) )
          {
            px += stride;
            continue;
          }
          temp = (*px - mean );
          sum += temp * temp;
          count += 1;
          px += stride;
        }

        float retVal = sum / count;

        return retVal;
      }
    }

    /// <summary>
    /// Double version of copy: the same early return for n below 1 and the same negative-stride
    /// adjustment before dcopy_.
    /// </summary>
    public void copy(
        int n,
      DoubleDataBlock x, int incx,
      DoubleDataBlock y, int incy
    )
    {
      if ( n < 1 )
        return;

      int startX = AdjustVectorOffset( n, incx, x.Offset );
      int startY = AdjustVectorOffset( n, incy, y.Offset );

      unsafe
      {
        fixed( double* pXData = &x.Data[startX],
          pYData = &y.Data[startY] )
        {
          dcopy_( &n, pXData, &incx, pYData, &incy );
        }
      }
    }
    
    /// <summary>
    /// In-place x ← a·x through dscal_; for n below 1 it returns before anything is pinned.
    /// </summary>
    public void Scale(
        int n,
      double a,
      DoubleDataBlock x, int incx
    )
    {
      if( n < 1 )
        return;

      int start = AdjustVectorOffset(n, incx, x.Offset);

      unsafe
      {
        fixed( double* pData = &x.Data[start])
        {
          dscal_( &n, &a, pData, &incx );
        }
      }
    }

    /// <summary>
    /// Unconjugated dot product through ddot_. As in the float overload, there is no n guard, so
    /// the start element must exist.
    /// </summary>
    public double dot(
        int n,
      DoubleDataBlock x, int incx,
      DoubleDataBlock y, int incy
    )
    {
      int startX = AdjustVectorOffset(n, incx, x.Offset);
      int startY = AdjustVectorOffset(n, incy, y.Offset);

      unsafe
      {
        fixed( double* pXData = &x.Data[startX],
          pYData = &y.Data[startY] )
        {
          double dotProduct = ddot_( &n, pXData, &incx, pYData, &incy );
          return dotProduct;
        }
      }
    }

    /// <summary>
    /// Zero-based position of the largest |x[i]|, or -1 when n is below 1.
    /// </summary>
    public int amax(
        int n,
      DoubleDataBlock x, int incx
    )
    {
      int start = AdjustVectorOffset( n, incx, x.Offset );
      unsafe
      {
        fixed( double* pXData = &x.Data[start] )
        {
          int retVal = idamax_( &n, pXData, &incx ) - 1;
          return retVal;
        }
      }
    }

    /// <summary>
    /// Treats the array as a unit-stride vector from index 0; n may be smaller than x.Length but
    /// must not exceed it. An empty array throws IndexOutOfRangeException at &amp;x[0] before the
    /// native call.
    /// </summary>
    public int amax(
        int n,
      double[] x
      )
    {
      int incx = 1;
      unsafe
      {
        fixed( double* pX = &x[0] )
        {
          int retVal = idamax_( &n, pX, &incx ) - 1;
          return retVal;
        }
      }
    }

    /// <summary>
    /// Zero-based position of the smallest |x[i]| over a strided block.
    /// </summary>
    public int amin(
        int n,
      DoubleDataBlock x, int incx
    )
    {
      int start = AdjustVectorOffset( n, incx, x.Offset );
      unsafe
      {
        fixed( double* pXData = &x.Data[start] )
        {
          int retVal = idamin_( &n, pXData, &incx ) - 1;
          return retVal;
        }
      }
    }

    /// <summary>
    /// Array form of amin with unit stride; the same empty-array and length rules as amax(n,
    /// double[]) apply.
    /// </summary>
    public int amin(
        int n,
      double[] x
      )
    {
      unsafe
      {
        fixed( double* pX = &x[0] )
        {
          int incx = 1;
          int retVal = idamin_( &n, pX, &incx ) - 1;
          return retVal;
        }
      }
    }

    /// <summary>
    /// Sum of |x[i]| over n strided elements through dasum_.
    /// </summary>
    public double asum(
        int n,
      DoubleDataBlock x, int incx
    )
    {
      int start = AdjustVectorOffset( n, incx, x.Offset );
      unsafe
      {
        fixed( double* pXData = &x.Data[start] )
        {
          double sum = dasum_( &n, pXData, &incx );
          return sum;
        }
      }
    }

    /// <summary>
    /// Array form of asum from index 0 with unit stride.
    /// </summary>
    public double asum(
        int n,
      double[] x
      )
    {
      unsafe
      {
        fixed( double* pX = &x[0] )
        {
          int incx = 1;
          double sum = dasum_( &n, pX, &incx );
          return sum;
        }
      }
    }

    /// <summary>
    /// Computes y ← y + x through daxpy_ with alpha 1, so the second block receives the result:
    /// x=[1,2], y=[10,20] leaves y=[11,22].
    /// </summary>
    public void Add(
        int n,
      DoubleDataBlock x, int incx,
      DoubleDataBlock y, int incy
    )
    {
      int startX = AdjustVectorOffset(n, incx, x.Offset);
      int startY = AdjustVectorOffset(n, incy, y.Offset);

      unsafe
      {
        fixed( double* pXData = &x.Data[startX],
          pYData = &y.Data[startY] )
        {
          double alpha = 1.0;
          daxpy_( &n, &alpha, pXData, &incx, pYData, &incy );
        }
      }
    }

    /// <summary>
    /// In-place negation through Multiply with −1.
    /// </summary>
    public void Negate(
        int n,
      DoubleDataBlock x, int incx
      )
    {
      Multiply( n, -1.0, x, incx);
    }

    /// <summary>
    /// Passes −1 as the factor to the Multiply overload that takes a destination block.
    /// </summary>
    public void Negate(
      int n,
      DoubleDataBlock x, int incx,
      DoubleDataBlock y, int incy
      )
    {
      Multiply( n, -1.0, x, incx, y, incy);
    }
    
    /// <summary>
    /// Double version of Increment, with the same raw pointer stepping and no start adjustment.
    /// </summary>
    unsafe public void Increment( int n, DoubleDataBlock x, int stride )
    {
      fixed( double* pXData = &x.Data[x.Offset] )
      {
        double* xPtr = (double*) pXData;
        for ( int i = 0; i < n; i++, xPtr += stride ) *xPtr += 1.0;
      }
    }
    
    /// <summary>
    /// Double version of Decrement.
    /// </summary>
    unsafe public void Decrement( int n, DoubleDataBlock x, int stride )
    {
      fixed( double* pXData = &x.Data[x.Offset] )
      {
        double* xPtr = (double*) pXData;
        for ( int i = 0; i < n; i++, xPtr += stride ) *xPtr -= 1.0;
      }
    }
    
    /// <summary>
    /// In-place scaling through dscal_, with no guard for n below 1.
    /// </summary>
    public void Multiply(
        int n,
      double s,
      DoubleDataBlock x,
      int incx
      )
    {
      int start = AdjustVectorOffset( n, incx, x.Offset );
      unsafe
      {
        fixed( double* pData = &x.Data[start])
        {
          dscal_( &n, &s, pData, &incx );
        }
      }
    }

    /// <summary>
    /// Strided sum with a double accumulator; n of 0 gives 0.
    /// </summary>
    unsafe public double Sum( int n, DoubleDataBlock x, int stride )
    {
      fixed( double* pdX = &x.Data[x.Offset] )
      {
        double* px = pdX;
        double sum = 0.0;

        for ( int i = 0; i < n; i++)
        {
          sum += *px;
          px += stride;
        }

        return sum;
      }
    }

    /// <summary>
    /// Same seeding, tie and NaN rules as the float MaxIndex.
    /// </summary>
    unsafe public int MaxIndex( int n, DoubleDataBlock x, int stride )
    {
      fixed( double* pdX = &x.Data[x.Offset] )
      {
        int maxIndex = 0;
        double* px = pdX;
        double max = *px;
        
        for ( int i = 1; i < n; i++ )
        {
          px += stride;
          if ( *px > max )
          {
            maxIndex = i;
            max = *px;
          }
        }

        return maxIndex;
      }
    }

    /// <summary>
    /// Same rules as the float MaxValue.
    /// </summary>
    unsafe public double MaxValue( int n, DoubleDataBlock x, int stride )
    {
      fixed( double* pdX = &x.Data[x.Offset] )
      {
        double* px = pdX;
        double max = *px;

        for ( int i = 1; i < n; i++ )
        {
          px += stride;
          if ( *px > max ) max = *px;
        }

        return max;
      }
    }

    /// <summary>
    /// Same rules as the float MinIndex.
    /// </summary>
    unsafe public int MinIndex( int n, DoubleDataBlock x, int stride )
    {
      fixed( double* pdX = &x.Data[x.Offset] )
      {
        int minIndex = 0;
        double* px = pdX;
        double min = *px;

        for ( int i = 1; i < n; i++ )
        {
          px += stride;
          if ( *px < min )
          {
            minIndex = i;
            min = *px;
          }
        }

        return minIndex;
      }
    }

    /// <summary>
    /// Same rules as the float MinValue.
    /// </summary>
    unsafe public double MinValue( int n, DoubleDataBlock x, int stride )
    {
      fixed( double* pdX = &x.Data[x.Offset] )
      {
        double* px = pdX;
        double min = *px;

        for ( int i = 1; i < n; i++)
        {
          px += stride;
          if ( *px < min ) min = *px;
        }

        return min;
      }
    }

    /// <summary>
    /// Skips NaNs; returns -1 for n of 0 or an all-NaN vector.
    /// </summary>
    unsafe public int NaNMaxIndex( int n, DoubleDataBlock x, int stride )
    {
      fixed( double* pdX = &x.Data[x.Offset] )
      {
        int maxIndex = -1;
        double max = double.MinValue;
        double* px = pdX;

        for ( int i = 0; i < n; i++)
        {
          if ( !Double.IsNaN(*px) && (*px > max) )
          {
            maxIndex = i;
            max = *px;
          }
          px += stride;
        }

        return maxIndex;
      }
    }

    /// <summary>
    /// A NaN seed is replaced by the first non-NaN value; the result is NaN only if every element
    /// is NaN.
    /// </summary>
    unsafe public double NaNMaxValue( int n, DoubleDataBlock x, int stride )
    {
      fixed( double* pdX = &x.Data[x.Offset] )
      {
        double* px = pdX;
        double max = *px;
        
        for ( int i = 1; i < n; i++)
        {
          px += stride;
          if ( Double.IsNaN(*px) ) continue;
          if ( Double.IsNaN(max) ) max = *px;
          else if ( *px > max ) max = *px;
        }

        return max;
      }
    }

    /// <summary>
    /// Same result as the float NaNMinIndex; NaNs are skipped by nesting the comparison instead of
    /// using continue.
    /// </summary>
    unsafe public int NaNMinIndex( int n, DoubleDataBlock x, int stride )
    {
      fixed( double* pdX = &x.Data[x.Offset] )
      {
        int minIndex = -1;
        double* px = pdX;
        double min = double.MaxValue;
        
        for ( int i = 0; i < n; i++)
        {
          if ( !Double.IsNaN(*px) )
          {
            if ( *px < min )
            {
              minIndex = i;
              min = *px;
            }
          }
          px += stride;
        }

        return minIndex;
      }
    }

    /// <summary>
    /// Mirror of NaNMaxValue for the minimum.
    /// </summary>
    unsafe public double NaNMinValue( int n, DoubleDataBlock x, int stride )
    {
      fixed( double* pdX = &x.Data[x.Offset] )
      {
        double* px = pdX;
        double min = *px;
        
        for ( int i = 1; i < n; i++)
        {
          px += stride;
          if ( Double.IsNaN(*px) ) continue;
          if ( Double.IsNaN(min) ) min = *px;
          else if ( *px < min ) min = *px;
        }

        return min;
      }
    }

    // BLAS doesn't have a scalar product
    unsafe public double Product( int n, DoubleDataBlock x, int stride )
    {
      // Seeded with the first element, so n of 0 returns that element; [2, 3, 4] gives 24.
      fixed( double* pdX = &x.Data[x.Offset] )
      {
        double product = *pdX;
        double* px = pdX;

        for ( int i = 1; i < n; i++)
        {
          px += stride;
          product *= *px;
        }

        return product;
      }
    }

    /// <summary>
    /// Pins the block and delegates to SumOfSquaresCore, which clamps the result at zero.
    /// </summary>
    unsafe public double SumOfSquares( int n, DoubleDataBlock x, int stride )
    {
      fixed( double* pdX = &x.Data[x.Offset] )
      {
        double retVal = SumOfSquaresCore( n, pdX, stride );
        return retVal;
      }
    }

    /// <summary>
    /// Population variance: SumOfSquares divided by n, so [1,2,3] gives 2/3.
    /// </summary>
    public double Variance(int n, DoubleDataBlock x, int stride)
    {
      return SumOfSquares( n, x, stride ) / n;
    }
    
    /// <summary>
    /// Counts non-NaN elements, as the float overload does.
    /// </summary>
    unsafe public int NaNCount( int n, DoubleDataBlock x, int stride )
    {
      fixed( double* pdX = &x.Data[x.Offset] )
      {
        int count = 0;
        double* px = pdX;

        for ( int i = 0; i < n; i++)
        {
          if ( !Double.IsNaN(*px) ) count += 1;
          px += stride;
        }

        return count;
      }
    }

    /// <summary>
    /// Sum of non-NaN elements, 0 when all are NaN.
    /// </summary>
    unsafe public double NaNSum( int n, DoubleDataBlock x, int stride )
    {
      fixed( double* pdX = &x.Data[x.Offset] )
      {
        double sum = 0.0;
        double* px = pdX;
        for ( int i = 0; i < n; i++)
        {
          if ( !Double.IsNaN(*px) ) sum += *px;
          px += stride;
        }

        return sum;
      }
    }

    /// <summary>
    /// Mean over non-NaN elements; with none, 0.0/0 gives NaN.
    /// </summary>
    unsafe public double NaNMean( int n, DoubleDataBlock x, int stride )
    {
      fixed( double* pdX = &x.Data[x.Offset] )
      {
        double sum = 0.0;
        int count = 0;
        double* px = pdX;
        for ( int i = 0; i < n; i++)
        {
          if ( !Double.IsNaN(*px) )
          {
            sum += *px;
            count += 1;
          }
          px += stride;
        }
        
        double mean = sum / count;

        return mean;
      }
    }

    /// <summary>
    /// One-pass deviation sum over non-NaN elements. Unlike SumOfSquaresCore, the result is not
    /// clamped at zero.
    /// </summary>
    unsafe public double NaNSumOfSquares( int n, DoubleDataBlock x, int stride )
    {
      fixed( double* pdX = &x.Data[x.Offset] )
      {
        double sumsq = 0.0;
        double sum = 0.0;
        int count = 0;
        double* px = pdX;

        for ( int i = 0; i < n; i++)
        {
          if ( !Double.IsNaN(*px) )
          {
            sum += *px;
            sumsq += ( (double) (*px) ) * (*px);
            count += 1;
          }
          px += stride;
        }

        double retVal = sumsq - (sum * sum) / count;

        return retVal;
      }
    }

    /// <summary>
    /// Two-pass variance over non-NaN elements around NaNMean, divided by their count; [1, NaN, 3]
    /// gives 1.
    /// </summary>
    unsafe public double NaNVariance( int n, DoubleDataBlock x,
        int stride )
    {
      double mean = NaNMean( n, x, stride );

      fixed( double* pdX = &x.Data[x.Offset] )
      {
        double sum = 0.0;
        
        double temp = 0.0;
        int count = 0;
        double* px = pdX;

        for ( int i = 0; i < n; i++ )
        {
          if ( Double.IsNaN(*px) )
          {
            px += stride;
            continue;
          }
          temp = (*px - mean );
          sum += temp * temp;
          count += 1;
          px += stride;
        }

        double retVal = sum / count;

        return retVal;
      }
    }

    /// <summary>
    /// Scales each complex element in place by the real factor a through csscal_, which multiplies
    /// both components: (1,2) with a=3 becomes (3,6).
    /// </summary>
    public void scal(
        int n,
      float a,
      FloatComplexDataBlock x,
      int incx
    )
    {
      int start = AdjustVectorOffset(n, incx, x.Offset);

      unsafe
      {
        fixed( FloatComplex* pData = &x.Data[start])
        {
          csscal_( &n, &a, pData, &incx );
        }
      }
    }

    /// <summary>
    /// Unconjugated complex dot product, Σ x[i]·y[i]: x=[i], y=[i] gives −1. The native routine
    /// writes into dotProduct through its address.
    /// </summary>
    public FloatComplex dot(
      int n,
      FloatComplexDataBlock x, int incx,
      FloatComplexDataBlock y, int incy
    )
    {
      int startX = AdjustVectorOffset(n, incx, x.Offset);
      int startY = AdjustVectorOffset(n, incy, y.Offset);

      FloatComplex dotProduct = new FloatComplex();

      unsafe
      {
        fixed (FloatComplex* pXData = &x.Data[startX],
          pYData = &y.Data[startY] )
        {
          cdotu_(&dotProduct, &n, pXData, &incx, pYData, &incy);
          return dotProduct;
        }
      }
    }

    /// <summary>
    /// Conjugated dot product, Σ conj(x[i])·y[i]: x=[i], y=[i] gives 1, where dot gives −1.
    /// </summary>
    public FloatComplex conjdot(
      int n,
      FloatComplexDataBlock x, int incx,
      FloatComplexDataBlock y, int incy
    )
    {
      int startX = AdjustVectorOffset(n, incx, x.Offset);
      int startY = AdjustVectorOffset(n, incy, y.Offset);

      unsafe
      {
        fixed( FloatComplex* pXData = &x.Data[startX],
          pYData = &y.Data[startY] )
        {
          FloatComplex dotProduct = new FloatComplex();
          cdotc_( &dotProduct, &n, pXData, &incx, pYData, &incy );
          return dotProduct;
        }
      }
    }


    /// <summary>
    /// Zero-based position of the element with the largest |re|+|im|, as icamax_ measures it.
    /// amaxL2 ranks by squared modulus instead.
    /// </summary>
    public int amax(
        int n,
      FloatComplexDataBlock x, int incx
    )
    {
      int start = AdjustVectorOffset( n, incx, x.Offset );
      unsafe
      {
        fixed( FloatComplex* pXData = &x.Data[start] )
        {
          int retVal = icamax_( &n, pXData, &incx ) - 1;
           return retVal;
        }
      }
    }

    /// <summary>
    /// Zero-based position of the smallest |re|+|im| according to icamin_.
    /// </summary>
    public int amin(
        int n,
      FloatComplexDataBlock x, int incx
    )
    {
      int start = AdjustVectorOffset( n, incx, x.Offset );
      unsafe
      {
        fixed( FloatComplex* pXData = &x.Data[start] )
        {
          int retVal = icamin_( &n, pXData, &incx ) - 1;
          return retVal;
        }
      }
    }

    /// <summary>
    /// Mirror of amaxL2 for the minimum squared modulus. The running minimum starts at
    /// Single.MaxValue widened to double, so only an element with a smaller squared modulus is
    /// chosen, and the result is -1 when length is 0. Ties keep the first index.
    /// </summary>
    unsafe public int aminL2( int length, FloatComplexDataBlock b, int stride )
    {
      double amin2 = Single.MaxValue;
      int index = -1;

      fixed( FloatComplex* bPtr = &(b.Data[b.Offset]) )
      {
        float* pc = (float*)bPtr;

        for( int k = 0; k < length; k++ )
        {
          int pcIndex = 2 * k * stride;

          double norm2 =
            pc[pcIndex] * pc[pcIndex] +
            pc[pcIndex + 1] * pc[pcIndex + 1];
          if( norm2 < amin2 )
          {
            amin2 = norm2;
            index = k;
          }
        }
      }
      return index;
    }

    /// <summary>
    /// Sums |re|+|im| over the elements, so [(3,-4), (1,1)] gives 9.
    /// </summary>
    public float asum(
      int n,
      FloatComplexDataBlock x, int incx
    )
    {
      int start = AdjustVectorOffset( n, incx, x.Offset );
      float retVal = 0.0f;
      unsafe
      {
        fixed( FloatComplex* pXData = &x.Data[start] )
        {
          retVal = scasum_( &n, pXData, &incx );
        }
      }
      return retVal;
    }

    /// <summary>
    /// Negates in place by multiplying with the complex scalar (−1, 0).
    /// </summary>
    public void Negate(
        int n,
      FloatComplexDataBlock x,
      int incx
      )
    {
      FloatComplex s = new FloatComplex(-1.0, 0.0);
      Multiply(n, s, x, incx);
    }

    /// <summary>
    /// Passes (−1, 0) to the Multiply overload that takes a destination block.
    /// </summary>
    public void Negate(
        int n,
      FloatComplexDataBlock x, int incx,
      FloatComplexDataBlock y, int incy
      )
    {
      FloatComplex s = new FloatComplex(-1.0, 0.0);
      Multiply(n, s, x, incx, y, incy);
    }
    
    /// <summary>
    /// Multiplies each element in place by a, working on the interleaved real and imaginary floats.
    /// Each product is formed in double and narrowed on store. xStride counts complex elements,
    /// hence the doubled step. Example: a=(0,1), x=(2,3) gives (0·2 − 1·3, 0·3 + 1·2) = (−3, 2).
    /// </summary>
    unsafe public void Multiply( int n, FloatComplex a,
      FloatComplexDataBlock x, int xStride )
    {
      fixed( float* pData = &x.Data[x.Offset].Real )
      {
        double re;
        double im;

        float* px = pData;
        for ( int i = 0; i < n; i++ )
        {
          // Both components are read before either is written, because the new imaginary part
          // needs the old real part.
          re = *px;
          px += 1;
          im = *px;
          px -= 1;
          *px = (float) (a.Real * re - a.Imag * im);
          px += 1;
          *px = (float) (a.Real * im + a.Imag * re);
          px -= 1;
          px += (xStride * 2);
        }
      }
    }

    /// <summary>
    /// Divides each element in place by a, as x·conj(a)/|a|². Example: x=(2,3), a=(0,1) gives
    /// ((0+3)/1, (0−2)/1) = (3, −2). If a is zero, normSq is 0 and the floating-point division
    /// yields NaN or infinity.
    /// </summary>
    unsafe public void Divide( int n, FloatComplex a,
      FloatComplexDataBlock x, int xStride )
    {
      fixed( float* pData = &x.Data[x.Offset].Real )
      {
        double re;
        double im;
        double normSq;
        float* px = pData;
        for ( int i = 0; i < n; i++ )
        {
          re = *px;
          px += 1;
          im = *px;
          px -= 1;

          // normSq depends only on a, so every iteration computes the same value.
          normSq = a.Real * a.Real + a.Imag * a.Imag;

          *px = (float) ((re * a.Real + im * a.Imag) / normSq);
          px += 1;
          *px = (float) ((im * a.Real - re * a.Imag) / normSq);
          px -= 1;
          px += (xStride * 2);
        }
      }
    }

    /// <summary>
    /// Replaces each element x with s/x, computed as s·conj(x)/|x|². Example: s=2, x=(1,1): normSq
    /// 2, result (1, −1). A zero element gives 0/0, so that position becomes NaN.
    /// </summary>
    unsafe public void Divide( int n, float s,
      FloatComplexDataBlock x, int xStride )
    {
      fixed( float* pData = &x.Data[x.Offset].Real )
      {
        double re;
        double im;
        double normSq;
        float* px = pData;

        for ( int i = 0; i < n; i++ )
        {
          re = *px;
          px += 1;
          im = *px;
          px -= 1;

          normSq = re * re + im * im;
          *px = (float) (s * re / normSq);
          px += 1;
          *px = (float) (-s * im / normSq);
          px -= 1;
          px += (xStride * 2);
        }
      }
    }

    /// <summary>
    /// Accumulates in double complex and narrows once at the end. The sum is seeded with the first
    /// element, so n must be at least 1.
    /// </summary>
    unsafe public FloatComplex Sum( int n,
      FloatComplexDataBlock x, int stride )
    {
      fixed( FloatComplex* pdX = &x.Data[x.Offset] )
      {
        FloatComplex* px = pdX;
        DoubleComplex sum = *px;

        int one = 1;
        
        for ( int i = one; i < n; i++)
        {
          px += stride;
          sum += *px;
        }

        return new FloatComplex( sum.Real, sum.Imag );
      }
    }

    // BLAS doesn't have a scalar product
    unsafe public FloatComplex Product( int n,
      FloatComplexDataBlock x, int stride )
    {
      // Product seeded with the first element and accumulated in double complex; n of 0 returns
      // the first element.
      fixed( FloatComplex* pdX = &x.Data[x.Offset] )
      {
        DoubleComplex product = *pdX;
        FloatComplex* px = pdX;
        int one = 1;

        for ( int i = one; i < n; i++)
        {
          px += stride;
          product *= *px;
        }

        return new FloatComplex( product.Real, product.Imag );
      }
    }

    /// <summary>
    /// Squares each element as a complex product, not as |z|², so the result can be complex or
    /// negative. Example [i, −i]: sum 0, sumsq −1 + −1 = −2, result −2. n of 0 divides zero by
    /// zero.
    /// </summary>
    unsafe public FloatComplex SumOfSquares( int n,
      FloatComplexDataBlock x,
      int stride )
    {
      fixed( FloatComplex* pdX = &x.Data[x.Offset] )
      {
        DoubleComplex sumsq = 0.0;
        DoubleComplex sum = 0.0;
        FloatComplex* px = pdX;

        for ( int i = 0; i < n; i++)
        {
          sum += *px;
          sumsq += *px * *px;
          px += stride;
        }

        DoubleComplex retVal = sumsq - (sum * sum) / n;

        return new FloatComplex( retVal.Real, retVal.Imag );
      }
    }

    /// <summary>
    /// The deviation sum is divided by n in double complex, and only the final value is narrowed to
    /// float.
    /// </summary>
    public FloatComplex Variance(int n, FloatComplexDataBlock x, int stride)
    {
      DoubleComplex sumOfSquares = SumOfSquares(n, x, stride);
      DoubleComplex retVal = sumOfSquares / n;

      return new FloatComplex( (float) retVal.Real, (float) retVal.Imag );
    }

    /// <summary>
    /// Double-complex copy, with the same n guard and negative-stride start adjustment as the real
    /// versions.
    /// </summary>
    public void copy(
        int n,
      DoubleComplexDataBlock x, int incx,
      DoubleComplexDataBlock y, int incy
    )
    {
      if (n < 1)
      {
        return;
      }

      int startX = AdjustVectorOffset(n, incx, x.Offset);
      int startY = AdjustVectorOffset(n, incy, y.Offset);

      unsafe
      {
        fixed( DoubleComplex* pXData = &x.Data[startX],
          pYData = &y.Data[startY] )
        {
          zcopy_( &n, pXData, &incx, pYData, &incy );
        }
      }
    }

    /// <summary>
    /// Scales each double-complex element in place by the real factor a through zdscal_.
    /// </summary>
    public void scal(
        int n,
      double a,
      DoubleComplexDataBlock x,
      int incx
    )
    {
      int start = AdjustVectorOffset(n, incx, x.Offset);

      unsafe
      {
        fixed( DoubleComplex* pData = &x.Data[start])
        {
          zdscal_( &n, &a, pData, &incx );
        }
      }
    }

    /// <summary>
    /// Unconjugated double-complex dot product, with the result received through the first pointer
    /// argument.
    /// </summary>
    public DoubleComplex dot(
        int n,
      DoubleComplexDataBlock x, int incx,
      DoubleComplexDataBlock y, int incy
    )
    {
      int startX = AdjustVectorOffset(n, incx, x.Offset);
      int startY = AdjustVectorOffset(n, incy, y.Offset);

      unsafe
      {
        fixed( DoubleComplex* pXData = &x.Data[startX],
          pYData = &y.Data[startY] )
        {
          DoubleComplex dotProduct = new FloatComplex(0.0, 0.0);
          zdotu_( &dotProduct, &n, pXData, &incx, pYData, &incy );
          return dotProduct;
        }
      }
    }

    /// <summary>
    /// Conjugated double-complex dot product, Σ conj(x[i])·y[i].
    /// </summary>
    public DoubleComplex conjdot(
        int n,
      DoubleComplexDataBlock x, int incx,
      DoubleComplexDataBlock y, int incy
    )
    {
      int startX = AdjustVectorOffset(n, incx, x.Offset);
      int startY = AdjustVectorOffset(n, incy, y.Offset);

      unsafe
      {
        fixed( DoubleComplex* pXData = &x.Data[startX],
          pYData = &y.Data[startY] )
        {
          DoubleComplex dotProduct = new DoubleComplex(0.0, 0.0);
          zdotc_( &dotProduct, &n, pXData, &incx, pYData, &incy );
          return dotProduct;
        }
      }
    }

    /// <summary>
    /// Zero-based position of the largest |re|+|im| according to izamax_.
    /// </summary>
    public int amax(
        int n,
      DoubleComplexDataBlock x, int incx
    )
    {
      int start = AdjustVectorOffset( n, incx, x.Offset );
      unsafe
      {
        fixed( DoubleComplex* pXData = &x.Data[start] )
        {
          int retVal = izamax_( &n, pXData, &incx ) - 1;
          return retVal;
        }
      }
    }

    /// <summary>
    /// Same scan as the float overload, but pc is a double pointer; the stride still counts
    /// complex elements.
    /// </summary>
    unsafe public int amaxL2( int length, DoubleComplexDataBlock b, int stride )
    {
      double amax2 = 0.0;
      int index = -1;

      fixed( DoubleComplex* bPtr = &(b.Data[b.Offset]) )
      {
        double* pc = (double*)bPtr;

        for( int k = 0; k < length; k++ )
        {
          int pcIndex = 2 * k * stride;

          // Here pc points at doubles, so the squares are formed in double precision, unlike the
          // float overload.
          double norm2 =
            pc[pcIndex] * pc[pcIndex] + pc[pcIndex + 1] * pc[pcIndex + 1];
          if( norm2 > amax2 )
          {
            amax2 = norm2;
            index = k;
          }
        }
      }
      return index;
    }

    /// <summary>
    /// Array form of amax for double-complex data, from index 0 with unit stride; an empty array
    /// throws at &amp;x[0].
    /// </summary>
    public int amax(
      int n,
      DoubleComplex[] x
      )
    {
      unsafe
      {
        fixed( DoubleComplex* pX = &x[0] )
        {
          int incx = 1;
          int retVal = izamax_( &n, pX, &incx ) - 1;
          return retVal;
        }
      }
    }

    /// <summary>
    /// Zero-based position of the smallest |re|+|im| according to izamin_.
    /// </summary>
    public int amin(
        int n,
      DoubleComplexDataBlock x, int incx
    )
    {
      int start = AdjustVectorOffset( n, incx, x.Offset );

      unsafe
      {
        fixed( DoubleComplex* pXData = &x.Data[start] )
        {
          int retVal = izamin_( &n, pXData, &incx ) - 1;
          return retVal;
        }
      }
    }

    /// <summary>
    /// Same scan as the float aminL2 but in double, seeded with Double.MaxValue; length 0 gives -1.
    /// </summary>
    unsafe public int aminL2( int length, DoubleComplexDataBlock b, int stride )
    {
      double amin2 = Double.MaxValue;
      int index = -1;

      fixed( DoubleComplex* bPtr = &(b.Data[b.Offset]) )
      {
        double* pc = (double*)bPtr;

        for( int k = 0; k < length; k++ )
        {
          int pcIndex = 2 * k * stride;

          double norm2 =
            pc[pcIndex] * pc[pcIndex] + pc[pcIndex + 1] * pc[pcIndex + 1];
          if( norm2 < amin2 )
          {
            amin2 = norm2;
            index = k;
          }
        }
      }
      return index;
    }

    /// <summary>
    /// Array form of amin for double-complex data, from index 0 with unit stride.
    /// </summary>
    public int amin(
      int n,
      DoubleComplex[] x
      )
    {
      unsafe
      {
        fixed( DoubleComplex* pX = &x[0] )
        {
          int incx = 1;
          int retVal = izamin_( &n, pX, &incx ) - 1;
          return retVal;
        }
      }
    }

    /// <summary>
    /// Sum of |re|+|im| over n strided double-complex elements.
    /// </summary>
    public double asum(
        int n,
      DoubleComplexDataBlock x, int incx
    )
    {
      int start = AdjustVectorOffset( n, incx, x.Offset );
      unsafe
      {
        fixed( DoubleComplex* pXData = &x.Data[start] )
        {
          double sum = dzasum_( &n, pXData, &incx );
          return sum;
        }
      }
    }

    /// <summary>
    /// Array form of asum for double-complex data.
    /// </summary>
    public double asum(
      int n,
      DoubleComplex[] x
      )
    {
      unsafe
      {
        fixed( DoubleComplex* pX = &x[0] )
        {
          int incx = 1;
          double sum = dzasum_( &n, pX, &incx );
          return sum;
        }
      }
    }

    /// <summary>
    /// Negates in place by multiplying with (−1, 0).
    /// </summary>
    public void Negate(
        int n,
      DoubleComplexDataBlock x,
      int incx
      )
    {
      DoubleComplex s = new DoubleComplex(-1.0, 0.0);
      Multiply(n, s, x, incx);
    }

    /// <summary>
    /// Passes (−1, 0) to the Multiply overload that takes a destination block.
    /// </summary>
    public void Negate(
        int n,
      DoubleComplexDataBlock x, int incx,
      DoubleComplexDataBlock y, int incy
      )
    {
      DoubleComplex s = new DoubleComplex(-1.0, 0.0);
      Multiply(n, s, x, incx, y, incy);
    }

    /// <summary>
    /// Same in-place complex multiply as the float overload, entirely in double with no narrowing;
    /// incx counts complex elements, so the pointer advances 2·incx doubles.
    /// </summary>
    unsafe public void Multiply(
        int n,
      DoubleComplex a,
      DoubleComplexDataBlock x, int incx
      )
    {
      fixed( double* pData = &x.Data[x.Offset].Real )
      {
        double re;
        double im;

        double* px = pData;
        for ( int i = 0; i < n; i++ )
        {
          re = *px;
          px += 1;
          im = *px;
          px -= 1;
          *px = a.Real * re - a.Imag * im;
          px += 1;
          *px = a.Real * im + a.Imag * re;
          px -= 1;
          px += (incx * 2);
        }
      }
    }

    /// <summary>
    /// Double-precision x/a for every element, the same formula as the float overload without
    /// narrowing.
    /// </summary>
    unsafe public void Divide( int n, DoubleComplex a,
      DoubleComplexDataBlock x, int xStride )
    {
      fixed( double* pData = &x.Data[x.Offset].Real )
      {
        double re;
        double im;
        double normSq;
        double* px = pData;

        for ( int i = 0; i < n; i++ )
        {
          re = *px;
          px += 1;
          im = *px;
          px -= 1;
          
          normSq = a.Real * a.Real + a.Imag * a.Imag;

          *px = (re * a.Real + im * a.Imag) / normSq;
          px += 1;
          *px = (im * a.Real - re * a.Imag) / normSq;
          px -= 1;
          px += (xStride * 2);
        }
      }
    }

    /// <summary>
    /// Replaces each element with s/x in double precision; zero elements become NaN.
    /// </summary>
    unsafe public void Divide( int n, double s,
      DoubleComplexDataBlock x, int xStride )
    {
      fixed( double* pData = &x.Data[x.Offset].Real )
      {
        double re;
        double im;
        double normSq;
        double* px = pData;

        for ( int i = 0; i < n; i++ )
        {
          re = *px;
          px += 1;
          im = *px;
          px -= 1;

          normSq = re * re + im * im;
          *px = s * re / normSq;
          px += 1;
          *px = -s * im / normSq;
          px -= 1;
          px += (xStride * 2);
        }
      }
    }
    
    /// <summary>
    /// Seeded with the first element, so n must be at least 1; the loop adds the remaining n−1
    /// elements.
    /// </summary>
    unsafe public DoubleComplex Sum( int n,
      DoubleComplexDataBlock x, int stride )
    {
      fixed( DoubleComplex* pdX = &x.Data[x.Offset] )
      {
        DoubleComplex  sum = *pdX;
        DoubleComplex* px  = pdX;

        for ( int i = 1; i < n; i++)
        {
          px += stride;
          sum += *px;
        }

        return sum;
      }
    }

    // BLAS doesn't have a scalar product
    unsafe public DoubleComplex Product( int n,
      DoubleComplexDataBlock x, int stride )
    {
      // Running complex product seeded with the first element.
      fixed( DoubleComplex* pdX = &x.Data[x.Offset] )
      {
        DoubleComplex product = *pdX;
        DoubleComplex* px = pdX;

        for ( int i = 1; i < n; i++)
        {
          px += stride;
          product *= *px;
        }

        return product;
      }
    }

    /// <summary>
    /// Complex one-pass deviation sum using z·z rather than |z|², as in the float overload.
    /// </summary>
    unsafe public DoubleComplex SumOfSquares( int n,
      DoubleComplexDataBlock x,
      int stride )
    {
      fixed( DoubleComplex* pdX = &x.Data[x.Offset] )
      {
        DoubleComplex sumsq = 0.0;
        DoubleComplex sum = 0.0;
        DoubleComplex* px = pdX;

        for ( int i = 0; i < n; i++)
        {
          sum += *px;
          sumsq += *px * *px;
          px += stride;
        }

        DoubleComplex retVal = sumsq - (sum * sum) / n;

        return retVal;
      }
    }

    /// <summary>
    /// Divides the complex deviation sum by n.
    /// </summary>
    public DoubleComplex Variance(int n, DoubleComplexDataBlock x, int stride)
    {
      return SumOfSquares( n, x, stride ) / n;
    }

    /// <summary>
    /// Adds 1 to every element of a rows×cols view. Each element sits at Offset + row·ARowStride +
    /// col·AColStride, so any layout works: with row stride 1 and column stride 4, element (1,2) is
    /// at offset 9.
    /// </summary>
    unsafe public void Increment(
      int rows,
      int cols,
      FloatDataBlock AData, int ARowStride, int AColStride
    )
    {
      fixed( float* pAData = &AData.Data[AData.Offset] )
      {
        int rowIdxA, colIdxA;

        for ( rowIdxA = 0; rowIdxA < rows; rowIdxA++ )
        for ( colIdxA = 0; colIdxA < cols; colIdxA++ )
        {
          float* pA = pAData +
            (rowIdxA * ARowStride) + (colIdxA * AColStride);
          
          *pA += 1.0f;
        }
      }
    }

    /// <summary>
    /// Mirror of Increment, subtracting 1 from every element of the view.
    /// </summary>
    unsafe public void Decrement(
      int rows,
      int cols,
      FloatDataBlock AData, int ARowStride, int AColStride
    )
    {
      fixed( float* pAData = &AData.Data[AData.Offset] )
      {
        int rowIdxA, colIdxA;

        for ( rowIdxA = 0; rowIdxA < rows; rowIdxA++ )
        for ( colIdxA = 0; colIdxA < cols; colIdxA++ )
        {
          float* pA = pAData +
            (rowIdxA * ARowStride) + (colIdxA * AColStride);
          
          *pA -= 1.0f;
        }
      }
    }

    /// <summary>
    /// Scales the view in place one column at a time. Each column is a vector of rows elements
    /// stepping by ARowStride from Offset + col·AColStride, and its start is adjusted for a
    /// negative row stride before sscal_.
    /// </summary>
    unsafe public void Scale(
      int rows,
      int cols,
      float a,
      FloatDataBlock AData, int ARowStride, int AColStride
    )
    {
      int m = rows;

      for ( int colIdx = 0; colIdx < cols; colIdx++)
      {
        var start = AdjustVectorOffset( m, ARowStride,
          AData.Offset + colIdx * AColStride );

        fixed( float* pA = &AData.Data[start] )
        {
          sscal_( &m, &a, pA, &ARowStride );
        }
      }
    }

    /// <summary>
    /// Writes a·A into B column by column: each column of A is copied into the matching column of
    /// B, then that column of B is scaled. A is left unchanged, and B must have at least the same
    /// rows and columns.
    /// </summary>
    unsafe public void Scale(
      int rows,
      int cols,
      float a,
      FloatDataBlock AData, int ARowStride, int AColStride,
      FloatDataBlock BData, int BRowStride, int BColStride
    )
    {
      int m = rows;

      for ( int colIdx = 0; colIdx < cols; colIdx++)
      {
        var startA = AdjustVectorOffset( m, ARowStride,
          AData.Offset + colIdx * AColStride );
        var startB = AdjustVectorOffset( m, BRowStride,
          BData.Offset + colIdx * BColStride );

        fixed( float* pA = &AData.Data[startA],
          pB = &BData.Data[startB] )
        {
          scopy_( &m, pA, &ARowStride, pB, &BRowStride );
          sscal_( &m, &a, pB, &BRowStride );
        }
      }
    }

    /// <summary>
    /// Forwards to the overload with an extra boolean, passing false.
    /// </summary>
    public void Product(
      int m, int n, int k,
      FloatDataBlock a, int aRowStride, int aColStride,
      FloatDataBlock b, int bRowStride, int bColStride,
      FloatDataBlock c, int cRowStride, int cColStride
      )
    {
      Product( m, n, k, a, aRowStride, aColStride,
        b, bRowStride, bColStride,
        c, cRowStride, cColStride, false
        );
    }

    /// <summary>
    /// Forwards to the TransposeProduct overload with an extra boolean, passing false.
    /// </summary>
    public void TransposeProduct(
      int m, int n, int k,
      FloatDataBlock a, int aRowStride, int aColStride,
      FloatDataBlock b, int bRowStride, int bColStride,
      FloatDataBlock c, int cRowStride, int cColStride
      )
    {
      TransposeProduct( m, n, k, a, aRowStride, aColStride,
        b, bRowStride, bColStride,
        c, cRowStride, cColStride, false
        );
    }

    /// <summary>
    /// Fills each element of C with a single sdot_ of a row of A and a column of B, each of length
    /// k. Element (i,j) of C is written at c.Offset + i·cRowStride + j·cColStride.
    /// </summary>
    unsafe private void p_dotProduct(
      int m, int n, int k,
      char transa, char transb,
      FloatDataBlock a, int aRowStride, int aColStride,
      FloatDataBlock b, int bRowStride, int bColStride,
      FloatDataBlock c, int cRowStride, int cColStride,
      bool conjugateA
      )
    {
      int rows = m;
      int length = k;

      // For 'T' or 't', the dimension pair and A's two strides are exchanged, so the loop below
      // reads A's columns as if they were rows. Any other code takes the untransposed path.
      if ( ( transa == 'T' ) || ( transa == 't' ) )
      {
        Swap( &m, &k, &aRowStride, &aColStride );
        rows = k;
      }

      int cols = n;

      // Same exchange for B, so its rows are read as columns.
      if ( ( transb == 'T' ) || ( transb == 't' ) )
      {
        Swap( &k, &n, &bRowStride, &bColStride );
        cols = k;
      }

      int startA, startB;

      fixed( float* pc = &c.Data[c.Offset] )
      {
        for ( int aIndx = 0; aIndx < rows; aIndx++ )
        {
          // The start of the current A row is computed once per output row and reused for every
          // column of B.
          startA = AdjustVectorOffset( k, aColStride,
            a.Offset + aIndx * aRowStride );

          for ( int bIndx = 0; bIndx < cols; bIndx++ )
          {
            startB = AdjustVectorOffset( k, bRowStride,
              bIndx * bColStride + b.Offset );

            fixed( float* pva = &a.Data[startA],
              pvb = &b.Data[startB] )
            {
              pc[aIndx * cRowStride + bIndx * cColStride] =
                sdot_( &length, pva, &aColStride, pvb, &bRowStride );
            }
          }
        }
      }
    }

    /// <summary>
    /// Double version of the matrix Increment, addressing each element by row and column strides.
    /// </summary>
    unsafe public void Increment( int rows, int cols,
      DoubleDataBlock AData, int ARowStride, int AColStride
      )
    {
      fixed( double* pAData = &AData.Data[AData.Offset] )
      {
        int rowIdxA, colIdxA;

        for ( rowIdxA = 0; rowIdxA < rows; rowIdxA++ )
        for ( colIdxA = 0; colIdxA < cols; colIdxA++ )
        {
          double* pA = pAData +
            (rowIdxA * ARowStride) + (colIdxA * AColStride);
          
          *pA += 1.0;
        }
      }
    }

    /// <summary>
    /// Double version of the matrix Decrement.
    /// </summary>
    unsafe public void Decrement(
      int rows,
      int cols,
      DoubleDataBlock AData, int ARowStride, int AColStride
      )
    {
      fixed( double* pAData = &AData.Data[AData.Offset] )
      {
        int rowIdxA, colIdxA;

        for ( rowIdxA = 0; rowIdxA < rows; rowIdxA++ )
        for ( colIdxA = 0; colIdxA < cols; colIdxA++ )
        {
          double* pA = pAData +
            (rowIdxA * ARowStride) + (colIdxA * AColStride);
          
          *pA -= 1.0;
        }
      }
    }

    /// <summary>
    /// Scales a double view in place, one dscal_ call per column.
    /// </summary>
    unsafe public void Scale(
      int rows,
      int cols,
      double a,
      DoubleDataBlock AData, int ARowStride, int AColStride
      )
    {
      int m = rows;
      int start;

      for ( int colIdxA = 0; colIdxA < cols; colIdxA++)
      {
        start = AdjustVectorOffset( m, ARowStride,
          AData.Offset + colIdxA * AColStride );

        fixed( double* pA = &AData.Data[start] )
        {
          dscal_( &m, &a, pA, &ARowStride );
        }
      }
    }

    /// <summary>
    /// Forwards to the overload with an extra boolean, passing false.
    /// </summary>
    public void Product(
      int m, int n, int k,
      DoubleDataBlock a, int aRowStride, int aColStride,
      DoubleDataBlock b, int bRowStride, int bColStride,
      DoubleDataBlock c, int cRowStride, int cColStride
      )
    {
      Product( m, n, k, a, aRowStride, aColStride,
        b, bRowStride, bColStride,
        c, cRowStride, cColStride, false
        );
    }

    /// <summary>
    /// Forwards to the TransposeProduct overload with an extra boolean, passing false.
    /// </summary>
    public void TransposeProduct(
      int m, int n, int k,
      DoubleDataBlock a, int aRowStride, int aColStride,
      DoubleDataBlock b, int bRowStride, int bColStride,
      DoubleDataBlock c, int cRowStride, int cColStride
      )
    {
      TransposeProduct( m, n, k, a, aRowStride, aColStride,
        b, bRowStride, bColStride,
        c, cRowStride, cColStride, false
        );
    }

    /// <summary>
    /// Double version of p_dotProduct: one ddot_ per element of C, with the same stride exchange
    /// for 'T' or 't'.
    /// </summary>
    unsafe private void p_dotProduct(
      int m, int n, int k,
      char transa, char transb,
      DoubleDataBlock a, int aRowStride, int aColStride,
      DoubleDataBlock b, int bRowStride, int bColStride,
      DoubleDataBlock c, int cRowStride, int cColStride
      )
    {
      int rows = m;
      int length = k;

      if ( ( transa == 'T' ) || ( transa == 't' ) )
      {
        Swap( &m, &k, &aRowStride, &aColStride );
        rows = k;
      }

      int cols = n;

      if ( ( transb == 'T' ) || ( transb == 't' ) )
      {
        Swap( &k, &n, &bRowStride, &bColStride );
        cols = k;
      }

      int startA, startB;

      fixed( double* pc = &c.Data[c.Offset] )
      {
        for ( int aIndx = 0; aIndx < rows; aIndx++ )
        {
          startA = AdjustVectorOffset( k, aColStride,
            a.Offset + aIndx * aRowStride );

          for ( int bIndx = 0; bIndx < cols; bIndx++ )
          {
            startB = AdjustVectorOffset( k, bRowStride,
              bIndx * bColStride + b.Offset );

            fixed( double* pva = &a.Data[startA],
              pvb = &b.Data[startB] )
            {
              pc[aIndx * cRowStride + bIndx * cColStride] =
                ddot_( &length, pva, &aColStride, pvb, &bRowStride );
            }
          }
        }
      }
    }


    /// <summary>
    /// Computes B ← B + A column by column through zaxpy_ with alpha (1, 0); A is only read.
    /// </summary>
    unsafe public void Add(
      int rows,
      int cols,
      DoubleComplexDataBlock AData, int ARowStride, int AColStride,
      DoubleComplexDataBlock BData, int BRowStride, int BColStride
      )
    {
      DoubleComplex one = new DoubleComplex(1.0, 0.0);
      int m = rows;
      int startA, startB;
      for ( int colIdxA = 0; colIdxA < cols; colIdxA++)
      {
        startA = AdjustVectorOffset( m, ARowStride,
          AData.Offset + colIdxA * AColStride );
        startB = AdjustVectorOffset( m, BRowStride,
          BData.Offset + colIdxA * BColStride );

        fixed( DoubleComplex* pva = &AData.Data[startA] )
        fixed( DoubleComplex* pvb = &BData.Data[startB] )
        {
          zaxpy_( &m, &one, pva, &ARowStride, pvb, &BRowStride );
        }
      }
    }


    /// <summary>
    /// Scales a double-complex view in place by the complex factor a, one zscal_ call per column.
    /// </summary>
    unsafe public void Scale( int rows, int cols,
      DoubleComplex a, DoubleComplexDataBlock AData,
      int ARowStride, int AColStride )
    {
      int m = rows;
      int start;

      for ( int colIdxA = 0; colIdxA < cols; colIdxA++)
      {
        start = AdjustVectorOffset( m, ARowStride,
          AData.Offset + colIdxA * AColStride );

        fixed( DoubleComplex* pA = &AData.Data[start] )
        {
          zscal_( &m, &a, pA, &ARowStride );
        }
      }
    }

    /// <summary>
    /// Forwards to the overload with an extra boolean, passing false.
    /// </summary>
    public void Product(
      int m, int n, int k,
      DoubleComplexDataBlock a, int aRowStride, int aColStride,
      DoubleComplexDataBlock b, int bRowStride, int bColStride,
      DoubleComplexDataBlock c, int cRowStride, int cColStride
      )
    {
      Product( m, n, k, a, aRowStride, aColStride,
        b, bRowStride, bColStride,
        c, cRowStride, cColStride, false
        );
    }
    
    /// <summary>
    /// Forwards to the TransposeProduct overload with an extra boolean, passing false.
    /// </summary>
    public void TransposeProduct(
      int m, int n, int k,
      DoubleComplexDataBlock a, int aRowStride, int aColStride,
      DoubleComplexDataBlock b, int bRowStride, int bColStride,
      DoubleComplexDataBlock c, int cRowStride, int cColStride
      )
    {
      TransposeProduct( m, n, k, a, aRowStride, aColStride,
        b, bRowStride, bColStride,
        c, cRowStride, cColStride, false
        );
    }

    /// <summary>
    /// Forwards to the ConjTransposeProduct overload with an extra boolean, passing false.
    /// </summary>
    public void ConjTransposeProduct(
      int m, int n, int k,
      DoubleComplexDataBlock a, int aRowStride, int aColStride,
      DoubleComplexDataBlock b, int bRowStride, int bColStride,
      DoubleComplexDataBlock c, int cRowStride, int cColStride
      )
    {
      ConjTransposeProduct( m, n, k, a, aRowStride, aColStride,
        b, bRowStride, bColStride,
        c, cRowStride, cColStride, false
        );
    }

    /// <summary>
    /// Computes y = A·x for an m×n view, without conjugation, one row at a time. Row i is a vector
    /// of n elements stepping by aColStride from a.Offset + i·aRowStride, and zdotu_ writes its dot
    /// product with x straight into y[i·incy].
    /// </summary>
    unsafe public void ProductUsingZdotu(
      int m, int n,
      DoubleComplexDataBlock a, int aRowStride, int aColStride,
      DoubleComplexDataBlock x, int incx,
      DoubleComplexDataBlock y, int incy )
    {
      int startX = AdjustVectorOffset( n, incx, x.Offset );
      int startY = AdjustVectorOffset( n, incy, y.Offset );
      int startA;

      fixed( DoubleComplex* pXData = &x.Data[startX],
        pYData = &y.Data[startY] )
      {
        for ( int rowIdx = 0; rowIdx < m; ++rowIdx )
        {
          startA = AdjustVectorOffset( n, aColStride,
            a.Offset + rowIdx * aRowStride );

          fixed( DoubleComplex* pAData = &a.Data[startA] )
          {
            zdotu_( pYData + rowIdx * incy, &n, pAData, &aColStride,
              pXData, &incx );
          }
        }
      }
    }

    /// <summary>
    /// Forwards to the single-complex ConjTransposeProduct overload with an extra boolean, passing
    /// false.
    /// </summary>
    public void ConjTransposeProduct(
      int m, int n, int k,
      FloatComplexDataBlock a, int aRowStride, int aColStride,
      FloatComplexDataBlock b, int bRowStride, int bColStride,
      FloatComplexDataBlock c, int cRowStride, int cColStride
      )
    {
      ConjTransposeProduct( m, n, k, a, aRowStride, aColStride,
        b, bRowStride, bColStride,
        c, cRowStride, cColStride, false
        );
    }

    /// <summary>
    /// Solves op(A)·X = B for X with alpha 1, overwriting b. A is the m×m triangle chosen by uplo,
    /// with its diagonal used as stored because diag is 'N'. transa selects op, and lda and ldb are
    /// leading dimensions counted in complex elements.
    /// </summary>
    unsafe public void SolveTriSystem(
      char uplo, char transa, int m, int n,
      FloatComplexDataBlock a, int lda,
      FloatComplexDataBlock b, int ldb )
    {
      FloatComplex alpha = new FloatComplex(1.0, 0.0);
      char side = 'L';
      char diag = 'N';

      fixed( FloatComplex* pa = &a.Data[a.Offset],
        pb = &b.Data[b.Offset] )
      {
        ctrsm_( &side, &uplo, &transa, &diag,
          &m, &n,
          &alpha,
          pa, &lda,
          pb, &ldb );
      }
    }

    /// <summary>
    /// Element-wise product written into B, B[i,j] ← A[i,j]·B[i,j], with each block addressed
    /// through its own row and column strides. A is only read.
    /// </summary>
    unsafe public void Multiply(
      int rows, int cols,
      FloatComplexDataBlock AData, int ARowStride, int AColStride,
      FloatComplexDataBlock BData, int BRowStride, int BColStride
      )
    {
      fixed( FloatComplex* pAData = &AData.Data[AData.Offset],
        pBData = &BData.Data[BData.Offset] )
      {
        int rowIdxB, colIdxB;
        FloatComplex b;

        for ( rowIdxB = 0; rowIdxB < rows; rowIdxB++ )
        for ( colIdxB = 0; colIdxB < cols; colIdxB++ )
        {
          b = *( pBData + rowIdxB * BRowStride + colIdxB * BColStride);
          *( pBData + rowIdxB * BRowStride + colIdxB * BColStride) =
            *( pAData + rowIdxB * ARowStride + colIdxB * AColStride) * b;
        }
      }
    }

    /// <summary>
    /// Scales a single-complex view in place by the complex factor a, one cscal_ call per column.
    /// </summary>
    unsafe public void Scale( int rows, int cols,
      FloatComplex a,
      FloatComplexDataBlock AData, int ARowStride, int AColStride )
    {
      int m = rows;
      int start;

      for ( int colIdxA = 0; colIdxA < cols; colIdxA++)
      {
        start = AdjustVectorOffset( m, ARowStride,
          AData.Offset + colIdxA * AColStride );

        fixed( FloatComplex* pA = &AData.Data[start] )
        {
          cscal_( &m, &a, pA, &ARowStride );
        }
      }
    }

    /// <summary>
    /// Computes y = A·x for an m×n matrix. When A is packed column-major, one cgemv_ call runs with
    /// leading dimension m. Otherwise the per-row dot products of ProductUsingZdotu are used.
    /// </summary>
    unsafe public void Product(
      int m, int n,
      FloatComplexDataBlock a, int aRowStride, int aColStride,
      FloatComplexDataBlock x, int incx,
      FloatComplexDataBlock y, int incy )
    {
      int startX = AdjustVectorOffset( n, incx, x.Offset );
      int startY = AdjustVectorOffset( n, incy, y.Offset );

      fixed( FloatComplex* pXData = &x.Data[startX],
        pYData = &y.Data[startY] )
      {
        // The packed test requires row stride 1 and column stride m, so m can serve as the leading
        // dimension; a padded column stride such as m+1 takes the fallback.
        if ( IsCompactStride( m, aRowStride, aColStride ) )
        {
          fixed( FloatComplex* pAData = &a.Data[a.Offset] )
          {
            FloatComplex alpha = new FloatComplex(1.0, 0.0);
            // beta is 0, so gemv overwrites y, as the fallback path does.
            FloatComplex beta = new FloatComplex(0.0, 0.0);
            char trans = 'N';
            cgemv_( &trans, &m, &n, &alpha, pAData, &m,
              pXData, &incx, &beta, pYData, &incy );
          }
        }
        else
        {
          ProductUsingZdotu( m, n, a, aRowStride, aColStride,
            x, incx, y, incy );
        }
      }
    }

    /// <summary>
    /// Single-complex version of the row-by-row product: each y[i] receives the cdotu_ result of
    /// row i of A with x.
    /// </summary>
    unsafe public void ProductUsingZdotu(
      int m, int n,
      FloatComplexDataBlock a, int aRowStride, int aColStride,
      FloatComplexDataBlock x, int incx,
      FloatComplexDataBlock y, int incy )
    {
      int startX = AdjustVectorOffset( n, incx, x.Offset );
      int startY = AdjustVectorOffset( n, incy, y.Offset );
      int startA;

      fixed( FloatComplex* pXData = &x.Data[startX],
        pYData = &y.Data[startY] )
      {
        for ( int rowIdx = 0; rowIdx < m; ++rowIdx )
        {
          startA = AdjustVectorOffset( n, aColStride,
            a.Offset + rowIdx * aRowStride );

          fixed( FloatComplex* pAData = &a.Data[startA] )
          {
            cdotu_( pYData + rowIdx * incy, &n, pAData, &aColStride,
              pXData, &incx );
          }
        }
      }
    }

    /// <summary>
    /// Forwards to the overload with an extra boolean, passing false.
    /// </summary>
    public void Product(
      int m, int n, int k,
      FloatComplexDataBlock a, int aRowStride, int aColStride,
      FloatComplexDataBlock b, int bRowStride, int bColStride,
      FloatComplexDataBlock c, int cRowStride, int cColStride
      )
    {
      Product( m, n, k, a, aRowStride, aColStride,
        b, bRowStride, bColStride,
        c, cRowStride, cColStride, false
        );
    }

    /// <summary>
    /// Forwards to the TransposeProduct overload with an extra boolean, passing false.
    /// </summary>
    public void TransposeProduct(
      int m, int n, int k,
      FloatComplexDataBlock a, int aRowStride, int aColStride,
      FloatComplexDataBlock b, int bRowStride, int bColStride,
      FloatComplexDataBlock c, int cRowStride, int cColStride
      )
    {
      TransposeProduct( m, n, k, a, aRowStride, aColStride,
        b, bRowStride, bColStride,
        c, cRowStride, cColStride, false
        );
    }

    /// <summary>
    /// Single-complex version of p_dotProduct. cdotu_ writes each unconjugated dot product directly
    /// into the addressed element of C.
    /// </summary>
    unsafe private void p_dotProduct(
      int m, int n, int k,
      char transa, char transb,
      FloatComplexDataBlock a, int aRowStride, int aColStride,
      FloatComplexDataBlock b, int bRowStride, int bColStride,
      FloatComplexDataBlock c, int cRowStride, int cColStride,
      bool conjugateA
      )
    {
      int rows = m;
      int length = k;

      if ( ( transa == 'T' ) || ( transa == 't' ) )
      {
        Swap( &m, &k, &aRowStride, &aColStride );
        rows = k;
      }

      int cols = n;

      if ( ( transb == 'T' ) || ( transb == 't' ) )
      {
        Swap( &k, &n, &bRowStride, &bColStride );
        cols = k;
      }

      int startA, startB;

      fixed( FloatComplex* pc = &c.Data[c.Offset] )
      {
        for ( int aIndx = 0; aIndx < rows; aIndx++ )
        {
          startA = AdjustVectorOffset( k, aColStride,
            a.Offset + aIndx * aRowStride );

          for ( int bIndx = 0; bIndx < cols; bIndx++ )
          {
            startB = AdjustVectorOffset( k, bRowStride,
              bIndx * bColStride + b.Offset );

            fixed( FloatComplex* pva = &a.Data[startA],
              pvb = &b.Data[startB] )
            {
              cdotu_(
                pc
                  + aIndx * cRowStride
                  + bIndx * cColStride,
                &length,
                pva, &aColStride,
                pvb, &bRowStride );
            }
          }
        }
      }
    }


    /// <summary>
    /// Replaces negative elements with 0.0 in place. NaN is kept because NaN &lt; 0.0 is false, and
    /// −0.0 is kept because it compares equal to 0.0.
    /// </summary>
    unsafe public void MakeNonNegative(
      int rows,
      int cols,
      DoubleDataBlock AData, int ARowStride, int AColStride
      )
    {
      fixed( double* pAData = &AData.Data[AData.Offset] )
      {
        int rowIdxA, colIdxA;
        
        for ( rowIdxA = 0; rowIdxA < rows; rowIdxA++ )
        for ( colIdxA = 0; colIdxA < cols; colIdxA++ )
        {
          double* pA = pAData +
            (rowIdxA * ARowStride) + (colIdxA * AColStride);

          double old = *pA;

          if ( old < 0.0 ) *pA = 0.0;
        }
      }
    }

    /// <summary>
    /// Computes c[i] = a[i]/b[i] for the first len elements, dividing by DivideByZeroSubstitute
    /// where b[i] is exactly zero. Example: a=[2,3], b=[4,0] gives c=[0.5, 3e9]. Since −0.0 equals
    /// 0.0 it is replaced too, while NaN denominators pass through. Each index is read before it is
    /// written, so c may be the same array as a.
    /// </summary>
    unsafe public void SafeDivide(
        int len,
      double[] a,
      double[] b,
      double[] c
      )
    {
      unsafe
      {
        // Any of the three arrays shorter than len raises ArgumentException. Empty arrays still
        // throw IndexOutOfRangeException at &a[0], even with len 0.
        if ( len > b.Length ||
          len > c.Length ||
            len > a.Length )
        {
          throw new System.ArgumentException(
              ResourceCache.GetResourceString("Matrix_Size_Error") );
        }

        fixed(
          double* x = &a[0],
          y = &b[0],
          z = &c[0] )
        {
          double denominator;

          for ( int i = 0; i < len; ++i )
          {
            if ( y[i] != 0.0 )
            {
              denominator = y[i];
            }
            else
            {
              denominator = DivideByZeroSubstitute;
            }
            z[i] = x[i] / denominator;
          }
        }
      }
    }

    /// <summary>
    /// Asks MatrixNorm for the Frobenius norm, the square root of the sum of squared magnitudes, of
    /// an m×n matrix with leading dimension lda.
    /// </summary>
    public double FrobNorm( int m, int n, int lda,
      DoubleDataBlock a )
    {
      char normType = 'F';
      return MatrixNorm( normType, m, n, lda, a );
    }

    /// <summary>
    /// Float version of FrobNorm, with the same 'F' selector.
    /// </summary>
    public float FrobNorm( int m, int n, int lda,
      FloatDataBlock a )
    {
      char normType = 'F';
      return MatrixNorm( normType, m, n, lda, a );
    }

    /// <summary>
    /// Double-complex version of FrobNorm.
    /// </summary>
    public double FrobNorm( int m, int n, int lda,
      DoubleComplexDataBlock a )
    {
      char normType = 'F';
      return MatrixNorm( normType, m, n, lda, a );
    }

    /// <summary>
    /// Single-complex version of FrobNorm.
    /// </summary>
    public float FrobNorm( int m, int n, int lda,
      FloatComplexDataBlock a )
    {
      char normType = 'F';
      return MatrixNorm( normType, m, n, lda, a );
    }

    /// <summary>
    /// Selector '1': the largest column sum of absolute values.
    /// </summary>
    public double OneNorm( int m, int n, int lda,
      DoubleDataBlock a )
    {
      char normType = '1';
      return MatrixNorm( normType, m, n, lda, a );
    }

    /// <summary>
    /// Selector 'I': the largest row sum of absolute values.
    /// </summary>
    public double InfinityNorm( int m, int n, int lda,
      DoubleDataBlock a )
    {
      char normType = 'I';
      return MatrixNorm( normType, m, n, lda, a );
    }

    /// <summary>
    /// Returns the array index of a strided vector's lowest-addressed element, which is what the
    /// native routines expect as a base. Non-negative increments keep the offset. Example: n=4,
    /// inc=−2, offset=10 gives 10 + 3·(−2) = 4, and the routine then walks 10, 8, 6, 4 from the
    /// top.
    /// </summary>
    public static int AdjustVectorOffset( int n, int inc, int offset )
    {
      if( inc < 0 )
        return offset + ( n-1 )*inc;
      else
        return offset;
    }

    /// <summary>
    /// Decrements every entry in place, turning one-based indices into zero-based: {1,3,2} becomes
    /// {0,2,1}. An empty array is left alone, and null throws NullReferenceException.
    /// </summary>
    public static void AdjustIndicesDown(
        int[] indices
      )
    {
      for( int i = 0; i < indices.Length; i++ )
      {
        indices[i]--;
      }
    }

    /// <summary>
    /// Inverse of AdjustIndicesDown: increments every entry, so {0,2,1} becomes {1,3,2}.
    /// </summary>
    public static void AdjustIndicesUp(
        int[] indices
      )
    {
      for( int i = 0; i < indices.Length; i++ )
      {
        indices[i]++;
      }
    }

    /// <summary>
    /// True only for a packed column-major layout, with unit row stride and a column stride equal
    /// to the row count. For 3 rows, strides (1,3) pass, while (1,4) with padding and (3,1)
    /// row-major fail.
    /// </summary>
    public static bool IsCompactStride( int numRows, int rowStride,
        int colStride )
    {
      if( rowStride == 1 )
      {
        return ( colStride == numRows );
      }

      return false;
    }
    
    /// <summary>
    /// Exchanges *ptmp with *pa and *plda with *pldb; p_dotProduct uses it to swap a dimension pair
    /// and a stride pair in one call.
    /// </summary>
    unsafe static private void Swap(
      int* ptmp,
      int* pa,
      int* plda,
      int* pldb
      )
    {
      int tmp = *ptmp;
      *ptmp = *pa;
      *pa = tmp;

      tmp = *plda;
      *plda = *pldb;
      *pldb = tmp;
    }
    
    /// <summary>
    /// One-pass sum of squared deviations, Σx² − (Σx)²/n. Example [2,4]: sum 6, sumsq 20, 20 − 36/2
    /// = 2.
    /// </summary>
    unsafe static private double SumOfSquaresCore(
        int n,
      double* x,
      int stride
      )
    {
      double sum = 0.0;
      double sumsq = 0.0;

      for ( int i = 0; i < n; ++i )
      {
        sum += *x;

        sumsq += (*x) * (*x);

        x += stride;
      }

      double retVal = sumsq - (sum * sum) / n;

      // Subtracting two nearly equal large sums can leave a tiny negative result for nearly
      // constant data, so it is clamped to 0. Math.Max returns NaN when either argument is NaN, so
      // n of 0 still gives NaN.
      return System.Math.Max( 0.0, retVal );
    }
  }
}
