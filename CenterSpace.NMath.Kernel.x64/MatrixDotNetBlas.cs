using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;

namespace CenterSpace.NMath.Kernel
{
  public partial class MatrixDotNetBlas : KernelBase, IMatrixKernel
  {
    /// <summary>
    /// This is the block size used to size the workspace for the Q multiply. It is shared by all
    /// instances, so changing it changes every later call.
    /// </summary>
    private static int BlockSize = 64;

    /// <summary>
    /// Computes the eigenvalues, and optionally, the
    /// left and/or right eigenvectors for an N-by-N real non-symmetric
    /// matrix A.
    /// </summary>
    public int GeneralEigDecomp( char balance, char jobvl, char jobvr, char sense, 
      int n, FloatDataBlock a, int lda,
      FloatDataBlock wr, FloatDataBlock wi, 
      FloatDataBlock vl, int ldvl, FloatDataBlock vr, int ldvr, 
      FloatDataBlock rconde, FloatDataBlock rcondv )
    {
      // 
      // Find out needed work space ...

      unsafe
      {
        // Workspace is sized at n*(n+8), which covers the driver's need when condition numbers are
        // requested. Example: n=4 gives 48 floats.
        int workSpaceLen = n*(n + 8);
        float [] work = new float [workSpaceLen];
        // The integer workspace holds 2n entries. This buffer and scale are pinned at element 0,
        // so n must be at least 1 or the fixed statement throws.
        int iworkSpaceLen = 2*n;
        int [] iwork = new int[iworkSpaceLen];
        int ilo, ihi;
        float [] scale = new float[n];
        float abnrm;
        int info;
        // All buffers are pinned for the duration of the native call so the collector cannot move
        // them. Every block, including vl, vr, rconde and rcondv, needs at least one element past
        // its Offset even when the job flags skip that output.
        fixed ( float* pa = &a.Data[a.Offset] )
          fixed ( float* pwr = &wr.Data[ wr.Offset ] )
            fixed ( float* pwi = &wi.Data[ wi.Offset ] )
              fixed ( float* pvr = &vr.Data[ vr.Offset ] )
                fixed ( float* pvl = &vl.Data[ vl.Offset ] )
                  fixed ( float* prce = &rconde.Data[ rconde.Offset ] )
                    fixed ( float* prcv = &rcondv.Data[ rcondv.Offset ] )
                      fixed ( float* pwork = &work[0] )
                        fixed ( float* pscale = &scale[0] )
                          fixed ( int* piwork = &iwork[0] )
                            SingleGeneralEigExpert( &balance, &jobvl, &jobvr, &sense,
                              &n, pa, &lda,
                              pwr, pwi,
                              pvl, &ldvl, pvr, &ldvr, 
                              &ilo, &ihi, pscale, &abnrm, prce, prcv,
                              pwork, &workSpaceLen, piwork, &info );
        int rc = info;
        // A positive info reports that the QR iteration stopped early; zero is full success and a
        // negative value names a bad argument and is passed through unchanged.
        if ( info > 0 )
        {
          // After the failure at eigenvalue index info, only entries info+1..n hold converged
          // values, so they are shifted down to start at ilo. Example: n=5, ilo=1, info=3 moves
          // the 2 trailing values to slots 0 and 1.
          int src = wr.Offset + info;
          int srcImag = wi.Offset + info;
          int dest = wr.Offset + ilo - 1;
          int destImag = wi.Offset + ilo - 1;
          // Copies n-info pairs; when info equals n nothing is moved and the result reduces to
          // ilo-1.
          for ( int i = 0; i < n - info; i++ )
          {
            wr.Data[dest + i] = wr.Data[src + i];
            wi.Data[destImag + i] = wi.Data[srcImag + i];
          }
          // The result is the count of eigenvalues left valid at the front of wr and wi: the ilo-1
          // from balancing plus the n-info that converged. Example: n=5, ilo=2, info=3 gives
          // 1+2=3.
          rc = ilo - 1 + n - info;
        }

        return rc;
      }
    }

    /// <summary>
    /// Computes all eigenvalues and, optionally, eigenvectors of a real
    /// symmetric matrix A in packed format.
    /// </summary>
    /// 
    /// <param name="jobz">
    /// Indicates whether or not eigenvectors are "C"omputed or "N"ot.
    /// </param>
    /// 
    /// <param name="range">
    /// Used to tell the routine to calculate "A"ll eigenvalues, 
    /// eigenvalues in an "I"ndex "V"alue range, or eigenvalues in an
    /// "V"alue range.
    /// </param>
    /// 
    /// <param name="vl">
    /// If <c>range='C'</c> (value range), lower value in range.
    /// </param>
    /// 
    /// <param name="vu">
    /// If <c>range='C'</c> (value range), upper boundary of value in range.
    /// </param>
    /// 
    /// <param name="il">
    /// If <c>range='I'</c> (index range), lower value in range.
    /// </param>
    /// 
    /// <param name="iu">
    /// If <c>range='I'</c> (index range), upper value in range.
    /// </param>
    /// 
    /// <param name="abstol">
    /// if <c>abstol</c> is less than or equal to zero, then
    /// the standard 1D absolute error tolerance will be used for
    /// calculations: AbsTol + n*eps*anorm, otherwise if 
    /// <c>abstol</c> greater than <c>0</c> is used for the absolute
    /// tolerance.
    /// </param>
    /// 
    /// <param name="w">
    /// On normal exit, return array to hold eigenvalues in ascending order.
    /// </param>
    /// 

