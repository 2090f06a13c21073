using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;

namespace CenterSpace.NMath.Kernel
{
  public partial class MatrixDotNetBlas : KernelBase, IMatrixKernel
  {
    /// <summary>
    /// Estimates the reciprocal condition number from a packed Cholesky factor whose upper triangle
    /// is stored column by column. The result is rcond when it succeeds, or the negative info code
    /// when an argument is invalid.
    /// </summary>
    public unsafe double CondNumberFromSymPDFact(
      int n, 
      DoubleComplexDataBlock ap, 
      double anorm)
    {
      int info;
      char uplo = 'U';
      double rcond;
      // n must be at least 1, because &work[0] throws on an empty array.
      double[] work = new double[n];

      fixed(DoubleComplex* dataPtr = &ap.Data[ap.Offset])
      fixed(double* workPtr = &work[0])
        DoubleComplexPackedPDCondition(
          &uplo,
          &n,
          dataPtr,
          &anorm,
          &rcond,
          workPtr,
          &info);

      // A successful rcond lies in [0, 1], so a negative return can only be an argument error
      // reported by the native routine.
      return ( info < 0 ? info : rcond );
    }

    /// <summary>
    /// Overwrites ap in place with the inverse. The packed upper-triangle layout must match the one
    /// used when the matrix was factored.
    /// </summary>
    public unsafe int InverseFromSymPDFact(
      int n, 
      DoubleComplexDataBlock ap)
    {
      int info;
      char uplo = 'U';

      fixed(DoubleComplex* dataPtr = &ap.Data[ap.Offset])
        DoubleComplexPackedPDInverse(
          &uplo, 
          &n, 
          dataPtr, 
          &info);

      return info;
    }

    /// <summary>
    /// The native routine writes pivots into ipiv in its own convention, and they are left
    /// unshifted here. SolveSymFromFact and InverseFromSymFact pass ipiv through unchanged, so they
    /// expect exactly this form.
    /// </summary>
    public unsafe int SymFact(
      int n, 
      DoubleComplexDataBlock a, 
      Int32[] ipiv)
    {
      int info;
      char uplo = 'U';

      // ipiv must have at least one element, or &ipiv[0] throws. It needs n entries for the native
      // routine.
      fixed(DoubleComplex* dataPtr = &a.Data[a.Offset])
      fixed(int* ipivPtr = &ipiv[0])
        DoubleComplexPackedSymFactor(
          &uplo,
          &n,
          dataPtr,
          ipivPtr,
          &info);

      return info;
    }

    /// <summary>
    /// On return, b holds the solution. uplo must be the same 'U' that SymFact used, or the factor
    /// is read as the wrong triangle.
    /// </summary>
    public unsafe int SolveSymFromFact(
      int       n,
      int       nrhs,
      DoubleComplexDataBlock ap,
      Int32[]   ipiv,
      DoubleComplexDataBlock b,
      int       ldb)
    {
      int info;
      char uplo = 'U';
      
      fixed(DoubleComplex* dataPtr1 = &ap.Data[ap.Offset])
      fixed(DoubleComplex* dataPtr2 = &b.Data[b.Offset])
      fixed(int* ipivPtr = &ipiv[0])
        DoubleComplexPackedSymSolve(
          &uplo,
          &n,
          &nrhs,
          dataPtr1,
          ipivPtr,
          dataPtr2,
          &ldb,
          &info);

      return info;
    }

    public unsafe double CondNumberFromSymFact(
      int n,
      DoubleComplexDataBlock ap,
      Int32[] ipiv,
      double anorm)
    {
      int info;
      char uplo = 'U';
      double rcond;

      fixed(DoubleComplex* dataPtr = &ap.Data[ap.Offset])
      fixed(int* ipivPtr = &ipiv[0])
        DoubleComplexPackedSymCondition(
          &uplo,
          &n,
          dataPtr,
          ipivPtr,
          &anorm,
          &rcond,
          &info);

      return (info < 0 ? info : rcond);
    }

