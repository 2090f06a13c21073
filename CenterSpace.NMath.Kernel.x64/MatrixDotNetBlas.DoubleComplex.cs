using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;

namespace CenterSpace.NMath.Kernel
{
  public unsafe partial class MatrixDotNetBlas : KernelBase, IMatrixKernel
  {
    /// <summary>
    /// Computes the eigenvalues and, optionally, the left and/or right eigenvectors
    /// of a general square matrix.
    /// </summary>
    /// <param name="n">The number of rows and columns in the square matrix.</param>
    /// <param name="a">A <see cref="NMath.Core.DoubleComplexDataBlock"/> set to
    /// a square matrix of size <c>n</c> by <c>n</c>.</param>
    /// <param name="lda">The leading dimension of <paramref name="a"/></param>
    /// <param name="w">A <see cref="NMath.Core.DoubleComplexDataBlock"/> of length
    /// <c>n</c> containg the eigenvalues on return</param>
    /// <param name="vl">A left eigenvector, if requested</param>
    /// <param name="ldvl">The leading dimension of <paramref name="vl"/> </param>
    /// <param name="vr">A right eigenvector, if requested</param>
    /// <param name="ldvr">The leading dimension of <paramref name="vr"/> </param>
    /// <returns>The return value <c>info</c> is
    /// <list type="bullet">
    /// <item><description><c>info = 0</c>, successful exit</description></item>
    /// <item><description><c>info = -n</c>, the <c>n</c>-th argument has an
    /// illegal value</description></item>
    /// <item><description>otherwise, the converged eigenvalues are moved to the
    /// front of <paramref name="w"/> and their count is returned.
    /// </description></item></list></returns>
    /// <remarks>
    /// = 'N': Do not maintain the right eigenvectors.
    /// = 'V': Maintain the right eigenvectors.
    /// </remarks>
    public int GeneralEigDecomp(char balance, char jobvl, char jobvr, char sense,
                                int n, DoubleComplexDataBlock a, int lda,
                                DoubleComplexDataBlock w, DoubleComplexDataBlock vl,
                                int ldvl, DoubleComplexDataBlock vr, int ldvr,
                                DoubleDataBlock rconde, DoubleDataBlock rcondv)
    {
      // This work buffer holds 2 * (n + 1) doubles. For n = 4 that is 10.
      int length = 2 * (n + 1);
      double[] work = new double[length];
      Int32 ilo, ihi;

      double[] rwork = new double[n];
      double abnrm;
      Int32 geevInfo;

      fixed (DoubleComplex* _a = &a.Data[a.Offset])
      {
        fixed (DoubleComplex* _w = &w.Data[w.Offset])
        {
          fixed (DoubleComplex* _vr = &vr.Data[vr.Offset])
          {
            fixed (DoubleComplex* _vl = &vl.Data[vl.Offset])
            {
              fixed (double* _rconde = &rconde.Data[rconde.Offset])
              {
                fixed (double* _rcondv = &rcondv.Data[rcondv.Offset])
                {
                  fixed (double* _work = &work[0])
                  {
                    fixed (double* _rwork = &rwork[0])
                    {
                      zgeevx(&balance, &jobvl, &jobvr, &sense,
                                        &n, _a, &lda, _w, _vl, &ldvl, _vr,
                                        &ldvr, &ilo, &ihi, _rwork, &abnrm,
                                        _rconde, _rcondv, _work, &length, &geevInfo);

                      // A negative status names the bad argument and passes through unchanged,
                      // before any compaction of w is done.
                      if (geevInfo < 0)
                      {
                        return geevInfo;
                      }

                      if (geevInfo > 0)
                      {
                        // ?GEEVX reports a positive info as one-based: elements info through n-1
                        // of w (zero-based) hold the eigenvalues that converged. Those n - info
                        // values are moved down to start at zero-based index ilo - 1 past the
                        // block offset. For example, with n = 5, info = 3 and ilo = 1, w[3..4] is
                        // copied to w[0..1].
                        for (int j = 0, r = w.Offset + geevInfo, s = w.Offset + ilo - 1; j < n - geevInfo; ++j)
                        {
                          w.Data[s + j] = w.Data[r + j];
                        }

                        // The count returned is ilo - 1 + n - info, which is the number of leading
                        // entries of w the caller may read. In the example above, 0 + 5 - 3 gives
                        // 3.
                        return ilo - 1 + n - geevInfo;
                      }
                      return geevInfo;
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Computes selected eigenvalues and, optionally, eigenvectors of a Hermitian
    /// matrix in packed storage.
    /// </summary>
    /// <param name="jobz">[ 'N'  /  'V' ] Default: jobz = "V".
    /// =N:No vectors should be computed.
    /// =V:Eigenvectors should be computed.</param>
    /// <param name="range">Which eigenvalues are to be found.</param>
    /// <param name="n">The order of the matrix A.  <code>n &gt;= 0</code>.</param>
    /// <param name="ap">A <see cref="NMath.Core.DoubleComplexDataBlock"/>
    /// of length <c>n * (n + 1) /2)</c> containing the packed upper triangular
    /// part of matrix A.</param>
    /// <param name="vl">Lower bound of the interval to be searched for eigenvalues,
    /// if <c>range = 'V'</c>.</param>
    /// <param name="vu">Upper bound of the interval to be searched for eigenvalues,
    /// if <c>range = 'V'</c>.</param>
    /// <param name="il">Index of smallest eigenvalue, if <code>range = 'I'</code>.</param>
    /// <param name="iu">Index of largest eigenvalue, if <c>range = 'I'</c>.  The
    /// <code>i</code>th largest eigenvalue <code>1 &lt;= il &lt;= iu &lt;= n</code>.</param>
    /// <param name="abstol">The absolute error tolerance for the eigenvalues.</param>
    /// <param name="w">A <see cref="NMath.Core.DoubleDataBlock"/>
    /// of length <code>n</code>.  The eigenvalues of matrix A.</param>
    /// <param name="z">A <see cref="NMath.Core.DoubleComplexDataBlock"/>
    /// of dimension <code>ldz * m</code>.</param>
    /// <param name="ldz">The leading dimension for the array of eigenvectors
    /// <paramref name="z"/>.  <code>ldz</code> &gt;= 1, and if
    /// <code>ldz &gt; 1</code>, <code>ldz &gt;= n</code>.</param>
    /// <param name="ifail">A <see cref="System.Int32"/>[] of length <code>n</code>.
    /// </param>
    /// <returns>Returns 0
    /// if there are no errors.</returns>
    /// <remarks>The underlying LAPACK routine is ZHPEVX in this wrapper.</remarks>
    public int SymmetricPackedEigDecomp(
            char jobz, char range, int n, DoubleComplexDataBlock ap,
            double vl, double vu, int il, int iu, double abstol,
            DoubleDataBlock w, DoubleComplexDataBlock z, int ldz, int[] ifail)
    {
      // Workspace sizes are 5n integers and 7n reals, and ifail must hold n entries.
      int[] iwork = new int[5 * n];
      double[] rwork = new double[7 * n];
      int m, info;
      char _uplo = 'U';
      fixed (DoubleComplex* _ap = &ap.Data[ap.Offset])
      {
        fixed (DoubleComplex* _z = &z.Data[z.Offset])
        {
          fixed (double* _w = &w.Data[w.Offset])
          {
            fixed (double* _rwork = &rwork[0])
            {
              fixed (int* _ifail = &ifail[0], _iwork = &iwork[0])
              {
                hpevx(&jobz, &range, &_uplo, &n, _ap,
                      &vl, &vu, &il, &iu, &abstol, &m,
                      _w, _z, &ldz, _rwork, _iwork, _ifail,
                      &info);
              }
              // The number of eigenvalues found, m, is not returned. Only the status is.
              return info;
            }
          }
        }
      }
    }



    public void LowerTriangularProduct(int n, DoubleComplexDataBlock ap,
                                        int incap, DoubleComplexDataBlock x, int incx,
                                        DoubleComplexDataBlock y)
    {
      fixed (DoubleComplex* _y = &y.Data[y.Offset])
      {
        int _incap;
        int _incx;
        int _incy = 1;
        int rowStart = 0;
        int k = 0;
        // Row k of the packed lower triangle has k + 1 entries, and each y element is a dot
        // product of that row with x. The increment passed as _incy also serves as the element
        // count, so it is 1 on the first row and grows by one on each row.
        for (DoubleComplex* y0 = _y; k < n; ++y0, ++_incy, ++k)
        {
          // The start of row k in packed storage is 0 + 1 + ... + k. The running sum gives 0, 1,
          // 3, 6 for k = 0 to 3, so row 3 starts at packed element 6.
          rowStart += k;
          // The first packed element of the row is resolved for the stride incap. Passing the row
          // length lets DotNetBlas.AdjustVectorOffset handle a negative stride.
          _incap = DotNetBlas.AdjustVectorOffset(_incy, incap, ap.Offset + rowStart * incap);
          // x is always read from its first logical element, with only the length and stride
          // affecting where that element lies.
          _incx = DotNetBlas.AdjustVectorOffset(_incy, incx, x.Offset);
          fixed (DoubleComplex* _x = &x.Data[_incx],
                  _ap = &ap.Data[_incap])
          {
            // The unconjugated dot product is used. Its count argument is _incy, the current row
            // length.
            dotu(y0, &_incy, _ap, &incap, _x, &incx);
          }
        }
      }
    }

    public void PackedMakeDiagonalReal(int n, DoubleComplexDataBlock m, int incm)
    {
      fixed (DoubleComplex* _m = &m.Data[m.Offset])
      {
        DoubleComplex* _md = _m;

        // for each row along the diagonal...
        for (int i = 0; i < n; _md += (i + 2) * incm, ++i)
        {
          // set the imaginary parts of the diagonal to 0
          _md->Imag = 0;
        }
      }
    }

    /// <summary>
    /// Set the (complex) diagonal of the Hermitian matrix in <c>m</c> to be real.
    /// </summary>
    /// <param name="n">The number of rows and columns in the square matrix.</param>
    /// <param name="m">The <see cref="DoubleComplexDataBlock"/> holding the square
    /// matrix data.</param>
    /// <param name="incm">The stride of the element's of <paramref name="m"/> data array.
    /// </param>
    /// <param name="hb">The number of subdiagonals.</param>
    public void BandedMakeDiagonalReal(int n, DoubleComplexDataBlock m, int incm, int hb)
    {
      fixed (DoubleComplex* _m = &m.Data[m.Offset])
      {
        DoubleComplex* _md = _m;

        // fast forward to the diagonal...
        _md += hb * incm;

        // for each row along the diagonal...
        for (int i = 0; i < n; ++i, _md += (hb + 1) * incm)
        {
          // set the imaginary part of the diagonal to 0
          _md->Imag = 0;
        }
      }
    }

    //--------------------------------------------------------------------
    // TriDiagonal Fact
    // --------------------------------------------------------------------
    /// <summary>
    /// Computes an LU factorization of a Hermitian tridiagonal matrix <code>A</code>,
    /// using partial pivoting with row interchanges.
    /// </summary>
    /// <param name="n">The number of rows and columns in the matrix.</param>
    /// <param name="dl">A <see cref="NMath.Core.DoubleComplexDataBlock"/> containing
    /// the lower diagonal of the matrix.</param>
    /// <param name="d">A <see cref="NMath.Core.DoubleComplexDataBlock"/> containing
    /// the main diagonal of the matrix.</param>
    /// <param name="du">A <see cref="NMath.Core.DoubleComplexDataBlock"/> containing
    /// the upper diagonal of the matrix.</param>
    /// <param name="du2">A <see cref="NMath.Core.DoubleComplexDataBlock"/> containing
    /// the superdiagonal of the matrix.</param>
    /// <param name="ipvt">An <see cref="System.Int32"/> array containing then pivot indices,
    /// such that <code>i</code>th row was interchanged with the <code>ipvt</code>th row.
    /// </param>
    /// <returns>The return value, <c>info</c>, indicates the success of the LAPACK routine.
    /// A value of 0 indicates a successful return; <c>i &gt; 0</c> indicates <c>u(i,i)</c>
    /// is exactly 0 (so the matrix <code>A</code> is singular and the factorization is
    /// never used for a solution); <c>i &lt; 0</c> indicates the <c>i</c>th function
    /// argument is had an illegal value.</returns>
    /// <remarks>> This function is the the interface to the equivalent LAPACK
    /// function <c>ZGTTRF</c>.  For detailed
    /// information about the function argumentation and the underlying
    /// algorithm, please refer to the LAPACK documentation.</remarks>
    public int TriDiagLUFact(int n, DoubleComplexDataBlock dl, DoubleComplexDataBlock d,
                             DoubleComplexDataBlock du, DoubleComplexDataBlock du2,
                             Int32[] ipvt)
    {
      fixed (DoubleComplex* _dl = &dl.Data[dl.Offset])
        fixed (DoubleComplex* _d = &d.Data[d.Offset])
          fixed (DoubleComplex* _du = &du.Data[du.Offset])
            fixed (DoubleComplex* _du2 = &du2.Data[du2.Offset])
              fixed (Int32* _ipvt = &ipvt[0])
              {

                Int32 _info;

                gttrf(&n, _dl, _d, _du, _du2, _ipvt, &_info);

                DotNetBlas.AdjustIndicesDown(ipvt);

                return _info;
              }
    }

    //--------------------------------------------------------------------
    // SolveTriDiag
    //-------------------------------------------------------------------
    /// <summary>
    /// Solves a general tridiagonal system of linear equations <code>AX = B</code>.
    /// </summary>
    /// <param name="n">The number of rows and columns in the matrix <code>A</code>.</param>
    /// <param name="nrhs">The number of right hand side vectors.</param>
    /// <param name="dl">A <see cref="NMath.Core.DoubleComplexDataBlock"/> containing
    /// the lower diagonal of the matrix.</param>
    /// <param name="d">A <see cref="NMath.Core.DoubleComplexDataBlock"/> containing
    /// the main diagonal of the matrix.</param>
    /// <param name="du">A <see cref="NMath.Core.DoubleComplexDataBlock"/> containing
    /// the upper diagonal of the matrix.</param>
    /// <param name="du2">A <see cref="NMath.Core.DoubleComplexDataBlock"/> containing
    /// the superdiagonal of the matrix.</param>
    /// <param name="ipvt">An <see cref="System.Int32"/> array containing then pivot indices,
    /// such that <code>i</code>th row was interchanged with the <code>ipvt</code>th row.
    /// </param>
    /// <param name="b">Upon entering, <code>B</code> contains the right hand side matrix,
    /// <code>m * nrhs</code>.  On a successful return, <code>B</code> is overwritten with
    /// the solution matrix <code>X</code>.</param>
    /// <param name="ldb">The leading dimension of <paramref name="b"/>.</param>
    /// <returns>The return value, <c>info</c>, indicates the success of the LAPACK routine.
    /// A value of 0 indicates a successful return; <c>&lt; 0</c> indicates the <c>info</c>th
    /// argument had an illgeal value.</returns>
    /// <remarks>> This function is the the interface to the equivalent LAPACK
    /// function <c>ZGTTRS</c>.  For detailed
    /// information about the function argumentation and the underlying
    /// algorithm, please refer to the LAPACK documentation.</remarks>
    public int SolveTriDiagFromLUFact(int n, int nrhs, DoubleComplexDataBlock dl,
                                      DoubleComplexDataBlock d, DoubleComplexDataBlock du,
                                      DoubleComplexDataBlock du2, Int32[] ipvt,
                                      DoubleComplexDataBlock b, int ldb)
    {
      // Adjust the pivot indices back up for next LAPACK call
      DotNetBlas.AdjustIndicesUp(ipvt);

      fixed (DoubleComplex* _dl = &dl.Data[dl.Offset])
        fixed (DoubleComplex* _d = &d.Data[d.Offset])
          fixed (DoubleComplex* _du = &du.Data[du.Offset])
            fixed (DoubleComplex* _du2 = &du2.Data[du2.Offset])
              fixed (DoubleComplex* _b = &b.Data[b.Offset])
                fixed (Int32* _ipvt = &ipvt[0])
                {
                  Int32 _info;

                  char _transp = 'N';

                  gttrs(&_transp, &n, &nrhs, _dl, _d, _du, _du2,
                        _ipvt, _b, &ldb, &_info);

                  DotNetBlas.AdjustIndicesDown(ipvt);

                  return _info;
                }
    }

    //--------------------------------------------------------------------
    // ConditionNumber
    //--------------------------------------------------------------------
    /// <summary>
    /// Calculates the reciprocal of the condition number of a real general
    /// tridiagonal matrix using the LU matrix factorization computed by
    /// <see cref="NMath.Kernel.MatrixDotNetBlas.TriDiagLUFact"/>.
    /// </summary>
    /// <param name="norm">
    /// Indicates the norm to use in calculating the condition number.  A value of '1'
    /// or 'O' indicates that the 1-norm is used.
    /// </param>
    /// <param name="n">The number of rows and columns in the tridiagonal matrix.</param>
    /// <param name="dl">A <see cref="NMath.Core.DoubleComplexDataBlock"/> containing the
    /// lower diagonal of the matrix as computed by 
    /// <see cref="NMath.Kernel.MatrixDotNetBlas.TriDiagLUFact"/>.
    /// </param>
    /// <param name="d">A <see cref="NMath.Core.DoubleComplexDataBlock"/> containing the
    /// main diagonal of the matrix as computed by 
    /// <see cref="NMath.Kernel.MatrixDotNetBlas.TriDiagLUFact"/>.
    /// </param>
    /// <param name="du">A <see cref="NMath.Core.DoubleComplexDataBlock"/> containing the
    /// the upper diagonal of the matrix as computed by 
    /// <see cref="NMath.Kernel.MatrixDotNetBlas.TriDiagLUFact"/>.
    /// </param>
    /// <param name="du2">A <see cref="NMath.Core.DoubleComplexDataBlock"/> containing the
    /// second upper diagonal of the matrix as computed by 
    /// <see cref="NMath.Kernel.MatrixDotNetBlas.TriDiagLUFact"/>.
    /// </param>
    /// <param name="ipvt">
    /// An <see cref="System.Int32"/> array containing then pivot indices as computed by
    /// <see cref="NMath.Kernel.MatrixDotNetBlas.TriDiagLUFact"/>.
    /// </param>
    /// <param name="anorm">
    /// The <c>1</c>-norm of the <b>original</b> matrix.
    /// </param>
    /// <remarks>This function is the the interface to the equivalent LAPACK
    /// function <c>ZGTCON</c>.  For detailed information about the function
    /// argumentation and the underlying code, please refer to the LAPACK
    /// documentation.
    /// </remarks>
    public double CondNumberFromTriDiagLU(char norm, int n,
                                          DoubleComplexDataBlock dl, DoubleComplexDataBlock d,
                                          DoubleComplexDataBlock du, DoubleComplexDataBlock du2,
                                          Int32[] ipvt, double anorm)
    {

      // Adjust the pivot indices back up for next LAPACK call
      DotNetBlas.AdjustIndicesUp(ipvt);
      Int32 _info;
      double _rcond;

      fixed (Int32* _ipvt = &ipvt[0])
        fixed (DoubleComplex* _dl = &dl.Data[dl.Offset])
          fixed (DoubleComplex* _d = &d.Data[d.Offset])
            fixed (DoubleComplex* _du = &du.Data[du.Offset])
              fixed (DoubleComplex* _du2 = &du2.Data[du2.Offset])
              {
                gtcon(&norm, &n, _dl, _d, _du, _du2, _ipvt,
                      &anorm, &_rcond, &_info);
                DotNetBlas.AdjustIndicesDown(ipvt);

                return (_info < 0) ? _info : _rcond;
              }
    }

    public int SymPDTriDiagFact(int n, DoubleDataBlock d, DoubleComplexDataBlock e)
    {
      fixed (double* _d = &d.Data[d.Offset])
        fixed (DoubleComplex* _e = &e.Data[e.Offset])
        {
          Int32 _info;

          pttrf(&n, _d, _e, &_info);
          return _info;
        }
    }

    public int SolveSymPDTriDiagFromFact(int n, int nrhs, DoubleDataBlock d,
                                          DoubleComplexDataBlock e, DoubleComplexDataBlock b, int ldb)
    {
      fixed (double* _d = &d.Data[d.Offset])
        fixed (DoubleComplex* _e = &e.Data[e.Offset])
          fixed (DoubleComplex* _b = &b.Data[b.Offset])
          {
            Int32 _info;
            // The routine takes 'L' to read e as the subdiagonal of the ?PTTRF factor.
            char _uplo = 'L';

            pttrs(&_uplo, &n, &nrhs, _d, _e, _b, &ldb, &_info);

            return _info;
          }
    }

    public double CondNumberFromSymPDTriDiagFact(int n, DoubleDataBlock d,
                                                  DoubleComplexDataBlock e, double anorm)
    {
      double[] work = new double[n];
      fixed (double* _d = &d.Data[d.Offset])
        fixed (double* _work = &work[0])
          fixed (DoubleComplex* _e = &e.Data[e.Offset])
          {
            Int32 _info;
            double _rcond;

            ptcon(&n, _d, _e, &anorm, &_rcond, _work, &_info);
            // A negative info is returned in place of rcond.
            return (_info < 0) ? _info : _rcond;
          }
    }

    public int SymPDFact(int n, DoubleComplexDataBlock ap)
    {
      fixed (DoubleComplex* _ap = &ap.Data[ap.Offset])
      {
        Int32 _info;
        char _uplo = 'U';

        pptrf(&_uplo, &n, _ap, &_info);
        return _info;
      }
    }

    public int SolveSymPDFromFact(int n, int nrhs, DoubleComplexDataBlock ap,
                                   DoubleComplexDataBlock b, int ldb)
    {
      fixed (DoubleComplex* _ap = &ap.Data[ap.Offset])
        fixed (DoubleComplex* _b = &b.Data[b.Offset])
        {
          Int32 _info;
          char _uplo = 'U';

          pptrs(&_uplo, &n, &nrhs, _ap, _b, &ldb, &_info);
          return _info;
        }
    }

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
  }
}