    public int SymmetricPackedEigDecomp( char jobz, char range,
      int n, FloatDataBlock ap, float vl, float vu, int il, int iu, 
      float abstol, FloatDataBlock w, FloatDataBlock z, int ldz, 
      int [] ifail )
    {
      // The packed eigensolver workspace holds 8n floats and the integer workspace 5n. ifail is
      // pinned at element 0, so it needs at least one slot even when no eigenvectors are asked
      // for.
      int workSpaceLen = 8*n;
      float[] work = new float[workSpaceLen];

      int iworkSpaceLen = 5*n;
      int[] iwork = new int[iworkSpaceLen];
      int m, rc;
      // The packed input is always read as the upper triangle, so callers must pack columnwise in
      // upper form.
      char UPLO = 'U';
      unsafe
      {
        fixed ( float* pap = &ap.Data[ap.Offset] )
          fixed ( float* pw = &w.Data[ w.Offset ] )
            fixed ( float* pz = &z.Data[ z.Offset ] )
              fixed ( float* pwork = &work[0] )
                fixed ( int* pifail = &ifail[0] )
                  fixed ( int* piwork = &iwork[0] )
                    SinglePackedSymmetricEigExpert( &jobz, &range, &UPLO, &n, pap, &vl, &vu, &il, &iu, 
                      &abstol, &m, pw, pz, &ldz, 
                      pwork, piwork, pifail, &rc );
      }
      // Only the info code is returned; m, the number of eigenvalues found, is discarded, so for a
      // value or index range the caller cannot tell from this result how many entries of w are
      // filled.
      return rc;
    }

    /// <summary>
    /// Computes the LU factorization of an N-by-N tridiagonal matrix A using
    /// partial pivoting with row interchanges.
    /// </summary>
    /// 
    /// <param name="n">Order of matrix.</param>
    /// 
    /// <param name="dl">
    /// The sub-diagonal of A.  It is overwritten with the first sub-diagonal of U.
    /// </param>
    /// 
    /// <param name="d"> 
    /// The main diagonal of A.  It is overwritten by U.
    /// </param>
    /// 
    /// <param name="du">
    /// The super-diagonal of A.  It is overwritten by the first super-diagonal
    /// of U.
    /// </param>
    /// 
    /// <param name="ipvt">
    /// Each row i was interchanged with row ipvt[i].
    /// </param>
    /// 
    /// <returns>
    /// <c>info=0</c> successful completion.
    /// <c>info=k</c> U(k-1,k-1) is exactly zero.  The factorization has been
    /// completed, but the factor U is exactly singular, and division by zero
    /// will occur if it is used to solve a system of equations.
    /// <c>info &lt; 0</c> if the ith argument had an illegal value.
    /// </returns>

    public int TriDiagLUFact( int n, FloatDataBlock dl, 
      FloatDataBlock d, FloatDataBlock du, FloatDataBlock du2, 
      int[] ipvt )
    {
      unsafe
      {
        fixed ( float* pdl = &dl.Data[ dl.Offset ] )
          fixed ( float* pd = &d.Data[ d.Offset ] )
            fixed ( float* pdu = &du.Data[ du.Offset ] )
              fixed ( float* pdu2 = &du2.Data[ du2.Offset ] )
                fixed ( int* pipvt = &ipvt[0] )
                {
                  int info;
                  // LAPACK writes 1-based pivot indices, which are turned into 0-based indices
                  // here, so the pivots the caller holds are always 0-based.
                  sgttrf_( &n, pdl, pd, pdu, pdu2, pipvt, &info );

                  // lapack indexes are less by one from node indexes ...
                  DotNetBlas.AdjustIndicesDown( ipvt );

                  // info equal to k means U(k,k) is exactly zero in 1-based terms. The factors are
                  // still written, but solving with them divides by zero.
                  int rc = info;
                  return rc;
                }
      }
    }

    /// <summary>
    /// Computes the solution to a system of linear equations AX = B, 
    /// where A is an N-by-N tridiagonal matrix, using the LU 
    /// factorization computed by LAFactorize.TriDiagLUFact.
    /// </summary>
    /// 
    /// <param name="n">The order of matrix A.</param>
    /// 
    /// <param name="dl">
    /// The (n-1) multipliers that define the matrix L from the LU factorization
    /// of A.
    /// </param>
    /// 
    /// <param name="d">
    /// Vector containing the the diagonal of the triangular matrix U from the
    /// LU factorization of A.
    /// </param>
    /// 
    /// <param name="du">
    /// Vector containing the the (n-1) elements of the first superdiagonal 
    /// of U.
    /// </param>
    /// 
    /// <param name="du2">
    /// Vector containing the the (n-2) elements of the second superdiagonal of
    /// U.
    /// </param>
    /// 
    /// <param name="ipvt">
    /// The pivot indices; for 1 &lt;= i &lt;= n, row i of the matrix was
    /// interchanged with row ipvt[i].  <c>ipvt</c>; is a vector out the return
    /// value of <c>LAFactorize.TriDiagLUFact</c>.
    /// </param>
    /// 
    /// <param name="nrhs">
    /// The number of right hand sides, i.e., the number of columns
    /// of the matrix B.
    /// </param>
    /// 
    /// <param name="b">
    /// <c>FloatDataBlock</c> holding the N-by-NRHS right hand side
    /// matrix B.
    /// On return, if <c>info = 0</c>; <c>b</c> is overwritten with the
    /// N-by-NRHS solution matrix x.
    /// </param>
    /// 
    /// <param name="ldb">
    /// The leading dimension of the array <c>b</c>.  <c>ldb >= max(1,n)</c>
    /// </param>

    public int SolveTriDiagFromLUFact( int n, int nrhs, FloatDataBlock dl, 
      FloatDataBlock d, FloatDataBlock du, FloatDataBlock du2, 
      int [] ipvt, FloatDataBlock b, int ldb )
    {
      // lapack indexes are less by one from node indexes ...
      DotNetBlas.AdjustIndicesUp( ipvt );

      unsafe
      {
        fixed ( float* pdl = &dl.Data[ dl.Offset ] )
          fixed ( float* pd = &d.Data[ d.Offset ] )
            fixed ( float* pdu = &du.Data[ du.Offset ] )
              fixed ( float* pdu2 = &du2.Data[ du2.Offset ] )
                fixed ( float* pb = &b.Data[ b.Offset ] )
                  fixed ( int* pipvt = &ipvt[0] )
                  {
                    int info;
                    char t = 'N';
                    sgttrs_( &t, &n, &nrhs, pdl, pd, pdu, pdu2, pipvt, 
                      pb, &ldb, &info );

                    // Shifting the pivots back keeps the caller's copy 0-based, so the same ipvt
                    // can be reused for another solve or a condition estimate.
                    DotNetBlas.AdjustIndicesDown( ipvt );
                    int rc = info;
                    return rc;
                  }
      }
    }