    public unsafe int InverseFromSymFact(
      int n,
      DoubleComplexDataBlock ap,
      Int32[] ipiv)
    {
      int info;
      char uplo = 'U';

      fixed(DoubleComplex* dataPtr = &ap.Data[ap.Offset])
      fixed(int* ipivPtr = &ipiv[0])
        DoubleComplexPackedSymInverse(
          &uplo,
          &n,
          dataPtr,
          ipivPtr,
          &info);

      return info;
    }

    /// <summary>
    /// Native pivots come back one-based. They are shifted down afterwards so that callers see
    /// zero-based row indices.
    /// </summary>
    public unsafe int BandedFact(
      int m,
      int n,
      int kl,
      int ku,
      DoubleComplexDataBlock ab,
      int ldab,
      Int32[] ipiv)
    {
      int info;

      fixed(DoubleComplex* dataPtr = &ab.Data[ab.Offset])
      fixed(int* ipivPtr = &ipiv[0])
        DoubleComplexBandedFactor(
          &m,
          &n,
          &kl,
          &ku,
          dataPtr,
          &ldab,
          ipivPtr,
          &info);

      // Every routine that later passes ipiv back to native code shifts it up first and down again
      // afterwards, which keeps the caller's array in zero-based form.
      DotNetBlas.AdjustIndicesDown(ipiv);
      return info;
    }

    public unsafe int SolveFromBandFact(
      char      trans,
      int       n,
      int       kl,
      int       ku,
      int       nrhs,
      DoubleComplexDataBlock ab,
      int       ldab,
      Int32[]   ipiv,
      DoubleComplexDataBlock b,
      int       ldb)
    {
      int info;
      // Restore the one-based pivots the native solver expects. The matching shift down after the
      // call must run even though only b is the output, or ipiv stays one-based for the caller.
      DotNetBlas.AdjustIndicesUp(ipiv);

      fixed(DoubleComplex* dataPtr1 = &ab.Data[ab.Offset])
      fixed(DoubleComplex* dataPtr2 = &b.Data[b.Offset])
      fixed(int* ipivPtr = &ipiv[0])
        DoubleComplexBandedSolve(
          &trans,
          &n,
          &kl,
          &ku,
          &nrhs,
          dataPtr1,
          &ldab,
          ipivPtr,
          dataPtr2,
          &ldb,
          &info);

      DotNetBlas.AdjustIndicesDown(ipiv);
      return info;
    }

    public unsafe double CondNumberFromBandFact(
      char      norm,
      int       n,
      int       kl,
      int       ku,
      DoubleComplexDataBlock ab,
      int       ldab,
      Int32[]   ipiv,
      double    anorm)
    {
      int info;
      double rcond;

      // Same up/down bracketing as the banded solve. work needs n entries, so n must be at least
      // 1.
      DotNetBlas.AdjustIndicesUp(ipiv);
      double[] work = new double[n];

      fixed(DoubleComplex* dataPtr = &ab.Data[ab.Offset])
      fixed(int*    ipivPtr = &ipiv[0])
      fixed(double* workPtr = &work[0])
        DoubleComplexBandedCondition(
          &norm,
          &n,
          &kl,
          &ku,
          dataPtr,
          &ldab,
          ipivPtr,
          &anorm,
          &rcond,
          workPtr,
          &info);

      DotNetBlas.AdjustIndicesDown(ipiv);
      // A negative return is an argument error. Otherwise it is rcond in [0, 1].
      return (info < 0 ? info : rcond);
    }

    /// <summary>
    /// ab holds the upper band in band storage with kd superdiagonals, and ldab must be at least kd
    /// + 1. No pivots are produced.
    /// </summary>
    public unsafe int SymPDBandFact(
      int n,
      int kd,
      DoubleComplexDataBlock ab,
      int ldab)
    {
      int info;
      char uplo = 'U';

      fixed(DoubleComplex* dataPtr = &ab.Data[ab.Offset])
        DoubleComplexBandedPDFactor(
          &uplo, 
          &n, 
          &kd, 
          dataPtr, 
          &ldab, 
          &info);

      return info;
    }

