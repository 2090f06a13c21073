using System;
using CenterSpace.NMath.Core;
using Xunit;

namespace NMath.Tests
{
    public class CoreTests
    {
        [Fact]
        public void DoubleComplexArithmeticAndFunctions()
        {
            var a = new DoubleComplex(1, 2);
            var b = new DoubleComplex(3, 4);
            Assert.Equal(new DoubleComplex(4, 6), a + b);
            Assert.Equal(new DoubleComplex(-2, -2), a - b);
            Assert.Equal(new DoubleComplex(-5, 10), a * b);
            DoubleComplex q = a / b;
            Assert.Equal(0.44, q.Real, 12);
            Assert.Equal(0.08, q.Imag, 12);
            DoubleComplex inv = 1.0 / new DoubleComplex(0, 1);
            Assert.Equal(new DoubleComplex(0, -1), inv);
            Assert.Equal(new DoubleComplex(1, -2), DoubleComplex.Conj(a));
            Assert.Equal(5.0, DoubleComplex.Norm(b));
            Assert.Equal(Math.Atan2(2, 1), DoubleComplex.Arg(a));
            DoubleComplex p = DoubleComplex.FromPolar(2, Math.PI / 2);
            Assert.Equal(0.0, p.Real, 12);
            Assert.Equal(2.0, p.Imag, 12);
            Assert.Equal(new DoubleComplex(3, 4), DoubleComplex.Parse("3 (4)"));
            Assert.Equal(new DoubleComplex(3, 0), DoubleComplex.Parse("3"));
            Assert.Throws<FormatException>(() => DoubleComplex.Parse(" ( ) "));
            Assert.False(new DoubleComplex(double.NaN, 0) == new DoubleComplex(double.NaN, 0));
            Assert.False(a.Equals(new FloatComplex(1, 2)));
        }

        [Fact]
        public void FloatComplexArithmeticAndFunctions()
        {
            var a = new FloatComplex(1, 2);
            var b = new FloatComplex(3, 4);
            Assert.Equal(new FloatComplex(4, 6), a + b);
            Assert.Equal(new FloatComplex(-5, 10), a * b);
            FloatComplex q = a / b;
            Assert.Equal(0.44f, q.Real, 5);
            Assert.Equal(0.08f, q.Imag, 5);
            Assert.Equal(5f, FloatComplex.Norm(b));
            Assert.Equal(new FloatComplex(1, -2), FloatComplex.Conj(a));
            Assert.Equal(new FloatComplex(3, 4), FloatComplex.Parse("(3,4)"));
            Assert.True(new FloatComplex(float.NaN, 1).NaNEquals(new FloatComplex(float.NaN, 1)));
            DoubleComplex widened = a;
            Assert.Equal(new DoubleComplex(1, 2), widened);
        }

        [Fact]
        public void ComplexParseReadsItsOwnTextAndRejectsAThirdNumber()
        {
            Assert.Throws<FormatException>(() => DoubleComplex.Parse("1 (2) 3"));
            Assert.Throws<FormatException>(() => FloatComplex.Parse("1 (2) 3"));
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture =
                    new System.Globalization.CultureInfo("de-DE");
                var d = new DoubleComplex(1.5, -2.25);
                Assert.Equal(d, DoubleComplex.Parse(d.ToString()));
                var f = new FloatComplex(1.5f, -2.25f);
                Assert.Equal(f, FloatComplex.Parse(f.ToString()));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DataBlocksAreSharedOffsetViews()
        {
            var array = new double[10];
            var block = new DoubleDataBlock(array, 3);
            var view = new DoubleDataBlock(block, 2);
            Assert.Equal(7, block.Length);
            Assert.Equal(5, view.Offset);
            view[0] = 42;
            Assert.Equal(42, array[5]);
            Assert.Equal(42, block[2]);
            Assert.Same(array, view.Data);
            Assert.Equal(0, new DoubleDataBlock().Length);

            var f = new FloatDataBlock(new FloatDataBlock(4), 1);
            f[0] = 1f;
            Assert.Equal(3, f.Length);
            Assert.Equal(1f, f.Data[1]);

            var z = new DoubleComplexDataBlock(new DoubleComplexDataBlock(new DoubleComplex[6], 1), 2);
            z[1] = new DoubleComplex(1, 1);
            Assert.Equal(new DoubleComplex(1, 1), z.Data[4]);
            Assert.Equal(3, z.Length);

            var c = new FloatComplexDataBlock(new FloatComplex[4], 1);
            c[0] = new FloatComplex(2, 3);
            Assert.Equal(new FloatComplex(2, 3), c.Data[1]);
            Assert.Equal(3, c.Length);
        }

        [Fact]
        public void FFTKernelExceptionMessageNamesItsSettings()
        {
            var e = new FFTKernelException("fail", 7, 2, 64, FFTPrecision.Double, FFTDomain.Complex);
            Assert.Contains("Error code:7", e.Message);
            Assert.Contains("Dimension: 2 Length: 64 Precision: Double Domain: Complex", e.Message);
            Assert.IsAssignableFrom<NMathException>(e);
        }

        [Fact]
        public void MatrixIsAStridedColumnMajorView()
        {
            var data = new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
            var compact = new DoubleMatrix(data, 2, 3, 1, 1, 2);
            Assert.True(compact.IsCompactStride);
            Assert.Equal(6, compact[1, 2]);
            Assert.Equal(1, compact.DataBlock[0]);
            compact[0, 1] = 30;
            Assert.Equal(30, data[3]);

            var rowMajor = new DoubleMatrix(data, 2, 3, 0, 3, 1);
            Assert.False(rowMajor.IsCompactStride);
            Assert.Equal(5, rowMajor[1, 2]);
            Assert.False(new FloatMatrix(new float[12], 2, 3, 0, 1, 4).IsCompactStride);
            Assert.True(new FloatComplexMatrix(2, 3).IsCompactStride);
            var z = new DoubleComplexMatrix(3, 2);
            z[2, 1] = new DoubleComplex(1, 2);
            Assert.Equal(new DoubleComplex(1, 2), z.DataBlock[5]);
        }
    }
}