    /// <summary>
    /// Estimates the reciprocal of the condition number of a tridiagonal matrix
    /// A, using the LU factorization returned by 
    /// LAFactorize.TriDiagFromLUFact.
    /// An estimate is obtained for norm(inv(A)), and the reciprocal of the
    /// condition number is computed as RCOND = 1 / (ANORM * norm(inv(A))).
    /// </summary>
    /// 
    /// <param name="norm">
    /// Specifies whether the 1-norm condition number or the infinity-norm
    /// condition number is required:
    /// = '1' or `O': 1-norm;
    /// = 'I': Infinity-norm.
    /// </param>
    /// 
    /// <param name="n">The order of the matrix A.</param>
    /// 
    /// <param name="dl">
    /// The (n-1) multipliers that define the matrix L from the LU factorization
    /// of A.
    /// </param>
    /// 
    /// <param name="d">
    /// Vector containing the the diagonal of the triangular matrix U from the
    /// LU factorization of A.
    /// </param>
    /// 
    /// <param name="du">
    /// Vector containing the the (n-1) elements of the first superdiagonal 
    /// of U.
    /// </param>
    /// 
    /// <param name="du2">
    /// Vector containing the the (n-2) elements of the second superdiagonal of
    /// U.
    /// </param>
    /// 
    /// <param name="ipvt">
    /// The pivot indices; for 1 &lt;= i &lt;= n, row i of the matrix was
    /// interchanged with row ipvt[i].  <c>ipvt</c>; is a vector out the return
    /// value of LAFactorize.TriDiagLUFact.
    /// </param>
    /// 
    /// <param name="anorm">
    /// If norm = '1' or 'O', the 1-norm of the original matrix A.
    /// If norm = 'I', the infinity-norm of the original matrix A.
    /// </param>

    public float CondNumberFromTriDiagLU( char norm, int n, FloatDataBlock dl, 
      FloatDataBlock d, FloatDataBlock du, FloatDataBlock du2, 
      int [] ipvt, float anorm )
    {
      // lapack indexes are less by one from node indexes ...
      DotNetBlas.AdjustIndicesUp( ipvt );

      float [] work = new float[2*n];
      int [] iwork = new int[n];
      unsafe
      {
        fixed ( int * pipvt = &ipvt[0] )
          fixed ( int * piwork = &iwork[0] )
            fixed ( float * pdl = &dl.Data[ dl.Offset ] )
              fixed ( float * pd = &d.Data[ d.Offset ] )
                fixed ( float * pdu = &du.Data[ du.Offset ] )
                  fixed ( float * pdu2 = &du2.Data[ du2.Offset ] )
                    fixed ( float * pwork = &work[0] )
                    {
                      int info;
                      float rcond;
                      sgtcon_( &norm, &n, pdl, pd, pdu, pdu2, pipvt, &anorm, 
                        &rcond, pwork, piwork, &info );

                      DotNetBlas.AdjustIndicesDown( ipvt );
                      // A negative info is returned as the reciprocal condition value itself. A
                      // negative result therefore marks a bad argument, since a true reciprocal
                      // condition number lies in [0,1].
                      float rc = ( info >= 0 ) ? rcond : info;
                      return rc;
                    }
      }
    }

    public unsafe int SymPDTriDiagFact( int n, FloatDataBlock d, FloatDataBlock e )
    {
      fixed ( float* pd = &d.Data[d.Offset] )
        fixed ( float* pe = &e.Data[e.Offset] )
        {
          int rc;
          sptrf_( &n, pd, pe, &rc );
          return rc;
        }
    }

    public unsafe int SolveSymPDTriDiagFromFact( int n, int nrhs,
      FloatDataBlock d, FloatDataBlock e, FloatDataBlock b, int ldb )
    {
      fixed ( float* pd = &d.Data[d.Offset] )
        fixed ( float* pe = &e.Data[e.Offset] )
          fixed ( float* pb = &b.Data[b.Offset] )
          {
            int rc;
            sptrs_( &n, &nrhs, pd, pe, pb, &ldb, &rc );
            return rc;
          }
    }

    public unsafe float CondNumberFromSymPDTriDiagFact( int n, 
      FloatDataBlock d, FloatDataBlock e, float anorm )
    {
      float[] rwork = new float[n];
      fixed ( float* pd = &d.Data[d.Offset] )
        fixed ( float* pe = &e.Data[e.Offset] )
          fixed ( float* prwork = &rwork[0] )
          {
            int info;
            float rcond;
            sptcon_( &n, pd, pe, &anorm, &rcond, prwork, &info );
            // A negative result here likewise means an argument error rather than a condition
            // estimate.
            return ( info >= 0 ) ? rcond : info;
          }
    }

    public unsafe int SymPDFact( int n, FloatDataBlock ap )
    {
      fixed ( float* pa = &ap.Data[ap.Offset] )
      {
        int info;
        // Every packed positive-definite routine below uses the upper triangle. Factorization,
        // solve, condition estimate and inverse must all see the same upper-packed layout.
        char uplo = 'U';
        dpptrf_( &uplo, &n, pa, &info );
        return info;
      }
    }

    public unsafe int SolveSymPDFromFact( int n, int nrhs, FloatDataBlock ap,
      FloatDataBlock b, int ldb )
    {
      fixed ( float* pa = &ap.Data[ap.Offset] )
        fixed ( float* pb = &b.Data[b.Offset] )
        {
          int info;
          char uplo = 'U';
          dpptrs_( &uplo, &n, &nrhs, pa, pb, &ldb, &info );
          return info;
        }
    }

    public unsafe float CondNumberFromSymPDFact( int n, FloatDataBlock ap,
      float anorm )
    {
      int info;
      char uplo = 'U';
      float rcond;
      // The estimator needs 3n floats of work and n ints.
      float[] work = new float[3*n];
      int[] iwork = new int[n];

      fixed ( float* pa = &ap.Data[ap.Offset] )
        fixed ( float* pwork = &work[0] )
          fixed ( int* piwork = &iwork[0] )
          {
            dppcon_( &uplo, &n, pa, &anorm, &rcond, pwork, piwork, &info );
            return ( info >= 0 ) ? rcond : info;
          }
    }