    public unsafe int SolveFromSymPDBandFact(
      int       n,
      int       kd,
      int       nrhs,
      DoubleComplexDataBlock  ab,
      int       ldab,
      DoubleComplexDataBlock b,
      int       ldb)
    {
      int info;
      char uplo = 'U';

      fixed(DoubleComplex* dataPtr1 = &ab.Data[ab.Offset])
      fixed(DoubleComplex* dataPtr2 = &b.Data[b.Offset])
        DoubleComplexBandedPDSolve(
          &uplo,
          &n,
          &kd,
          &nrhs,
          dataPtr1,
          &ldab,
          dataPtr2,
          &ldb,
          &info);

      return info;
    }

    public unsafe double CondNumberFromSymPDBandFact(
      int n,
      int       kd,
      DoubleComplexDataBlock ab,
      int       ldab,
      double    anorm)
    {
      int info;
      char uplo = 'U';
      double rcond;
      double[] work = new double[n];

      fixed(DoubleComplex* dataPtr = &ab.Data[ab.Offset])
      fixed(double* workPtr = &work[0])
        DoubleComplexBandedPDCondition(
          &uplo,
          &n,
          &kd,
          dataPtr,
          &ldab,
          &anorm,
          &rcond,
          workPtr,
          &info);

      return ( info < 0 ? info : rcond );
    }

    /// <summary>
    /// On return, a holds R in its upper triangle and the Householder vectors below it, with the
    /// scalar factors in tau. GetQFromQR and MultiplyByQFromQR read back both of these together.
    /// </summary>
    public unsafe int QRDecomp(
      int m,
      int n,
      DoubleComplexDataBlock a,
      int lda,
      DoubleComplexDataBlock tau)
    {
      int info;

      fixed(DoubleComplex* dataPtr1 = &a.Data[a.Offset])
      fixed(DoubleComplex* dataPtr2 = &tau.Data[tau.Offset])
        DoubleComplexQRFactor(
          &m, 
          &n, 
          dataPtr1, 
          &lda, 
          dataPtr2, 
          &info);

      return info;
    }

    public unsafe int QRDecompWithPivoting(
      int m,
      int n,
      DoubleComplexDataBlock a,
      int lda,
      Int32[] jpvt,
      DoubleComplexDataBlock tau)
    {
      int info;
      // The pivoted QR needs 2*n reals of real workspace, for example 6 for n = 3.
      double[] rwork = new double[2*n];

      fixed(DoubleComplex* dataPtr1 = &a.Data[a.Offset])
      fixed(DoubleComplex* dataPtr2 = &tau.Data[tau.Offset])
      fixed(int* jpvtPtr  = &jpvt[0])
      fixed(double* rworkPtr = &rwork[0])
        DoubleComplexQRPivotFactor(
          &m,
          &n,
          dataPtr1,
          &lda,
          jpvtPtr,
          dataPtr2,
          rworkPtr,
          &info);

      // Column pivots come back one-based and are shifted to zero-based for the caller. Nonzero
      // entries passed in jpvt mark columns for the native routine to treat as fixed.
      DotNetBlas.AdjustIndicesDown(jpvt);
      return info;
    }

    /// <summary>
    /// c is overwritten with Q*C, Q^H*C or the right-sided product, as side and trans select. k
    /// must not exceed the number of reflectors stored in a and tau.
    /// </summary>
    public unsafe int MultiplyByQFromQR(
      char side,
      char trans,
      int m,
      int n,
      int k,
      DoubleComplexDataBlock a,
      int lda,
      DoubleComplexDataBlock tau,
      DoubleComplexDataBlock c,
      int ldc)
    {
      int info;

      fixed(DoubleComplex* dataPtr1 = &a.Data[a.Offset])
      fixed(DoubleComplex* dataPtr2 = &c.Data[c.Offset])
      fixed(DoubleComplex* dataPtr3 = &tau.Data[tau.Offset])
        DoubleComplexMultiplyByQ(
          &side,
          &trans,
          &m,
          &n,
          &k,
          dataPtr1,
          &lda,
          dataPtr3,
          dataPtr2,
          &ldc,
          &info);

      return info;
    }

    /// <summary>
    /// Overwrites a with the first n columns of Q built from k reflectors, which requires m &gt;= n
    /// &gt;= k.
    /// </summary>
    public unsafe int GetQFromQR(
      int m,
      int n,
      int k,
      DoubleComplexDataBlock a,
      int lda,
      DoubleComplexDataBlock tau)
    {
      int info;

      fixed(DoubleComplex* dataPtr1 = &a.Data[a.Offset])
      fixed(DoubleComplex* dataPtr2 = &tau.Data[tau.Offset])
        DoubleComplexGenerateQ(
          &m,
          &n,
          &k,
          dataPtr1,
          &lda,
          dataPtr2,
          &info);

      return info;
    }

