using System;
using System.Runtime.InteropServices;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Kernel
{
  /// <summary>
  /// The native routines that MatrixDotNetBlas calls: LAPACK and BLAS routines under the names the
  /// calls use. Where a name and its arguments disagree, the declaration follows the arguments.
  /// </summary>
  public partial class MatrixDotNetBlas
  {

    // Real single precision (the float data blocks): packed, banded, tridiagonal and triangular routines.

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sppcon_" )]
    private static extern unsafe void dppcon_( char* uplo, int* n, float* ap, float* anorm, float* rcond, float* work, int* iwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "spptrf_" )]
    private static extern unsafe void dpptrf_( char* uplo, int* n, float* ap, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "spptri_" )]
    private static extern unsafe void dpptri_( char* uplo, int* n, float* ap, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "spptrs_" )]
    private static extern unsafe void dpptrs_( char* uplo, int* n, int* nrhs, float* ap, float* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sspcon_" )]
    private static extern unsafe void dspcon_( char* uplo, int* n, float* ap, int* ipiv, float* anorm, float* rcond, float* work, int* iwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "ssptrf_" )]
    private static extern unsafe void dsptrf_( char* uplo, int* n, float* ap, int* ipiv, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "ssptri_" )]
    private static extern unsafe void dsptri_( char* uplo, int* n, float* ap, int* ipiv, float* work, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "ssptrs_" )]
    private static extern unsafe void dsptrs_( char* uplo, int* n, int* nrhs, float* ap, int* ipiv, float* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void sgbcon_( char* norm, int* n, int* kl, int* ku, float* ab, int* ldab, int* ipiv, float* anorm, float* rcond, float* work, int* iwork, int* info );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void sgbtrf_( int* m, int* n, int* kl, int* ku, float* ab, int* ldab, int* ipiv, int* info );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void sgbtrs_( char* trans, int* n, int* kl, int* ku, int* nrhs, float* ab, int* ldab, int* ipiv, float* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sggsvd" )]
    private static extern unsafe void sggsvd_( char* jobu, char* jobv, char* jobq, int* m, int* n, int* p, int* k, int* l, float* a, int* lda, float* b, int* ldb, float* alpha, float* beta, float* u, int* ldu, float* v, int* ldv, float* q, int* ldq, float* work, int* lwork, int* info );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void sgtcon_( char* norm, int* n, float* dl, float* d, float* du, float* du2, int* ipiv, float* anorm, float* rcond, float* work, int* iwork, int* info );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void sgttrf_( int* n, float* dl, float* d, float* du, float* du2, int* ipiv, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgttrf_" )]
    private static extern unsafe void sgttrf_( int* n, double* dl, double* d, double* du, double* du2, int* ipiv, int* info );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void sgttrs_( char* trans, int* n, int* nrhs, float* dl, float* d, float* du, float* du2, int* ipiv, float* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "dgttrs_" )]
    private static extern unsafe void sgttrs_( char* trans, int* n, int* nrhs, double* dl, double* d, double* du, double* du2, int* ipiv, double* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void sormqr_( char* side, char* trans, int* m, int* n, int* k, float* a, int* lda, float* tau, float* c, int* ldc, float* work, int* lwork, int* info );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void spbcon_( char* uplo, int* n, int* kd, float* ab, int* ldab, float* anorm, float* rcond, float* work, int* iwork, int* info );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void spbtrf_( char* uplo, int* n, int* kd, float* ab, int* ldab, int* info );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void spbtrs_( char* uplo, int* n, int* kd, int* nrhs, float* ab, int* ldab, float* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void sptcon_( int* n, float* d, float* e, float* anorm, float* rcond, float* work, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "spttrf_" )]
    private static extern unsafe void sptrf_( int* n, float* d, float* e, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "spttrs_" )]
    private static extern unsafe void sptrs_( int* n, int* nrhs, float* d, float* e, float* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void stpcon_( char* norm, char* uplo, char* diag, int* n, float* ap, float* rcond, float* work, int* iwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "stptrs_" )]
    private static extern unsafe void stpsv_( char* uplo, char* trans, char* diag, int* n, int* nrhs, float* ap, float* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void stptri_( char* uplo, char* diag, int* n, float* ap, int* info );

    // Real double precision: the expert eigen driver and the packed symmetric eigen driver.

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void dgeevx_( char* balanc, char* jobvl, char* jobvr, char* sense, int* n, double* a, int* lda, double* wr, double* wi, double* vl, int* ldvl, double* vr, int* ldvr, int* ilo, int* ihi, double* scale, double* abnrm, double* rconde, double* rcondv, double* work, int* lwork, int* iwork, int* info );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void dspevx_( char* jobz, char* range, char* uplo, int* n, double* ap, double* vl, double* vu, int* il, int* iu, double* abstol, int* m, double* w, double* z, int* ldz, double* work, int* iwork, int* ifail, int* info );

    // The single-precision helpers' native routines.

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sgeevx_" )]
    private static extern unsafe void NativeSingleGeneralEigExpert( char* balanc, char* jobvl, char* jobvr, char* sense, int* n, float* a, int* lda, float* wr, float* wi, float* vl, int* ldvl, float* vr, int* ldvr, int* ilo, int* ihi, float* scale, float* abnrm, float* rconde, float* rcondv, float* work, int* lwork, int* iwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sspevx_" )]
    private static extern unsafe void NativeSinglePackedSymmetricEigExpert( char* jobz, char* range, char* uplo, int* n, float* ap, float* vl, float* vu, int* il, int* iu, float* abstol, int* m, float* w, float* z, int* ldz, float* work, int* iwork, int* ifail, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sgbmv_" )]
    private static extern unsafe void NativeSingleBandedProduct( char* trans, int* m, int* n, int* kl, int* ku, float* alpha, float* a, int* lda, float* x, int* incx, float* beta, float* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "stpsv_" )]
    private static extern unsafe void NativeSingleSolveTriangularPacked( char* uplo, char* trans, char* diag, int* n, float* ap, float* x, int* incx );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sspmv_" )]
    private static extern unsafe void NativeSinglePackedSymmetricProduct( char* uplo, int* n, float* alpha, float* ap, float* x, int* incx, float* beta, float* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "saxpy_" )]
    private static extern unsafe void NativeSingleScaledVectorAdd( int* n, float* alpha, float* x, int* incx, float* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "sdot_" )]
    private static extern unsafe float NativeSingleDotProduct( int* n, float* x, int* incx, float* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void NativeSingleBandedSolveCore( char* trans, char* norm, int* n, int* kl, int* ku, float* ab, int* ldab, float* b, int* ldb, int* info );

    // Single complex (the FloatComplex data blocks); names without a trailing underscore get their workspace from the native library.

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "csptrf_" )]
    private static extern unsafe void sptrf( char* uplo, int* n, FloatComplex* ap, int* ipiv, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "csptrs_" )]
    private static extern unsafe void sptrs( char* uplo, int* n, int* nrhs, FloatComplex* ap, int* ipiv, FloatComplex* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cspcon" )]
    private static extern unsafe void spcon( char* uplo, int* n, FloatComplex* ap, int* ipiv, float* anorm, float* rcond, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "csptri" )]
    private static extern unsafe void sptri( char* uplo, int* n, FloatComplex* ap, int* ipiv, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cgbtrf_" )]
    private static extern unsafe void gbtrf( int* m, int* n, int* kl, int* ku, FloatComplex* ab, int* ldab, int* ipiv, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cgbtrs_" )]
    private static extern unsafe void gbtrs( char* trans, int* n, int* kl, int* ku, int* nrhs, FloatComplex* ab, int* ldab, int* ipiv, FloatComplex* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cgbcon" )]
    private static extern unsafe void gbcon( char* norm, int* n, int* kl, int* ku, FloatComplex* ab, int* ldab, int* ipiv, float* anorm, float* rcond, float* rwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cpbtrf_" )]
    private static extern unsafe void pbtrf( char* uplo, int* n, int* kd, FloatComplex* ab, int* ldab, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cpbtrs_" )]
    private static extern unsafe void pbtrs( char* uplo, int* n, int* kd, int* nrhs, FloatComplex* ab, int* ldab, FloatComplex* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cpbcon" )]
    private static extern unsafe void pbcon( char* uplo, int* n, int* kd, FloatComplex* ab, int* ldab, float* anorm, float* rcond, float* rwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cgeqrf" )]
    private static extern unsafe void geqrf( int* m, int* n, FloatComplex* a, int* lda, FloatComplex* tau, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cunmqr" )]
    private static extern unsafe void unmqr( char* side, char* trans, int* m, int* n, int* k, FloatComplex* a, int* lda, FloatComplex* tau, FloatComplex* c, int* ldc, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cungqr" )]
    private static extern unsafe void ungqr( int* m, int* n, int* k, FloatComplex* a, int* lda, FloatComplex* tau, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cgeqp3" )]
    private static extern unsafe void geqp3( int* m, int* n, FloatComplex* a, int* lda, int* jpvt, FloatComplex* tau, float* rwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cgesdd" )]
    private static extern unsafe void gesdd( char* jobz, int* m, int* n, FloatComplex* a, int* lda, float* s, FloatComplex* u, int* ldu, FloatComplex* vt, int* ldvt, float* rwork, int* iwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "cggsvd" )]
    private static extern unsafe void ggsvd( char* jobu, char* jobv, char* jobq, int* m, int* n, int* p, int* k, int* l, FloatComplex* a, int* lda, FloatComplex* b, int* ldb, float* alpha, float* beta, FloatComplex* u, int* ldu, FloatComplex* v, int* ldv, FloatComplex* q, int* ldq, FloatComplex* work, float* rwork, int* lwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "ctptrs_" )]
    private static extern unsafe void tptrs( char* uplo, char* trans, char* diag, int* n, int* nrhs, FloatComplex* ap, FloatComplex* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "ctptri_" )]
    private static extern unsafe void tptri( char* uplo, char* diag, int* n, FloatComplex* ap, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "ctpcon" )]
    private static extern unsafe void tpcon( char* norm, char* uplo, char* diag, int* n, FloatComplex* ap, float* rcond, float* rwork, int* info );

    // Double complex (the DoubleComplex data blocks).

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zgttrf_" )]
    private static extern unsafe void gttrf( int* n, DoubleComplex* dl, DoubleComplex* d, DoubleComplex* du, DoubleComplex* du2, int* ipiv, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zgttrs_" )]
    private static extern unsafe void gttrs( char* trans, int* n, int* nrhs, DoubleComplex* dl, DoubleComplex* d, DoubleComplex* du, DoubleComplex* du2, int* ipiv, DoubleComplex* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zgtcon" )]
    private static extern unsafe void gtcon( char* norm, int* n, DoubleComplex* dl, DoubleComplex* d, DoubleComplex* du, DoubleComplex* du2, int* ipiv, double* anorm, double* rcond, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zhpevx" )]
    private static extern unsafe void hpevx( char* jobz, char* range, char* uplo, int* n, DoubleComplex* ap, double* vl, double* vu, int* il, int* iu, double* abstol, int* m, double* w, DoubleComplex* z, int* ldz, double* rwork, int* iwork, int* ifail, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zpttrf_" )]
    private static extern unsafe void pttrf( int* n, double* d, DoubleComplex* e, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zpttrs_" )]
    private static extern unsafe void pttrs( char* uplo, int* n, int* nrhs, double* d, DoubleComplex* e, DoubleComplex* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zptcon_" )]
    private static extern unsafe void ptcon( int* n, double* d, DoubleComplex* e, double* anorm, double* rcond, double* rwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zpptrf_" )]
    private static extern unsafe void pptrf( char* uplo, int* n, DoubleComplex* ap, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zpptrs_" )]
    private static extern unsafe void pptrs( char* uplo, int* n, int* nrhs, DoubleComplex* ap, DoubleComplex* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zdotu_" )]
    private static extern unsafe void dotu( DoubleComplex* result, int* n, DoubleComplex* x, int* incx, DoubleComplex* y, int* incy );

    [DllImport( NMATH_LAPACK_DLL )]
    private static extern unsafe void zgeevx( char* balanc, char* jobvl, char* jobvr, char* sense, int* n, DoubleComplex* a, int* lda, DoubleComplex* w, DoubleComplex* vl, int* ldvl, DoubleComplex* vr, int* ldvr, int* ilo, int* ihi, double* scale, double* abnrm, double* rconde, double* rcondv, double* work, int* lwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zgbtrf_" )]
    private static extern unsafe void DoubleComplexBandedFactor( int* m, int* n, int* kl, int* ku, DoubleComplex* ab, int* ldab, int* ipiv, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zgbtrs_" )]
    private static extern unsafe void DoubleComplexBandedSolve( char* trans, int* n, int* kl, int* ku, int* nrhs, DoubleComplex* ab, int* ldab, int* ipiv, DoubleComplex* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zgbcon" )]
    private static extern unsafe void DoubleComplexBandedCondition( char* norm, int* n, int* kl, int* ku, DoubleComplex* ab, int* ldab, int* ipiv, double* anorm, double* rcond, double* rwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zpbtrf_" )]
    private static extern unsafe void DoubleComplexBandedPDFactor( char* uplo, int* n, int* kd, DoubleComplex* ab, int* ldab, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zpbtrs_" )]
    private static extern unsafe void DoubleComplexBandedPDSolve( char* uplo, int* n, int* kd, int* nrhs, DoubleComplex* ab, int* ldab, DoubleComplex* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zpbcon" )]
    private static extern unsafe void DoubleComplexBandedPDCondition( char* uplo, int* n, int* kd, DoubleComplex* ab, int* ldab, double* anorm, double* rcond, double* rwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zppcon" )]
    private static extern unsafe void DoubleComplexPackedPDCondition( char* uplo, int* n, DoubleComplex* ap, double* anorm, double* rcond, double* rwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zpptri_" )]
    private static extern unsafe void DoubleComplexPackedPDInverse( char* uplo, int* n, DoubleComplex* ap, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zsptrf_" )]
    private static extern unsafe void DoubleComplexPackedSymFactor( char* uplo, int* n, DoubleComplex* ap, int* ipiv, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zsptrs_" )]
    private static extern unsafe void DoubleComplexPackedSymSolve( char* uplo, int* n, int* nrhs, DoubleComplex* ap, int* ipiv, DoubleComplex* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zspcon" )]
    private static extern unsafe void DoubleComplexPackedSymCondition( char* uplo, int* n, DoubleComplex* ap, int* ipiv, double* anorm, double* rcond, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zsptri" )]
    private static extern unsafe void DoubleComplexPackedSymInverse( char* uplo, int* n, DoubleComplex* ap, int* ipiv, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "ztptrs_" )]
    private static extern unsafe void DoubleComplexPackedTriSolve( char* uplo, char* trans, char* diag, int* n, int* nrhs, DoubleComplex* ap, DoubleComplex* b, int* ldb, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "ztptri_" )]
    private static extern unsafe void DoubleComplexPackedTriInverse( char* uplo, char* diag, int* n, DoubleComplex* ap, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "ztpcon" )]
    private static extern unsafe void DoubleComplexPackedTriCondition( char* norm, char* uplo, char* diag, int* n, DoubleComplex* ap, double* rcond, double* rwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zgeqrf" )]
    private static extern unsafe void DoubleComplexQRFactor( int* m, int* n, DoubleComplex* a, int* lda, DoubleComplex* tau, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zgeqp3" )]
    private static extern unsafe void DoubleComplexQRPivotFactor( int* m, int* n, DoubleComplex* a, int* lda, int* jpvt, DoubleComplex* tau, double* rwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zunmqr" )]
    private static extern unsafe void DoubleComplexMultiplyByQ( char* side, char* trans, int* m, int* n, int* k, DoubleComplex* a, int* lda, DoubleComplex* tau, DoubleComplex* c, int* ldc, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zungqr" )]
    private static extern unsafe void DoubleComplexGenerateQ( int* m, int* n, int* k, DoubleComplex* a, int* lda, DoubleComplex* tau, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zgesdd" )]
    private static extern unsafe void DoubleComplexSvdDivideConquer( char* jobz, int* m, int* n, DoubleComplex* a, int* lda, double* s, DoubleComplex* u, int* ldu, DoubleComplex* vt, int* ldvt, double* rwork, int* iwork, int* info );

    [DllImport( NMATH_LAPACK_DLL, EntryPoint = "zggsvd" )]
    private static extern unsafe void DoubleComplexGeneralizedSvd( char* jobu, char* jobv, char* jobq, int* m, int* n, int* p, int* k, int* l, DoubleComplex* a, int* lda, DoubleComplex* b, int* ldb, double* alpha, double* beta, DoubleComplex* u, int* ldu, DoubleComplex* v, int* ldv, DoubleComplex* q, int* ldq, DoubleComplex* work, double* rwork, int* lwork, int* info );

  }
}