    public unsafe int InverseFromSymPDFact( int n, FloatDataBlock ap )
    {
      fixed ( float* pa = &ap.Data[ap.Offset] )
      {
        int info;
        char uplo = 'U';
        dpptri_( &uplo, &n, pa, &info );
        return info;
      }
    }

    public unsafe int SymFact( int n, FloatDataBlock a, int [] ipiv )
    {
      fixed ( float* pa = &a.Data[a.Offset] )
        fixed ( int* pipiv = &ipiv[0] )
        {
          // ipiv is written by the Bunch-Kaufman factorization and is left in LAPACK's 1-based
          // signed form. It is not adjusted like the tridiagonal and banded pivots, so it must be
          // passed unchanged to the solve, condition and inverse calls.
          char uplo = 'U';
          int info;
          dsptrf_( &uplo, &n, pa, pipiv, &info );

          return info;
        }
    }

    public unsafe int SolveSymFromFact( int n, int nrhs, 
      FloatDataBlock ap, int [] ipiv, 
      FloatDataBlock b, int ldb )
    {
      fixed ( float* pap = &ap.Data[ap.Offset] )
        fixed ( float* pb = &b.Data[b.Offset] )
          fixed ( int* pipiv = &ipiv[0] )
          {
            char uplo = 'U';
            int info;
            dsptrs_( &uplo, &n, &nrhs, pap, pipiv, pb, &ldb, &info );

            return info;
          }
    }

    public unsafe float CondNumberFromSymFact( int n, FloatDataBlock ap,
      int[] ipiv, float anorm )
    {
      float[] work = new float[2*n];
      int[] iwork = new int[n];
      fixed ( float* pap = &ap.Data[ap.Offset] )
        fixed ( float* pwork = &work[0] )
          fixed ( int* pipiv = &ipiv[0] )
            fixed ( int* piwork = &iwork[0] )
            {
              char uplo = 'U';
              int info;
              float rcond;
              dspcon_( &uplo, &n, pap, pipiv, &anorm, &rcond, pwork, piwork, &info );
              return ( info >= 0 ) ? rcond : info;
            }
    }

    public unsafe int InverseFromSymFact( int n, FloatDataBlock ap, int[] ipiv )
    {
      // The inverse routine takes n floats of workspace and overwrites ap with the upper-packed
      // inverse.
      float[] work = new float[n];
      fixed ( float* pap = &ap.Data[ap.Offset] )
        fixed ( float* pwork = &work[0] )
          fixed ( int* pipiv = &ipiv[0] )
          {
            char uplo = 'U';
            int info;
            dsptri_( &uplo, &n, pap, pipiv, pwork, &info );
            return info;
          }
    }

    public unsafe int BandedFact( int m, int n,
      int kl, int ku, FloatDataBlock ab, int ldab, int[] ipiv )
    {
      fixed ( float* pab = &ab.Data[ab.Offset] )
        fixed ( int* pipiv = &ipiv[0] )
        {
          int info;
          // The banded LU needs ab with ldab at least 2*kl+ku+1 so that fill-in has room. Its
          // pivots are converted to 0-based before they are returned.
          sgbtrf_( &m, &n, &kl, &ku, pab, &ldab, pipiv, &info );

          // lapack indexes are less by one from node indexes ...
          DotNetBlas.AdjustIndicesDown( ipiv );

          return info;
        }
    }

    public unsafe int SolveFromBandFact( char trans, int n, int kl,
      int ku, int nrhs, FloatDataBlock ab, int ldab, int [] ipiv,
      FloatDataBlock b, int ldb )
    {
      // lapack indexes are less by one from node indexes ...
      DotNetBlas.AdjustIndicesUp( ipiv );

      fixed ( float* pab = &ab.Data[ab.Offset] )
        fixed ( int* pipiv = &ipiv[0] )
          fixed ( float* pb = &b.Data[b.Offset] )
          {
            int info;
            sgbtrs_( &trans, &n, &kl, &ku, &nrhs, pab, &ldab, pipiv, pb, &ldb, &info );

            // lapack indexes are less by one from node indexes ...
            DotNetBlas.AdjustIndicesDown( ipiv );
            return info;
          }
    }

    public unsafe float CondNumberFromBandFact( char norm, int n, 
      int kl, int ku, FloatDataBlock ab, int ldab, int[] ipiv, float anorm )
    {
      // Workspace of 3n floats and n ints, allocated before the pivots are shifted so that a
      // failed allocation leaves ipiv untouched.
      float[] work = new float[3*n];
      int[] iwork = new int[n];
      // lapack indexes are less by one from node indexes ...
      DotNetBlas.AdjustIndicesUp( ipiv );

      fixed ( float* pab = &ab.Data[ab.Offset] )
        fixed ( int* pipiv = &ipiv[0] )
          fixed ( float* pwork = &work[0] )
            fixed ( int* piwork = &iwork[0] )
            {
              float rcond;
              int info;
              sgbcon_( &norm, &n, &kl, &ku, pab, &ldab, pipiv,
                &anorm, &rcond, pwork, piwork, &info );

              // lapack indexes are less by one from node indexes ...
              DotNetBlas.AdjustIndicesDown( ipiv );
              return ( info >= 0 ) ? rcond : info;
            }
    }

    public unsafe int SymPDBandFact( int n, int kd,
      FloatDataBlock ab, int ldab )
    {
      fixed ( float* pab = &ab.Data[ab.Offset] )
      {
        int info;
        // Upper storage: ab must hold the kd superdiagonals and the diagonal in rows 0..kd of each
        // column, so ldab is at least kd+1.
        char uplo = 'U';

        spbtrf_( &uplo, &n, &kd, pab, &ldab, &info );
        return info;
      }
    }

    public unsafe int SolveFromSymPDBandFact( int n, int kd, int nrhs,
      FloatDataBlock ab, int ldab, FloatDataBlock b, int ldb )
    {
      fixed ( float* pab = &ab.Data[ab.Offset] )
        fixed ( float* pb = &b.Data[b.Offset] )
        {
          int info;
          char uplo = 'U';

          spbtrs_( &uplo, &n, &kd, &nrhs, pab, &ldab, pb, &ldb, &info );
          return info;
        }
    }