    public unsafe int SVDFromGeneralDC(
      char jobz, 
      int m, int n, 
      DoubleComplexDataBlock a, 
      int lda, 
      DoubleDataBlock s,
      DoubleComplexDataBlock u, 
      int ldu, 
      DoubleComplexDataBlock vt, 
      int ldvt)
    {
      int info;

      // Real workspace size depends on whether singular vectors are wanted. With minmn = 3, 'N'
      // gives 7*3 = 21, and otherwise 5*9 + 5*3 = 60.
      int lrwork; // double length
      int minmn = Math.Min(m,n);
      if ( jobz == 'N' || jobz == 'n' ) 
        lrwork = 7*minmn;
      else
        lrwork = 5*minmn*minmn + 5*minmn;

      double[] rwork = new double[lrwork];
      // Integer workspace of 8*minmn, for example 24 for minmn = 3. If minmn is 0 both arrays are
      // empty, and pinning them throws.
      int[]  iwork = new int[8*minmn];

      // 'N' == 78, 'n' == 110
      if ( jobz == 'N' || jobz == 'n' ) 
      {
        // ldu and ldvt must be specified but aren't used
        ldu = 1;
        // u and vt are still pinned below, so they need at least one element even when no vectors
        // are computed.
        ldvt = 1;
      }

      fixed(DoubleComplex* dataPtr1 = &a.Data[a.Offset])
      fixed(DoubleComplex* dataPtr2 = &vt.Data[vt.Offset])
      fixed(double*        dataPtr4 = &s.Data[s.Offset])
      fixed(DoubleComplex* dataPtr5 = &u.Data[u.Offset])
      fixed(int*    iworkPtr = &iwork[0])
      fixed(double* rworkPtr = &rwork[0])
        DoubleComplexSvdDivideConquer(
          &jobz,
          &m,
          &n,
          dataPtr1,
          &lda,
          dataPtr4,
          dataPtr5,
          &ldu,
          dataPtr2,
          &ldvt,
          rworkPtr,
          iworkPtr,
          &info);

      return info;
    }
    
    /// <summary>
    /// Works directly on raw arrays rather than data blocks, starting at index 0. k and l are
    /// outputs describing the block structure of the result.
    /// </summary>
    public unsafe int GeneralizedSVD(
      char jobu, 
      char jobv, 
      char jobq, 
      Int32 m, 
      Int32 n, 
      Int32 p,
      DoubleComplex[] a, 
      DoubleComplex[] b, 
      Int32 lda, 
      Int32 ldb, 
      Int32 ldu, 
      Int32 ldv, 
      Int32 ldq, 
      ref Int32 k, 
      ref Int32 l, 
      Double[] alpha, 
      Double[] beta, 
      DoubleComplex[] u, 
      DoubleComplex[] v, 
      DoubleComplex[] q)
    {
      // Complex workspace size is max(3n, m, p) + n. For example, m = 4, n = 3, p = 2 gives 12.
      int lwork = Math.Max(3*n,Math.Max(m,p)) + n;
      DoubleComplex[] work = new DoubleComplex[lwork];
      // Max(1, ...) keeps rwork non-empty when n = 0, so the pin below does not throw.
      double[] rwork = new double[Math.Max(1,2*n)];
      
      int info = 0;

      fixed(DoubleComplex* wm=      &work[0])
      fixed(DoubleComplex* am0=     &a[0])
      fixed(DoubleComplex* bm0=     &b[0])
      fixed(DoubleComplex* um0=     &u[0])
      fixed(DoubleComplex* vm0=     &v[0])
      fixed(DoubleComplex* qm0=     &q[0])
      fixed(double* rwork0=&rwork[0])
      fixed(double* alpha0=&alpha[0])
      fixed(double* beta0=&beta[0])
      fixed(int* kPtr=&k)
      fixed(int* lPtr=&l)
        DoubleComplexGeneralizedSvd(
          &jobu,
          &jobv,
          &jobq,
          &m,
          &n,
          &p,
          kPtr,
          lPtr,
          am0,
          &lda,
          bm0,
          &ldb,
          alpha0,
          beta0,
          um0,
          &ldu,
          vm0,
          &ldv,
          qm0,
          &ldq,
          wm,
          rwork0,
          &lwork,
          &info);

      return info;
    }

