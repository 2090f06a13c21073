extern alias x86;
using System;
using System.Collections.Generic;
using CenterSpace.NMath.Core;
using Xunit;

namespace NMath.Tests
{
    /// <summary>
    /// DotNetBlas of both kernels through the native stand-in.
    /// </summary>
    public class DotNetBlasTests
    {
        public static IEnumerable<object[]> Kernels()
        {
            yield return new object[] { new CenterSpace.NMath.Kernel.DotNetBlas() };
            yield return new object[] { new x86::CenterSpace.NMath.Kernel.DotNetBlas() };
        }

        static DoubleDataBlock D(params double[] v) { return new DoubleDataBlock(v, 0); }

        [Theory, MemberData(nameof(Kernels))]
        public void LevelOneReal(dynamic blas)
        {
            var x = D(1, -7, 3, 0.5);
            Assert.Equal(1, (int)blas.amax(4, x, 1));
            Assert.Equal(3, (int)blas.amin(4, x, 1));
            // Stride 2 sees 1 and 3 only.
            Assert.Equal(1, (int)blas.amax(2, x, 2));
            // A negative stride gives no index, for amin as for amax.
            var back = new DoubleDataBlock(new double[] { 1, -7, 3, 0.5 }, 2);
            Assert.Equal(-1, (int)blas.amax(2, back, -2));
            Assert.Equal(-1, (int)blas.amin(2, back, -2));
            Assert.Equal(11.5, (double)blas.asum(4, x, 1));
            Assert.Equal(1 * 2 + 3 * 4.0, (double)blas.dot(2, x, 2, D(2, 4), 1));
            Assert.Equal(-2.5, (double)blas.Sum(4, x, 1));
            Assert.Equal(1, (int)blas.MinIndex(4, x, 1));
            Assert.Equal(3.0, (double)blas.MaxValue(4, x, 1));

            blas.Scale(2, 2.0, x, 2);
            Assert.Equal(new[] { 2, -7, 6, 0.5 }, x.Data);

            var y = D(0, 0, 0, 0);
            blas.Negate(2, x, 1, y, 2);
            Assert.Equal(new[] { -2, 0, 7.0, 0 }, y.Data);
            Assert.Equal(new[] { 2, -7, 6, 0.5 }, x.Data);
        }

        [Theory, MemberData(nameof(Kernels))]
        public void NaNAwareStatisticsSkipNaN(dynamic blas)
        {
            var x = D(double.NaN, 4, -2, double.NaN, 1);
            // NaNCount counts the elements that are numbers.
            Assert.Equal(3, (int)blas.NaNCount(5, x, 1));
            Assert.Equal(3.0, (double)blas.NaNSum(5, x, 1));
            Assert.Equal(1.0, (double)blas.NaNMean(5, x, 1));
            Assert.Equal(1, (int)blas.NaNMaxIndex(5, x, 1));
            Assert.Equal(-2.0, (double)blas.NaNMinValue(5, x, 1));
            Assert.True(double.IsNaN((double)blas.Sum(5, x, 1)));
        }

        [Theory, MemberData(nameof(Kernels))]
        public void LevelOneComplex(dynamic blas)
        {
            var x = new DoubleComplexDataBlock(new[] { new DoubleComplex(1, 1), new DoubleComplex(0, 3) }, 0);
            var y = new DoubleComplexDataBlock(new[] { new DoubleComplex(2, 0), new DoubleComplex(1, 1) }, 0);
            // (1+i)2 + 3i(1+i) = 2+2i + 3i-3 = -1+5i; conj: (1-i)2 + (-3i)(1+i) = 2-2i -3i+3 = 5-5i
            Assert.Equal(new DoubleComplex(-1, 5), (DoubleComplex)blas.dot(2, x, 1, y, 1));
            Assert.Equal(new DoubleComplex(5, -5), (DoubleComplex)blas.conjdot(2, x, 1, y, 1));
            Assert.Equal(1, (int)blas.amax(2, x, 1));
            Assert.Equal(0, (int)blas.amin(2, x, 1));
            // Squared moduli 9, 1, 8, read over whole elements.
            var three = new[] { new DoubleComplex(0, 3), new DoubleComplex(1, 0), new DoubleComplex(2, 2) };
            Assert.Equal(0, (int)blas.amaxL2(3, new DoubleComplexDataBlock(three, 0), 1));
            Assert.Equal(1, (int)blas.aminL2(3, new DoubleComplexDataBlock(three, 0), 1));
            var fthree = new[] { new FloatComplex(0, 3), new FloatComplex(1, 0), new FloatComplex(2, 2) };
            Assert.Equal(0, (int)blas.amaxL2(3, new FloatComplexDataBlock(fthree, 0), 1));
            Assert.Equal(1, (int)blas.aminL2(3, new FloatComplexDataBlock(fthree, 0), 1));

            var f = new FloatComplexDataBlock(new[] { new FloatComplex(1, 2), new FloatComplex(3, 4) }, 0);
            var g = new FloatComplexDataBlock(new FloatComplex[2], 0);
            blas.Negate(2, f, 1, g, 1);
            Assert.Equal(new FloatComplex(-3, -4), g[1]);
            Assert.Equal(new FloatComplex(1, 2), (FloatComplex)blas.dot(1, f, 1, new FloatComplexDataBlock(new[] { new FloatComplex(1, 0) }, 0), 1));
        }