    public unsafe float CondNumberFromSymPDBandFact( int n, int kd,
      FloatDataBlock ab, int ldab, float anorm )
    {
      float[] work = new float[3*n];
      int[] iwork = new int[n];

      fixed ( float* pa = &ab.Data[ab.Offset] )
        fixed ( float* pwork = &work[0] )
          fixed ( int* piwork = &iwork[0] )
          {
            int info;
            float rcond;
            char uplo = 'U';

            spbcon_( &uplo, &n, &kd, pa, &ldab, &anorm, &rcond, pwork, piwork, &info );
            return ( info >= 0 ) ? rcond : info;
          }
    }

    /// <summary>
    /// Overwrite a general real M-by-N matrix C with:
    /// SIDE = 'L'    SIDE = 'R'
    /// TRANS = 'N':      Q * C          C * Q
    /// TRANS = 'T':      Q**T * C       C * Q**T
    /// where Q is a real orthogonal matrix defined as the product of k
    /// elementary reflectors
    ///		Q = H(1) H(2) . . . H(k)
    /// as returned by ?geqrf. Q is of order M if SIDE = 'L' and of order N 
    /// if SIDE = 'R'.
    /// </summary>
    /// 
    /// <param name="side">
    /// = 'L': apply Q or Q**T from the Left
    /// = 'R': apply Q or Q**T from the Right
    /// </param>
    /// 
    /// <param name="trans">
    /// = 'N':  No transpose, apply Q;
    /// = 'T':  Transpose, apply Q**T.
    /// </param>
    /// 
    /// <param name="m">The number of rows of the matrix C. M >= 0.</param>
    /// <param name="n">The number of columns of the matrix C. N >= 0.</param>
    /// <param name="k">
    ///	The number of elementary reflectors whose product defines the matrix Q.
    //  If SIDE = 'L', M >= K >= 0;  if SIDE = 'R', N >= K >= 0.
    /// </param>
    /// 
    /// <param name="a">
    /// <c>FloatDataBlock</c> holding array <c>A</c>.  
    /// A is REAL array, dimension (LDA,K). The i-th column
    // must contain the vector which defines the elementary reflector H(i),
    // for i = 1,2,...,k, as returned by ?geqrf in the first k columns of its 
    // array argument A.
    /// </param>
    /// 
    /// <param name="lda">
    /// The leading dimension of the array <c>A</c>.
    /// If <c>side = 'L'</c>, <c>lda</c> >= <c>max(1,m)</c>; if <c>side = 'R'</c>, 
    /// <c>lda</c> >= <c>max(1,n)</c>.
    /// </param>
    /// 
    /// <param name="tau">
    /// Vector holding the returned value of <c>SolvedFactorize.GeneralQRFact</c>.
    /// <c>tau</c> is a REAL array, dimension (K).  
    /// TAU(i) must contain the scalar factor of the elementary
    /// reflector H(i), as returned by ?geqrf.
    /// </param>
    /// 
    /// <param name="c">
    /// <c>FloatDataBlock</c> holding array <c>C</c>.  On entry, the M-by-N
    /// matrix C.  On exit, C is overwritten by Q*C or Q**T * C or C*Q**T or
    /// C*Q.
    /// </param>
    /// 
    /// <param name="ldc">
    /// The leading dimension of the array <c>c</c>.  <c>ldc >= max(1,m)</c>.
    /// </param>

    public unsafe int MultiplyByQFromQR( char side, char trans, 
      int m, int n, int k, FloatDataBlock a, int lda, FloatDataBlock tau, 
      FloatDataBlock c, int ldc )
    {
      // The workspace is max(m,n) times the block size and is passed as its length, letting the
      // routine run blocked. Example: m=100, n=30 gives 6400 floats.
      int workLength = Math.Max( m, n )*BlockSize;
      float[] work = new float[workLength];
      fixed ( float* pa = &a.Data[ a.Offset ] )
        fixed ( float* pc = &c.Data[ c.Offset ] )
          fixed ( float* ptau = &tau.Data[tau.Offset ] )
            fixed ( float* pwork = &work[0] )
            {
              int info;
              sormqr_( &side, &trans, &m, &n, &k, pa, &lda, ptau, pc, &ldc, 
                pwork, &workLength, &info );
              int rc = info;
              return rc;
            }
    }


    public unsafe int GeneralizedSVD(char jobu, char jobv, char jobq, 
      int m, int n, int p, float[] a, float[] b, int lda, int ldb,
      int ldu, int ldv, int ldq, ref int k, ref int l, 
      float[] alpha, float[] beta, float[] u, float[] v, float[] q )
    {
      // The workspace is max(3n, m, p) + n floats, which covers the generalized SVD driver.
      // Example: m=5, n=4, p=3 gives 16.
      int workLength = Math.Max(3*n, Math.Max(m, p)) + n;
      float[] work = new float[workLength];
      // Every array is pinned at element 0, so u, v and q each need at least one element even when
      // their job flag skips them.
      fixed (float* pWork = &work[0])
        fixed (float* pA = &a[0])
          fixed (float* pB = &b[0])
            fixed (float* pU = &u[0])
              fixed (float* pV = &v[0])
                fixed (float* pQ = &q[0])
                  fixed (float* pAlpha = &alpha[0])
                    fixed (float* pBeta = &beta[0])
                      fixed (int* pK = &k)
                        fixed (int* pL = &l)
                        {
                          int info = 0;
                          sggsvd_(&jobu, &jobv, &jobq, &m, &n, &p, pK, pL, pA, &lda,
                            pB, &ldb, pAlpha, pBeta, pU, &ldu, pV, &ldv, pQ, &ldq,
                            pWork, &workLength, &info);
                          int rc = info;
                          return rc;
                        }
    }