    /// <summary>
    /// Solves U*X = B in place in b, with U packed upper and a non-unit diagonal.
    /// </summary>
    public unsafe int SolvePackedUpperTriSystem(
      int     n,
      int     nrhs,
      DoubleComplexDataBlock ap,
      DoubleComplexDataBlock b,
      int     ldb)
    {
      int info;
      char uplo = 'U';
      char trans  = 'N';
      char diag = 'N';

      fixed(DoubleComplex* dataPtr1 = &ap.Data[ap.Offset])
      fixed(DoubleComplex* dataPtr2 = &b.Data[b.Offset])
        DoubleComplexPackedTriSolve(
          &uplo, 
          &trans, 
          &diag, 
          &n, 
          &nrhs, 
          dataPtr1, 
          dataPtr2, 
          &ldb, 
          &info);

      return info;
    }

    /// <summary>
    /// Uses the same packed upper storage as the upper solve, but passes trans 'T'. The stored
    /// triangle is therefore applied transposed rather than read as a lower packed matrix.
    /// </summary>
    public unsafe int SolvePackedLowerTriSystem(
      int     n,
      int     nrhs,
      DoubleComplexDataBlock ap,
      DoubleComplexDataBlock b,
      int     ldb)
    {
      int info;
      char uplo = 'U';
      char trans  = 'T';
      char diag = 'N';

      fixed(DoubleComplex* dataPtr1 = &ap.Data[ap.Offset])
      fixed(DoubleComplex* dataPtr2 = &b.Data[b.Offset])
        DoubleComplexPackedTriSolve(
          &uplo, 
          &trans, 
          &diag, 
          &n, 
          &nrhs, 
          dataPtr1, 
          dataPtr2, 
          &ldb, 
          &info);

      return info;
    }

    public unsafe int InverseOfPackedUpperTriSystem(
      int n,
      DoubleComplexDataBlock ap)
    {
      int info;
      char uplo = 'U';
      char diag = 'N';

      fixed(DoubleComplex* dataPtr = &ap.Data[ap.Offset])
        DoubleComplexPackedTriInverse(&uplo, &diag, &n, dataPtr, &info);

      return info; 
    }

    /// <summary>
    /// The call is identical to InverseOfPackedUpperTriSystem, so both treat ap as packed upper
    /// storage.
    /// </summary>
    public unsafe int InverseOfPackedLowerTriSystem(
      int n,
      DoubleComplexDataBlock ap)
    {
      int info;
      char uplo = 'U';
      char diag = 'N';

      fixed(DoubleComplex* dataPtr = &ap.Data[ap.Offset])
        DoubleComplexPackedTriInverse(&uplo, &diag, &n, dataPtr, &info);

      return info; 
    }

    public unsafe double ConditionNumOfPackedLowerTriMat(
      char         norm,
      int          n,
      DoubleComplexDataBlock ap)
    {
      int info;
      char uplo = 'U';
      char diag = 'N';
      double rcond;
      // rwork needs n entries, so n must be at least 1.
      double[] rwork = new double[n];

      fixed(DoubleComplex* dataPtr = &ap.Data[ap.Offset])
      fixed(double* rworkPtr = &rwork[0])
        DoubleComplexPackedTriCondition(
          &norm,
          &uplo,
          &diag,
          &n,
          dataPtr,
          &rcond,
          rworkPtr,
          &info);
      
      // On an argument error this returns -info, which is a positive value. The symmetric and
      // banded estimators return a negative one, so callers cannot use the sign alone across these
      // methods.
      return (info < 0 ? -info : rcond);
    }