        [Fact]
        public void MatrixVectorProductsOverwriteY()
        {
            // A = [1 i; 2 0], compact (column stride 2) and with a gap (column stride 3).
            foreach (int colStride in new[] { 2, 3 })
            {
                var a = new DoubleComplex[colStride + 2];
                a[0] = 1; a[1] = 2; a[colStride] = new DoubleComplex(0, 1);
                var x = new DoubleComplexDataBlock(new DoubleComplex[] { 1, 1 }, 0);
                var y = new DoubleComplexDataBlock(new DoubleComplex[] { 5, 5 }, 0);
                new CenterSpace.NMath.Kernel.DotNetBlas().ConjTransposeProduct(2, 2,
                    new DoubleComplexDataBlock(a, 0), 1, colStride, x, 1, y, 1);
                Assert.Equal(new[] { new DoubleComplex(3, 0), new DoubleComplex(0, -1) }, y.Data);

                var fa = new FloatComplex[colStride + 2];
                fa[0] = 1; fa[1] = 2; fa[colStride] = new FloatComplex(0, 1);
                var fy = new FloatComplexDataBlock(new FloatComplex[] { 5, 5 }, 0);
                new x86::CenterSpace.NMath.Kernel.DotNetBlas().Product(2, 2, new FloatComplexDataBlock(fa, 0), 1, colStride,
                    new FloatComplexDataBlock(new FloatComplex[] { 1, 1 }, 0), 1, fy, 1);
                Assert.Equal(new[] { new FloatComplex(1, 1), new FloatComplex(2, 0) }, fy.Data);
            }
        }

        // A = [1 2 3; 4 5 6] (2x3), B = [1 0; 0 1; 1 1] (3x2): A*B = [4 5; 10 11].
        static readonly double[] A = { 1, 4, 2, 5, 3, 6 };
        static readonly double[] B = { 1, 0, 1, 0, 1, 1 };
        static readonly double[] AB = { 4, 10, 5, 11 };

        [Theory, MemberData(nameof(Kernels))]
        public void GeneralMatrixMultiplyCompactAndStrided(dynamic blas)
        {
            var c = new DoubleMatrix(2, 2);
            blas.GeneralMatrixMultiply('N', 'N', 2, 2, 3, new DoubleMatrix(A, 2, 3, 0, 1, 2), new DoubleMatrix(B, 3, 2, 0, 1, 3), c);
            Assert.Equal(AB, Flatten(c));

            // The same A stored row-major and B with a gap between columns: not compact.
            double[] aRows = { 1, 2, 3, 4, 5, 6 };
            double[] bGap = { 1, 0, 1, -9, 0, 1, 1 };
            var s = new DoubleMatrix(2, 2);
            blas.GeneralMatrixMultiply('N', 'N', 2, 2, 3, new DoubleMatrix(aRows, 2, 3, 0, 3, 1), new DoubleMatrix(bGap, 3, 2, 0, 1, 4), s);
            Assert.Equal(AB, Flatten(s));

            // A'A through the compact path, A read transposed.
            var t = new FloatMatrix(3, 3);
            blas.GeneralMatrixMultiply('T', 'N', 3, 3, 2, new FloatMatrix(new float[] { 1, 4, 2, 5, 3, 6 }, 2, 3, 0, 1, 2),
                new FloatMatrix(new float[] { 1, 4, 2, 5, 3, 6 }, 2, 3, 0, 1, 2), t);
            Assert.Equal(17f, t[0, 0]);
            Assert.Equal(22f, t[0, 1]);
            Assert.Equal(45f, t[2, 2]);
        }