    /// <summary>
    /// Compute the inverse of a packed (using symmetric storage mode) triangular
    /// matrix A.
    /// </summary>
    /// <param name="n">The order of the matrix A.  N >= 0.</param>
    /// <param name="ap">
    /// <c>FloatDataBlock</c> holding the vector of dimension (N*(N+1)/2);
    /// On entry, the upper or lower triangular matrix A, packed
    /// columnwise in a linear array.  The j-th column of A is stored in the
    /// array AP as follows:
    /// if uplo = 'U', AP(i + (j-1)*j/2) = A(i,j) for 1&lt;=i&lt;=j;
    /// if uplo = 'L', 
    ///  AP(i + (j-1)*(2*n-j)/2) = A(i,j) for j&lt;=i&lt;=n.
    /// On exit, the (triangular) inverse of the original matrix, in the same
    /// upper or lower triangular packed storage format.
    /// </param>
    public unsafe int InverseOfPackedUpperTriSystem( int n, FloatDataBlock ap )
    {
      fixed ( float* pAp = &ap.Data[ap.Offset] )
      {
        int info;
        char uplo = 'U';
        // diag 'N' means the diagonal is read from ap; info greater than zero reports the 1-based
        // index of a zero diagonal, in which case the inverse is not computed.
        char diag = 'N';
        stptri_( &uplo, &diag, &n, pAp, &info );
        int rc = info;
        return rc;
      }
    }

    /// <summary>
    /// Solves a packed (using symmetric storage mode) upper triangular system of
    /// linear equations, AX = B.
    /// </summary>
    /// <param name="n">The order of the matrix A.  N >= 0.</param>
    /// <param name="nrhs">
    /// The number of right hand side vectors, i.e., the number of columns of
    /// the input matrix X.  nrhs >= 0.
    /// </param>
    /// <param name="ap">
    /// <c>FloatDataBlock</c> holding the vector of dimension (N*(N+1)/2);
    /// On entry, the upper or lower triangular matrix A, packed
    /// columnwise in a linear array.  The j-th column of A is stored in the
    /// array AP as follows:
    /// if uplo = 'U', AP(i + (j-1)*j/2) = A(i,j) for 1&lt;=i&lt;=j;
    /// if uplo = 'L', 
    ///  AP(i + (j-1)*(2*n-j)/2) = A(i,j) for j&lt;=i&lt;=n.
    /// </param>
    /// <param name="b">
    /// <c>FloatDataBlock</c> holding <c>N-by-NRHS</c> right hand sides, B.
    /// On exit, the <c>n-by-nrhs</c> solution matrix X.
    /// </param>
    /// <param name="ldb">
    /// The leading dimension of the array BP. <c>ldb>=max(1,n)</c>.
    /// </param>
    public unsafe int SolvePackedUpperTriSystem( int n, int nrhs,
      FloatDataBlock ap, FloatDataBlock b, int ldb )
    {
      fixed ( float* pAp = &ap.Data[ap.Offset] )
        fixed ( float* pB = &b.Data[b.Offset] )
        {
          int info;
          char uplo = 'U';
          char trans = 'N';
          char diag = 'N';
          stpsv_( &uplo, &trans, &diag, &n, &nrhs, pAp, pB, &ldb, &info );
          int rc = info;
          return rc;
         }
      }

    /// <summary>
    /// Solves a packed (using symmetric storage mode) lower triangular system of
    /// linear equations, AX = B.
    /// </summary>
    /// <param name="n">The order of the matrix A.  N >= 0.</param>
    /// <param name="nrhs">
    /// The number of right hand side vectors, i.e., the number of columns of
    /// the input matrix X.  nrhs >= 0.
    /// </param>
    /// <param name="ap">
    /// <c>FloatDataBlock</c> holding the vector of dimension (N*(N+1)/2);
    /// On entry, the upper or lower triangular matrix A, packed
    /// columnwise in a linear array.  The j-th column of A is stored in the
    /// array AP as follows:
    /// if uplo = 'U', AP(i + (j-1)*j/2) = A(i,j) for 1&lt;=i&lt;=j;
    /// if uplo = 'L', 
    ///  AP(i + (j-1)*(2*n-j)/2) = A(i,j) for j&lt;=i&lt;=n.
    /// </param>
    /// <param name="b">
    /// <c>FloatDataBlock</c> holding <c>N-by-NRHS</c> right hand sides, B.
    /// On exit, the <c>n-by-nrhs</c> solution matrix X.
    /// </param>
    /// <param name="ldb">
    /// The leading dimension of the array BP. <c>ldb>=max(1,n)</c>.
    /// </param>
    public unsafe int SolvePackedLowerTriSystem( int n, int nrhs,
      FloatDataBlock ap, FloatDataBlock b, int ldb )
    {
      fixed ( float* pAp = &ap.Data[ap.Offset] )
        fixed ( float* pB = &b.Data[b.Offset] )
        {
          int info;
          char uplo = 'U';
          // This applies the transpose of the upper-packed matrix, which equals solving with the
          // lower triangle when the data is stored upper-packed.
          char trans = 'T';
          char diag = 'N';
          stpsv_( &uplo, &trans, &diag, &n, &nrhs, pAp, pB, &ldb, &info );
          int rc = info;
          return rc;
         }
      }

    /// <summary>
    /// Computes the inverse of a packed (using symmetric storage mode) lower 
    /// triangular matrix A.
    /// </summary>
    /// <param name="n">The order of the matrix A. N >= 0.</param>
    /// <param name="ap">
    /// <c>FloatDataBlock</c> holding the vector of dimension (N*(N+1)/2);
    /// On entry, the upper or lower triangular matrix A, packed
    /// columnwise in a linear array.  The j-th column of A is stored in the
    /// array AP as follows:
    /// if uplo = 'U', AP(i + (j-1)*j/2) = A(i,j) for 1&lt;=i&lt;=j;
    /// if uplo = 'L', 
    ///  AP(i + (j-1)*(2*n-j)/2) = A(i,j) for j&lt;=i&lt;=n.
    /// </param>
    public unsafe int InverseOfPackedLowerTriSystem( int n, FloatDataBlock ap )
    {
      fixed ( float* pAp = &ap.Data[ap.Offset] )
      {
        int info;
        // The packed data is read as an upper triangle here as well, so a lower matrix must be
        // supplied in transposed upper packing.
        char uplo = 'U';
        char diag = 'N';
        stptri_( &uplo, &diag, &n, pAp, &info );
        int rc = info;
        return rc;
      }
    }

