using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Kernel {

/// <summary>
/// The part of DotNetBlas that both kernels share (001 compiles this file too): the general
/// multiply's native path and its fallback for strided matrices, the strided products, the matrix
/// norms and y = s*x for complex vectors. It calls only native names that both kernels declare.
/// </summary>
public partial class DotNetBlas {

  /// <summary>
  /// C = alpha*op(A)*op(B) + beta*C for compact column-major blocks, so the leading dimensions
  /// follow from m, n, k and the transpose characters.
  /// </summary>
  public unsafe void GeneralMatrixMultiply( char transa, char transb, int m, int n, int k,
      double alpha, DoubleDataBlock a, DoubleDataBlock b, double beta, DoubleDataBlock c ) {
    int lda = (transa == 'N' || transa == 'n') ? m : k;
    int ldb = (transb == 'N' || transb == 'n') ? k : n;
    int ldc = m;
    fixed (double* pa = &a.Data[a.Offset], pb = &b.Data[b.Offset], pc = &c.Data[c.Offset]) {
      dgemm_(&transa, &transb, &m, &n, &k, &alpha, pa, &lda, pb, &ldb, &beta, pc, &ldc);
    }
  }

  public unsafe void GeneralMatrixMultiply( char transa, char transb, int m, int n, int k,
      float alpha, FloatDataBlock a, FloatDataBlock b, float beta, FloatDataBlock c ) {
    int lda = (transa == 'N' || transa == 'n') ? m : k;
    int ldb = (transb == 'N' || transb == 'n') ? k : n;
    int ldc = m;
    fixed (float* pa = &a.Data[a.Offset], pb = &b.Data[b.Offset], pc = &c.Data[c.Offset]) {
      sgemm_(&transa, &transb, &m, &n, &k, &alpha, pa, &lda, pb, &ldb, &beta, pc, &ldc);
    }
  }

  public unsafe void GeneralMatrixMultiply( char transa, char transb, int m, int n, int k,
      DoubleComplex alpha, DoubleComplexDataBlock a, DoubleComplexDataBlock b, DoubleComplex beta, DoubleComplexDataBlock c ) {
    int lda = (transa == 'N' || transa == 'n') ? m : k;
    int ldb = (transb == 'N' || transb == 'n') ? k : n;
    int ldc = m;
    fixed (DoubleComplex* pa = &a.Data[a.Offset], pb = &b.Data[b.Offset], pc = &c.Data[c.Offset]) {
      zgemm_(&transa, &transb, &m, &n, &k, &alpha, pa, &lda, pb, &ldb, &beta, pc, &ldc);
    }
  }

  public unsafe void GeneralMatrixMultiply( char transa, char transb, int m, int n, int k,
      FloatComplex alpha, FloatComplexDataBlock a, FloatComplexDataBlock b, FloatComplex beta, FloatComplexDataBlock c ) {
    int lda = (transa == 'N' || transa == 'n') ? m : k;
    int ldb = (transb == 'N' || transb == 'n') ? k : n;
    int ldc = m;
    fixed (FloatComplex* pa = &a.Data[a.Offset], pb = &b.Data[b.Offset], pc = &c.Data[c.Offset]) {
      cgemm_(&transa, &transb, &m, &n, &k, &alpha, pa, &lda, pb, &ldb, &beta, pc, &ldc);
    }
  }

  /// <summary>
  /// C = op(A)*op(B) for matrices that are not compact: one dot product per element of C, walking
  /// the matrices' own strides.
  /// </summary>
  private void SimpleMatrixMultiply( DoubleMatrix a, DoubleMatrix b, DoubleMatrix c, char transa, char transb ) {
    int k = (transa == 'N' || transa == 'n') ? a.Cols : a.Rows;
    StridedProduct(c.Rows, c.Cols, k, transa, transb, a.DataBlock, a.RowStride, a.ColStride,
      b.DataBlock, b.RowStride, b.ColStride, c.DataBlock, c.RowStride, c.ColStride);
  }

  private void SimpleMatrixMultiply( FloatMatrix a, FloatMatrix b, FloatMatrix c, char transa, char transb ) {
    int k = (transa == 'N' || transa == 'n') ? a.Cols : a.Rows;
    StridedProduct(c.Rows, c.Cols, k, transa, transb, a.DataBlock, a.RowStride, a.ColStride,
      b.DataBlock, b.RowStride, b.ColStride, c.DataBlock, c.RowStride, c.ColStride);
  }

  private void SimpleMatrixMultiply( DoubleComplexMatrix a, DoubleComplexMatrix b, DoubleComplexMatrix c, char transa, char transb ) {
    int k = (transa == 'N' || transa == 'n') ? a.Cols : a.Rows;
    StridedProduct(c.Rows, c.Cols, k, transa, transb, a.DataBlock, a.RowStride, a.ColStride,
      b.DataBlock, b.RowStride, b.ColStride, c.DataBlock, c.RowStride, c.ColStride);
  }

  private void SimpleMatrixMultiply( FloatComplexMatrix a, FloatComplexMatrix b, FloatComplexMatrix c, char transa, char transb ) {
    int k = (transa == 'N' || transa == 'n') ? a.Cols : a.Rows;
    StridedProduct(c.Rows, c.Cols, k, transa, transb, a.DataBlock, a.RowStride, a.ColStride,
      b.DataBlock, b.RowStride, b.ColStride, c.DataBlock, c.RowStride, c.ColStride);
  }

  // Matrix-matrix products over strided blocks: C = A*B, C = A'*B and, for complex, C = A^H*B.
  // Every stride is followed, so obeyStorageHint has nothing to change.
  public void Product( int m, int n, int k,
      DoubleDataBlock a, int aRowStride, int aColStride,
      DoubleDataBlock b, int bRowStride, int bColStride,
      DoubleDataBlock c, int cRowStride, int cColStride, bool obeyStorageHint ) {
    StridedProduct(m, n, k, 'N', 'N', a, aRowStride, aColStride, b, bRowStride, bColStride, c, cRowStride, cColStride);
  }

  public void TransposeProduct( int m, int n, int k,
      DoubleDataBlock a, int aRowStride, int aColStride,
      DoubleDataBlock b, int bRowStride, int bColStride,
      DoubleDataBlock c, int cRowStride, int cColStride, bool obeyStorageHint ) {
    StridedProduct(m, n, k, 'T', 'N', a, aRowStride, aColStride, b, bRowStride, bColStride, c, cRowStride, cColStride);
  }

  public void Product( int m, int n, int k,
      FloatDataBlock a, int aRowStride, int aColStride,
      FloatDataBlock b, int bRowStride, int bColStride,
      FloatDataBlock c, int cRowStride, int cColStride, bool obeyStorageHint ) {
    StridedProduct(m, n, k, 'N', 'N', a, aRowStride, aColStride, b, bRowStride, bColStride, c, cRowStride, cColStride);
  }

  public void TransposeProduct( int m, int n, int k,
      FloatDataBlock a, int aRowStride, int aColStride,
      FloatDataBlock b, int bRowStride, int bColStride,
      FloatDataBlock c, int cRowStride, int cColStride, bool obeyStorageHint ) {
    StridedProduct(m, n, k, 'T', 'N', a, aRowStride, aColStride, b, bRowStride, bColStride, c, cRowStride, cColStride);
  }

  public void Product( int m, int n, int k,
      DoubleComplexDataBlock a, int aRowStride, int aColStride,
      DoubleComplexDataBlock b, int bRowStride, int bColStride,
      DoubleComplexDataBlock c, int cRowStride, int cColStride, bool obeyStorageHint ) {
    StridedProduct(m, n, k, 'N', 'N', a, aRowStride, aColStride, b, bRowStride, bColStride, c, cRowStride, cColStride);
  }

  public void TransposeProduct( int m, int n, int k,
      DoubleComplexDataBlock a, int aRowStride, int aColStride,
      DoubleComplexDataBlock b, int bRowStride, int bColStride,
      DoubleComplexDataBlock c, int cRowStride, int cColStride, bool obeyStorageHint ) {
    StridedProduct(m, n, k, 'T', 'N', a, aRowStride, aColStride, b, bRowStride, bColStride, c, cRowStride, cColStride);
  }

  public void ConjTransposeProduct( int m, int n, int k,
      DoubleComplexDataBlock a, int aRowStride, int aColStride,
      DoubleComplexDataBlock b, int bRowStride, int bColStride,
      DoubleComplexDataBlock c, int cRowStride, int cColStride, bool obeyStorageHint ) {
    StridedProduct(m, n, k, 'C', 'N', a, aRowStride, aColStride, b, bRowStride, bColStride, c, cRowStride, cColStride);
  }

  public void Product( int m, int n, int k,
      FloatComplexDataBlock a, int aRowStride, int aColStride,
      FloatComplexDataBlock b, int bRowStride, int bColStride,
      FloatComplexDataBlock c, int cRowStride, int cColStride, bool obeyStorageHint ) {
    StridedProduct(m, n, k, 'N', 'N', a, aRowStride, aColStride, b, bRowStride, bColStride, c, cRowStride, cColStride);
  }

  public void TransposeProduct( int m, int n, int k,
      FloatComplexDataBlock a, int aRowStride, int aColStride,
      FloatComplexDataBlock b, int bRowStride, int bColStride,
      FloatComplexDataBlock c, int cRowStride, int cColStride, bool obeyStorageHint ) {
    StridedProduct(m, n, k, 'T', 'N', a, aRowStride, aColStride, b, bRowStride, bColStride, c, cRowStride, cColStride);
  }

  public void ConjTransposeProduct( int m, int n, int k,
      FloatComplexDataBlock a, int aRowStride, int aColStride,
      FloatComplexDataBlock b, int bRowStride, int bColStride,
      FloatComplexDataBlock c, int cRowStride, int cColStride, bool obeyStorageHint ) {
    StridedProduct(m, n, k, 'C', 'N', a, aRowStride, aColStride, b, bRowStride, bColStride, c, cRowStride, cColStride);
  }

  /// <summary>
  /// C[i,j] = sum over l of op(A)[i,l] * op(B)[l,j], where op is 'N' (none), 'T' (transpose) or,
  /// for complex, 'C' (conjugate transpose); each element is one BLAS dot product.
  /// </summary>
  private unsafe void StridedProduct( int m, int n, int k, char transa, char transb,
      DoubleDataBlock a, int aRowStride, int aColStride,
      DoubleDataBlock b, int bRowStride, int bColStride,
      DoubleDataBlock c, int cRowStride, int cColStride ) {
    bool plainA = transa == 'N' || transa == 'n', plainB = transb == 'N' || transb == 'n';
    int ra = plainA ? aRowStride : aColStride, ca = plainA ? aColStride : aRowStride;
    int rb = plainB ? bRowStride : bColStride, cb = plainB ? bColStride : bRowStride;
    fixed (double* pa = a.Data, pb = b.Data, pc = c.Data) {
      for (int i = 0; i < m; ++i) {
        int ai = AdjustVectorOffset(k, ca, a.Offset + i*ra);
        for (int j = 0; j < n; ++j) {
          int bj = AdjustVectorOffset(k, rb, b.Offset + j*cb);
          double* pcij = pc + c.Offset + i*cRowStride + j*cColStride;
          *pcij = ddot_(&k, pa + ai, &ca, pb + bj, &rb);
        }
      }
    }
  }

  private unsafe void StridedProduct( int m, int n, int k, char transa, char transb,
      FloatDataBlock a, int aRowStride, int aColStride,
      FloatDataBlock b, int bRowStride, int bColStride,
      FloatDataBlock c, int cRowStride, int cColStride ) {
    bool plainA = transa == 'N' || transa == 'n', plainB = transb == 'N' || transb == 'n';
    int ra = plainA ? aRowStride : aColStride, ca = plainA ? aColStride : aRowStride;
    int rb = plainB ? bRowStride : bColStride, cb = plainB ? bColStride : bRowStride;
    fixed (float* pa = a.Data, pb = b.Data, pc = c.Data) {
      for (int i = 0; i < m; ++i) {
        int ai = AdjustVectorOffset(k, ca, a.Offset + i*ra);
        for (int j = 0; j < n; ++j) {
          int bj = AdjustVectorOffset(k, rb, b.Offset + j*cb);
          float* pcij = pc + c.Offset + i*cRowStride + j*cColStride;
          *pcij = sdot_(&k, pa + ai, &ca, pb + bj, &rb);
        }
      }
    }
  }

  private unsafe void StridedProduct( int m, int n, int k, char transa, char transb,
      DoubleComplexDataBlock a, int aRowStride, int aColStride,
      DoubleComplexDataBlock b, int bRowStride, int bColStride,
      DoubleComplexDataBlock c, int cRowStride, int cColStride ) {
    bool conjA = transa == 'C' || transa == 'c', conjB = transb == 'C' || transb == 'c';
    bool plainA = transa == 'N' || transa == 'n', plainB = transb == 'N' || transb == 'n';
    int ra = plainA ? aRowStride : aColStride, ca = plainA ? aColStride : aRowStride;
    int rb = plainB ? bRowStride : bColStride, cb = plainB ? bColStride : bRowStride;
    fixed (DoubleComplex* pa = a.Data, pb = b.Data, pc = c.Data) {
      for (int i = 0; i < m; ++i) {
        int ai = AdjustVectorOffset(k, ca, a.Offset + i*ra);
        for (int j = 0; j < n; ++j) {
          int bj = AdjustVectorOffset(k, rb, b.Offset + j*cb);
          DoubleComplex* pcij = pc + c.Offset + i*cRowStride + j*cColStride;
          if (conjA && !conjB) zdotc_(pcij, &k, pa + ai, &ca, pb + bj, &rb);
          else if (conjB && !conjA) zdotc_(pcij, &k, pb + bj, &rb, pa + ai, &ca);
          else {
            zdotu_(pcij, &k, pa + ai, &ca, pb + bj, &rb);
            if (conjA) *pcij = DoubleComplex.Conj(*pcij);
          }
        }
      }
    }
  }

  private unsafe void StridedProduct( int m, int n, int k, char transa, char transb,
      FloatComplexDataBlock a, int aRowStride, int aColStride,
      FloatComplexDataBlock b, int bRowStride, int bColStride,
      FloatComplexDataBlock c, int cRowStride, int cColStride ) {
    bool conjA = transa == 'C' || transa == 'c', conjB = transb == 'C' || transb == 'c';
    bool plainA = transa == 'N' || transa == 'n', plainB = transb == 'N' || transb == 'n';
    int ra = plainA ? aRowStride : aColStride, ca = plainA ? aColStride : aRowStride;
    int rb = plainB ? bRowStride : bColStride, cb = plainB ? bColStride : bRowStride;
    fixed (FloatComplex* pa = a.Data, pb = b.Data, pc = c.Data) {
      for (int i = 0; i < m; ++i) {
        int ai = AdjustVectorOffset(k, ca, a.Offset + i*ra);
        for (int j = 0; j < n; ++j) {
          int bj = AdjustVectorOffset(k, rb, b.Offset + j*cb);
          FloatComplex* pcij = pc + c.Offset + i*cRowStride + j*cColStride;
          if (conjA && !conjB) cdotc_(pcij, &k, pa + ai, &ca, pb + bj, &rb);
          else if (conjB && !conjA) cdotc_(pcij, &k, pb + bj, &rb, pa + ai, &ca);
          else {
            cdotu_(pcij, &k, pa + ai, &ca, pb + bj, &rb);
            if (conjA) *pcij = FloatComplex.Conj(*pcij);
          }
        }
      }
    }
  }

  /// <summary>
  /// The norm that norm selects ('F' Frobenius, '1' largest column sum, 'I' largest row sum) of the
  /// m x n column-major matrix with leading dimension lda.
  /// </summary>
  private unsafe double MatrixNorm( char norm, int m, int n, int lda, DoubleDataBlock a ) {
    double[] work = new double[Math.Max(1, m)];
    fixed (double* pa = &a.Data[a.Offset]) fixed (double* pw = work) {
      return dlange_(&norm, &m, &n, pa, &lda, pw);
    }
  }

  private unsafe float MatrixNorm( char norm, int m, int n, int lda, FloatDataBlock a ) {
    float[] work = new float[Math.Max(1, m)];
    fixed (float* pa = &a.Data[a.Offset]) fixed (float* pw = work) {
      return slange_(&norm, &m, &n, pa, &lda, pw);
    }
  }

  private unsafe double MatrixNorm( char norm, int m, int n, int lda, DoubleComplexDataBlock a ) {
    double[] work = new double[Math.Max(1, m)];
    fixed (DoubleComplex* pa = &a.Data[a.Offset]) fixed (double* pw = work) {
      return zlange_(&norm, &m, &n, pa, &lda, pw);
    }
  }

  private unsafe float MatrixNorm( char norm, int m, int n, int lda, FloatComplexDataBlock a ) {
    float[] work = new float[Math.Max(1, m)];
    fixed (FloatComplex* pa = &a.Data[a.Offset]) fixed (float* pw = work) {
      return clange_(&norm, &m, &n, pa, &lda, pw);
    }
  }

  /// <summary>
  /// y = s*x: x is copied into y, then y is scaled; x is left unchanged.
  /// </summary>
  public unsafe void Multiply( int n, DoubleComplex s, DoubleComplexDataBlock x, int incx, DoubleComplexDataBlock y, int incy ) {
    int startX = AdjustVectorOffset(n, incx, x.Offset);
    int startY = AdjustVectorOffset(n, incy, y.Offset);
    fixed (DoubleComplex* px = &x.Data[startX], py = &y.Data[startY]) {
      zcopy_(&n, px, &incx, py, &incy);
      zscal_(&n, &s, py, &incy);
    }
  }

  public unsafe void Multiply( int n, FloatComplex s, FloatComplexDataBlock x, int incx, FloatComplexDataBlock y, int incy ) {
    int startX = AdjustVectorOffset(n, incx, x.Offset);
    int startY = AdjustVectorOffset(n, incy, y.Offset);
    fixed (FloatComplex* px = &x.Data[startX], py = &y.Data[startY]) {
      ccopy_(&n, px, &incx, py, &incy);
      cscal_(&n, &s, py, &incy);
    }
  }

  public unsafe void Multiply( int n, float s, FloatDataBlock x, int incx, FloatDataBlock y, int incy ) {
    int startX = AdjustVectorOffset(n, incx, x.Offset);
    int startY = AdjustVectorOffset(n, incy, y.Offset);
    fixed (float* px = &x.Data[startX], py = &y.Data[startY]) {
      scopy_(&n, px, &incx, py, &incy);
      sscal_(&n, &s, py, &incy);
    }
  }

  public void Multiply(
    int n,
    double s,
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
        // Copies first and then scales the copy in y, so x is left unchanged. The two calls must
        // stay in this order.
        dcopy_( &n, pXData, &incx, pYData, &incy );
        dscal_( &n, &s, pYData, &incy );
      }
    }
  }
}
}