        [Theory, MemberData(nameof(Kernels))]
        public void ComplexProductsConjugateWhereAsked(dynamic blas)
        {
            // a = [i; 2] (2x1), b = [1; i] (2x1): a^T b = i + 2i = 3i, a^H b = -i + 2i = i.
            var a = new DoubleComplexMatrix(new[] { new DoubleComplex(0, 1), new DoubleComplex(2, 0) }, 2, 1, 0, 1, 2);
            var b = new DoubleComplexMatrix(new[] { new DoubleComplex(1, 0), new DoubleComplex(0, 1) }, 2, 1, 0, 1, 2);
            var c = new DoubleComplexDataBlock(1);
            blas.TransposeProduct(1, 1, 2, a.DataBlock, 1, 2, b.DataBlock, 1, 2, c, 1, 1);
            Assert.Equal(new DoubleComplex(0, 3), c[0]);
            blas.ConjTransposeProduct(1, 1, 2, a.DataBlock, 1, 2, b.DataBlock, 1, 2, c, 1, 1);
            Assert.Equal(new DoubleComplex(0, 1), c[0]);

            // Strided (row stride 2) matrices take the managed path, which honours 'C' too.
            var wide = new FloatComplex[] { new FloatComplex(0, 1), 0, new FloatComplex(2, 0) };
            var fa = new FloatComplexMatrix(wide, 2, 1, 0, 2, 4);
            var fb = new FloatComplexMatrix(new[] { new FloatComplex(1, 0), 0, new FloatComplex(0, 1) }, 2, 1, 0, 2, 4);
            var fc = new FloatComplexMatrix(1, 1);
            blas.GeneralMatrixMultiply('C', 'N', 1, 1, 2, fa, fb, fc);
            Assert.Equal(new FloatComplex(0, 1), fc[0, 0]);
            blas.GeneralMatrixMultiply('T', 'N', 1, 1, 2, fa, fb, fc);
            Assert.Equal(new FloatComplex(0, 3), fc[0, 0]);
        }

        [Theory, MemberData(nameof(Kernels))]
        public void RealProductsOverStrides(dynamic blas)
        {
            var c = D(0, 0, 0, 0);
            blas.Product(2, 2, 3, D(A), 1, 2, D(B), 1, 3, c, 1, 2);
            Assert.Equal(AB, c.Data);
            // A' * [1; 1] = [5; 7; 9].
            var r = D(0, 0, 0);
            blas.TransposeProduct(3, 1, 2, D(A), 1, 2, D(1, 1), 1, 2, r, 1, 3);
            Assert.Equal(new double[] { 5, 7, 9 }, r.Data);
        }

        [Theory, MemberData(nameof(Kernels))]
        public void MatrixNorms(dynamic blas)
        {
            // [1 -2; 3 4] column-major, lda 3 with a padding row.
            var a = D(1, 3, 99, -2, 4, 99);
            Assert.Equal(Math.Sqrt(30), (double)blas.FrobNorm(2, 2, 3, a), 12);
            Assert.Equal(6.0, (double)blas.OneNorm(2, 2, 3, a));
            Assert.Equal(7.0, (double)blas.InfinityNorm(2, 2, 3, a));
            var z = new FloatComplexDataBlock(new[] { new FloatComplex(3, 4) }, 0);
            Assert.Equal(5f, (float)blas.FrobNorm(1, 1, 1, z), 5);
        }

        [Theory, MemberData(nameof(Kernels))]
        public void SafeDivideReplacesZeroDivisors(dynamic blas)
        {
            double[] c = new double[2];
            blas.SafeDivide(2, new double[] { 1, 6 }, new double[] { 0, 3 }, c);
            Assert.Equal(1e9, c[0], 6);
            Assert.Equal(2, c[1]);
            Assert.Throws<ArgumentException>(() => { blas.SafeDivide(3, new double[3], new double[2], new double[3]); });
        }

        [Fact]
        public void SolveSymPdReportsTheFactorizationInfo()
        {
            var blas = new CenterSpace.NMath.Kernel.DotNetBlas();
            var b = D(1, 2);
            Assert.Equal(0, blas.SolveSymPd('U', 2, 1, D(4, 1, 1, 3), 2, b, 2));
            Assert.Equal(1 / 11.0, b[0], 12);
            Assert.Equal(7 / 11.0, b[1], 12);
            // Not positive definite: the second leading minor fails.
            Assert.Equal(2, blas.SolveSymPd('U', 2, 1, D(1, 2, 2, 1), 2, D(1, 1), 2));
        }

        static double[] Flatten(DoubleMatrix m)
        {
            var r = new List<double>();
            for (int j = 0; j < m.Cols; j++)
                for (int i = 0; i < m.Rows; i++)
                    r.Add(m[i, j]);
            return r.ToArray();
        }
    }
}