    /// <summary>
    /// Computes the condition number of a packed (using symmetric storage mode) 
    /// triangular matrix A of order N.
    /// </summary>
    /// <param name="norm">
    /// Specifies the value to be used in the condition number estimation:
    /// = '1' or 'O':  1-norm; = 'I':  infinity-norm.
    /// </param>
    /// <param name="n">The order of the matrix A. N >= 0.</param>
    /// <param name="ap">
    /// <c>FloatDataBlock</c> holding the vector of dimension (N*(N+1)/2);
    /// On entry, the upper or lower triangular matrix A, packed
    /// columnwise in a linear array.  The j-th column of A is stored in the
    /// array AP as follows:
    /// if uplo = 'U', AP(i + (j-1)*j/2) = A(i,j) for 1&lt;=i&lt;=j;
    /// if uplo = 'L', 
    ///  AP(i + (j-1)*(2*n-j)/2) = A(i,j) for j&lt;=i&lt;=n.
    /// </param>
    /// <returns>
    /// The reciprocal of the condition number of the matrix.
    /// Note that if the result of this function is 0, the matrix is singular.
    /// This function returns j if the j-th argument had an illegal value.
    /// </returns>

    public unsafe float ConditionNumOfPackedLowerTriMat( char norm, int n,
      FloatDataBlock ap )
    {
      float[] work = new float[3*n];
      int[] iwork = new int[n];

      fixed ( float* pAp = &ap.Data[ap.Offset] )
        fixed ( float* pWork = &work[0] )
          fixed ( int* pIWork = &iwork[0] )
          {
            char uplo = 'U';
            char diag = 'N';
            int info;
            float resid;

            stpcon_( &norm, &uplo, &diag, &n, pAp, &resid, pWork, pIWork, &info );

            // A negative info is flipped to a positive argument index. A result above 1 therefore
            // means an error, since a real reciprocal condition number never exceeds 1.
            float rc = ( info >= 0 ) ? resid : -info;
            return rc;
          }
    }

    /// <summary>
    /// Computes the condition number of a packed (using symmetric storage mode) 
    /// triangular matrix A of order N.
    /// </summary>
    /// <param name="norm">
    /// Specifies the value to be used in the condition number estimation:
    /// = '1' or 'O':  1-norm; = 'I':  infinity-norm.
    /// </param>
    /// <param name="n">The order of the matrix A. N >= 0.</param>
    /// <param name="ap">
    /// <c>FloatDataBlock</c> holding the vector of dimension (N*(N+1)/2);
    /// On entry, the upper or lower triangular matrix A, packed
    /// columnwise in a linear array.  The j-th column of A is stored in the
    /// array AP as follows:
    /// if uplo = 'U', AP(i + (j-1)*j/2) = A(i,j) for 1&lt;=i&lt;=j;
    /// if uplo = 'L', 
    ///  AP(i + (j-1)*(2*n-j)/2) = A(i,j) for j&lt;=i&lt;=n.
    /// </param>
    /// <returns>
    /// The reciprocal of the condition number of the matrix.
    /// Note that if the result of this function is 0, the matrix is singular.
    /// This function returns j if the j-th argument had an illegal value.
    /// </returns>
    public unsafe float ConditionNumOfPackedUpperTriMat( char norm, int n,
      FloatDataBlock ap )
    {
      float[] work = new float[3*n];
      int[] iwork = new int[n];

      fixed ( float* pAp = &ap.Data[ap.Offset] )
        fixed ( float* pWork = &work[0] )
          fixed ( int* pIWork = &iwork[0] )
          {
            char uplo = 'U';
            char diag = 'N';
            int info;
            float resid;

            stpcon_( &norm, &uplo, &diag, &n, pAp, &resid, pWork, pIWork, &info );
            float rc = ( info >= 0 ) ? resid : -info;

            return rc;
          }
    }

    public int GeneralEigDecomp( char balance, char jobvl, char jobvr, char sense, 
      int n, DoubleDataBlock a, int lda,
      DoubleDataBlock wr, DoubleDataBlock wi, 
      DoubleDataBlock vl, int ldvl, DoubleDataBlock vr, int ldvr, 
      DoubleDataBlock rconde, DoubleDataBlock rcondv )
    {
      unsafe
      {
        // The double overload mirrors the single version: n*(n+8) work, 2n ints, and the same
        // compaction of eigenvalues on partial convergence.
        int workSpaceLen = n*(n + 8);
        double [] work = new double [workSpaceLen];
        int iworkSpaceLen = 2*n;
        int [] iwork = new int[iworkSpaceLen];
        int ilo, ihi;
        double [] scale = new double[n];
        double abnrm;
        int info;
        fixed ( double* pa = &a.Data[a.Offset] )
          fixed ( double* pwr = &wr.Data[ wr.Offset ] )
            fixed ( double* pwi = &wi.Data[ wi.Offset ] )
              fixed ( double* pvr = &vr.Data[ vr.Offset ] )
                fixed ( double* pvl = &vl.Data[ vl.Offset ] )
                  fixed ( double* prce = &rconde.Data[ rconde.Offset ] )
                    fixed ( double* prcv = &rcondv.Data[ rcondv.Offset ] )
                      fixed ( double* pwork = &work[0] )
                        fixed ( double* pscale = &scale[0] )
                          fixed ( int* piwork = &iwork[0] )
                            dgeevx_( &balance, &jobvl, &jobvr, &sense,
                              &n, pa, &lda,
                              pwr, pwi,
                              pvl, &ldvl, pvr, &ldvr, 
                              &ilo, &ihi, pscale, &abnrm, prce, prcv,
                              pwork, &workSpaceLen, piwork, &info );
        int rc = info;
        if ( info > 0 )
        {
          // As above, the converged values start at zero-based index info of each block.
          int src = wr.Offset + info;
          int srcImag = wi.Offset + info;
          int dest = wr.Offset + ilo - 1;
          int destImag = wi.Offset + ilo - 1;
          for ( int i = 0; i < n - info; i++ )
          {
            wr.Data[dest + i] = wr.Data[src + i];
            wi.Data[destImag + i] = wi.Data[srcImag + i];
          }
          // The count covers the leading valid eigenvalues: ilo-1 from balancing plus the n-info
          // that converged.
          rc = ilo - 1 + n - info;
        }

        return rc;
      }
    }