    public unsafe double ConditionNumOfPackedUpperTriMat(
      char         norm,
      int          n,
      DoubleComplexDataBlock ap)
    {
      int info;
      char uplo = 'U';
      char diag = 'N';
      double rcond;
      double[] rwork = new double[n];

      fixed(DoubleComplex* dataPtr = &ap.Data[ap.Offset])
      fixed(double* rworkPtr = &rwork[0])
        DoubleComplexPackedTriCondition(
          &norm,
          &uplo,
          &diag,
          &n,
          dataPtr,
          &rcond,
          rworkPtr,
          &info);
      
      return (info < 0 ? -info : rcond);
    }

    /// <summary>
    /// The single-precision helpers below forward their pointers unchanged to the native entry
    /// points. All arguments are passed by pointer, following the Fortran calling convention.
    /// </summary>
    private static unsafe void SingleExpertSolve(
      char*  fact,
      char*  trans,
      char*  uplo,
      char*  equed,
      int*   n,
      float* a,
      int*   lda,
      float* af,
      float* rowScale,
      float* colScale,
      int*   ldaf,
      float* b,
      int*   ldb,
      int*   ipiv,
      int*   nrhs,
      float* x,
      float* rcond,
      float* ferr,
      float* berr,
      float* work,
      int*   lwork,
      int*   iwork,
      int*   info)
    {
      NativeSingleExpertSolve(
        fact,
        trans,
        uplo,
        equed,
        n,
        a,
        lda,
        af,
        rowScale,
        colScale,
        ldaf,
        b,
        ldb,
        ipiv,
        nrhs,
        x,
        rcond,
        ferr,
        berr,
        work,
        lwork,
        iwork,
        info);
    }

    private static unsafe void SingleBandedSolveCore(
      char*  trans,
      char*  norm,
      int*   n,
      int*   kl,
      int*   ku,
      float* ab,
      int*   ldab,
      float* b,
      int*   ldb,
      int*   info)
    {
      NativeSingleBandedSolveCore(
        trans,
        norm,
        n,
        kl,
        ku,
        ab,
        ldab,
        b,
        ldb,
        info);
    }

    private static unsafe void SingleGeneralizedSvdDriver(
      char*  jobu,
      char*  jobv,
      char*  jobq,
      int*   n,
      float* a,
      float* b,
      float* alpha,
      int*   lda,
      int*   ldb,
      float* beta,
      int*   m,
      float* u,
      float* v,
      int*   ldu,
      float* work,
      int*   lwork,
      int*   iwork,
      int*   info)
    {
      NativeSingleGeneralizedSvdDriver(
        jobu,
        jobv,
        jobq,
        n,
        a,
        b,
        alpha,
        lda,
        ldb,
        beta,
        m,
        u,
        v,
        ldu,
        work,
        lwork,
        iwork,
        info);
    }

    private static unsafe void SingleSolveTriangularPacked(
      char*  uplo,
      char*  trans,
      char*  diag,
      int*   n,
      float* ap,
      float* x,
      int*   incx)
    {
      NativeSingleSolveTriangularPacked(uplo, trans, diag, n, ap, x, incx);
    }

    private static unsafe void SingleVectorScale(
      int*   n,
      float* alpha,
      float* x,
      int*   incx,
      float* y,
      int*   incy)
    {
      NativeSingleVectorScale(n, alpha, x, incx, y, incy);
    }

    private static unsafe void SingleSymmetricRefine(
      char*  uplo,
      int*   n,
      float* alpha,
      float* ap,
      float* x,
      int*   incx,
      float* beta,
      float* y,
      int*   incy)
    {
      NativeSingleSymmetricRefine(uplo, n, alpha, ap, x, incx, beta, y, incy);
    }

    private static unsafe void SingleBandedRefine(
      char*  trans,
      int*   m,
      int*   n,
      int*   kl,
      int*   ku,
      float* alpha,
      float* a,
      int*   lda,
      float* x,
      int*   incx,
      float* beta,
      float* y,
      int*   incy)
    {
      NativeSingleBandedRefine(
        trans,
        m,
        n,
        kl,
        ku,
        alpha,
        a,
        lda,
        x,
        incx,
        beta,
        y,
        incy);
    }

    private static unsafe float SingleConditionEstimate(
      int*   n,
      float* x,
      int*   incx,
      float* y,
      int*   incy)
    {
      return NativeSingleConditionEstimate(n, x, incx, y, incy);
    }
  }
}