    public int SymmetricPackedEigDecomp( char jobz, char range,
      int n, DoubleDataBlock ap, double vl, double vu, int il, int iu, 
      double abstol, DoubleDataBlock w, DoubleDataBlock z, int ldz, 
      int [] ifail )
    {
      // This uses the same 8n and 5n workspace sizes and upper packing as the single overload, and
      // m is likewise dropped.
      int workSpaceLen = 8*n;
      double[] work = new double[workSpaceLen];

      int iworkSpaceLen = 5*n;
      int[] iwork = new int[iworkSpaceLen];
      int m, rc;
      char UPLO = 'U';
      unsafe
      {
        fixed ( double* pap = &ap.Data[ap.Offset] )
          fixed ( double* pw = &w.Data[ w.Offset ] )
            fixed ( double* pz = &z.Data[ z.Offset ] )
              fixed ( double* pwork = &work[0] )
                fixed ( int* pifail = &ifail[0] )
                  fixed ( int* piwork = &iwork[0] )
                    dspevx_( &jobz, &range, &UPLO, &n, pap, &vl, &vu, &il, &iu, 
                      &abstol, &m, pw, pz, &ldz, 
                      pwork, piwork, pifail, &rc );
      }
      return rc;
    }

    public int TriDiagLUFact( int n, DoubleDataBlock dl, 
      DoubleDataBlock d, DoubleDataBlock du, DoubleDataBlock du2, 
      int[] ipvt )
    {
      unsafe
      {
        fixed ( double* pdl = &dl.Data[ dl.Offset ] )
          fixed ( double* pd = &d.Data[ d.Offset ] )
            fixed ( double* pdu = &du.Data[ du.Offset ] )
              fixed ( double* pdu2 = &du2.Data[ du2.Offset ] )
                fixed ( int* pipvt = &ipvt[0] )
                {
                  int info;
                  sgttrf_( &n, pdl, pd, pdu, pdu2, pipvt, &info );

                  // lapack indexes are less by one from node indexes ...
                  DotNetBlas.AdjustIndicesDown( ipvt );

                  int rc = info;
                  return rc;
                }
      }
    }

    public int SolveTriDiagFromLUFact( int n, int nrhs, DoubleDataBlock dl, 
      DoubleDataBlock d, DoubleDataBlock du, DoubleDataBlock du2, 
      int [] ipvt, DoubleDataBlock b, int ldb )
    {
      // lapack indexes are less by one from node indexes ...
      DotNetBlas.AdjustIndicesUp( ipvt );

      unsafe
      {
        fixed ( double* pdl = &dl.Data[ dl.Offset ] )
          fixed ( double* pd = &d.Data[ d.Offset ] )
            fixed ( double* pdu = &du.Data[ du.Offset ] )
              fixed ( double* pdu2 = &du2.Data[ du2.Offset ] )
                fixed ( double* pb = &b.Data[ b.Offset ] )
                  fixed ( int* pipvt = &ipvt[0] )
                  {
                    int info;
                    char t = 'N';
                    sgttrs_( &t, &n, &nrhs, pdl, pd, pdu, pdu2, pipvt, 
                      pb, &ldb, &info );

                    // The pivots return to 0-based so the caller's ipvt stays in the same
                    // convention as after the factorization.
                    DotNetBlas.AdjustIndicesDown( ipvt );
                    int rc = info;
                    return rc;
                  }
      }
    }

    /// <summary>
    /// The single-precision helpers below forward their pointers unchanged to the native entry
    /// points. All arguments are passed by pointer, following the Fortran calling convention.
    /// </summary>
    private static unsafe void SingleGeneralEigExpert(
      char*  balanc,
      char*  jobvl,
      char*  jobvr,
      char*  sense,
      int*   n,
      float* a,
      int*   lda,
      float* wr,
      float* wi,
      float* vl,
      int*   ldvl,
      float* vr,
      int*   ldvr,
      int*   ilo,
      int*   ihi,
      float* scale,
      float* abnrm,
      float* rconde,
      float* rcondv,
      float* work,
      int*   lwork,
      int*   iwork,
      int*   info)
    {
      NativeSingleGeneralEigExpert(
        balanc,
        jobvl,
        jobvr,
        sense,
        n,
        a,
        lda,
        wr,
        wi,
        vl,
        ldvl,
        vr,
        ldvr,
        ilo,
        ihi,
        scale,
        abnrm,
        rconde,
        rcondv,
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

    private static unsafe void SinglePackedSymmetricEigExpert(
      char*  jobz,
      char*  range,
      char*  uplo,
      int*   n,
      float* ap,
      float* vl,
      float* vu,
      int*   il,
      int*   iu,
      float* abstol,
      int*   m,
      float* w,
      float* z,
      int*   ldz,
      float* work,
      int*   iwork,
      int*   ifail,
      int*   info)
    {
      NativeSinglePackedSymmetricEigExpert(
        jobz,
        range,
        uplo,
        n,
        ap,
        vl,
        vu,
        il,
        iu,
        abstol,
        m,
        w,
        z,
        ldz,
        work,
        iwork,
        ifail,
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

    private static unsafe void SingleScaledVectorAdd(
      int*   n,
      float* alpha,
      float* x,
      int*   incx,
      float* y,
      int*   incy)
    {
      NativeSingleScaledVectorAdd(n, alpha, x, incx, y, incy);
    }

    private static unsafe void SinglePackedSymmetricProduct(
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
      NativeSinglePackedSymmetricProduct(uplo, n, alpha, ap, x, incx, beta, y, incy);
    }

    private static unsafe void SingleBandedProduct(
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
      NativeSingleBandedProduct(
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

    private static unsafe float SingleDotProduct(
      int*   n,
      float* x,
      int*   incx,
      float* y,
      int*   incy)
    {
      return NativeSingleDotProduct(n, x, incx, y, incy);
    }
  }
}
