using System;
using System.Linq;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Kernel;
using Xunit;

namespace NMath.Tests
{
    /// <summary>
    /// Convolution and Correlation (64-bit kernel) through the stand-in's tasks, against direct sums.
    /// </summary>
    public class ConvolutionTests
    {
        readonly Convolution conv = new Convolution();
        readonly Correlation corr = new Correlation();

        // z[i] = sum_j x[j] y[i - j], or for correlation sum_j x[j] y[i - (nx - 1) + j].
        static DoubleComplex[] Direct(DoubleComplex[] x, DoubleComplex[] y, bool correlation)
        {
            var z = new DoubleComplex[x.Length + y.Length - 1];
            for (int i = 0; i < z.Length; i++)
                for (int j = 0; j < x.Length; j++)
                {
                    int k = correlation ? i - (x.Length - 1) + j : i - j;
                    if (k >= 0 && k < y.Length)
                        z[i] += x[j] * y[k];
                }
            return z;
        }

        static double[] Direct(double[] x, double[] y, bool correlation)
        {
            return Direct(x.Select(v => new DoubleComplex(v)).ToArray(), y.Select(v => new DoubleComplex(v)).ToArray(), correlation)
                .Select(v => v.Real).ToArray();
        }

        static readonly double[] X = { 1, 2, 3 }, Y = { 4, -5, 6, 0.5 };
        static readonly DoubleComplex[] ZX = { new DoubleComplex(1, 1), new DoubleComplex(0, 2) },
            ZY = { new DoubleComplex(3, 0), new DoubleComplex(1, -1), new DoubleComplex(0, 1) };

        [Fact]
        public void DoubleTasksWithXFreeAndFixed()
        {
            var z = new double[6];
            var t = conv.NewConvTask1d(ConvolutionMode.Auto, 3, 4, 6);
            conv.SetPrecisionHigh(t);
            conv.Execute1DConvTask(t, X, 1, 0, Y, 1, 0, z, 1, 0);
            Assert.Equal(Direct(X, Y, false), z);
            Assert.Equal(0, conv.ConvDeleteTask(t));

            var c = corr.NewCorrTaskX1d(CorrelationMode.Direct, 3, 4, 6, X, 1, 0);
            corr.ExecuteCorrTaskX1Dd(c, Y, 1, 0, z, 1, 0);
            Assert.Equal(Direct(X, Y, true), z);
            Assert.Equal(0, corr.CorrDeleteTask(c));
        }

        [Fact]
        public void FloatTasksFollowStridesBothWays()
        {
            // x read at stride 2 from offset 1 gives 1, 2, 3; its shape is recomputed from the array.
            float[] x = { 9, 1, 9, 2, 9, 3 };
            var z = new float[6];
            var t = conv.NewConvTaskX1s(ConvolutionMode.FFT, 99, 4, 6, x, 2, 1);
            Assert.Equal(3, t.XShape);
            conv.sExecuteX1DConvTask(t, Y.Select(v => (float)v).ToArray(), 1, 0, z, 1, 0);
            Assert.Equal(Direct(X, Y, false).Select(v => (float)v), z);

            // A negative stride walks y from its given offset downwards: y = 0.5, 6, -5, 4 reversed.
            float[] yReversed = { 0.5f, 6, -5, 4 };
            var c = corr.NewCorrTask1s(CorrelationMode.Auto, 3, 4, 6);
            corr.ExecuteCorrTask1Ds(c, X.Select(v => (float)v).ToArray(), 1, 0, yReversed, -1, 3, z, 1, 0);
            Assert.Equal(Direct(X, Y, true).Select(v => (float)v), z);
        }

        [Fact]
        public void DoubleComplexTasks()
        {
            var z = new DoubleComplex[4];
            var t = conv.NewConvTaskX1z(ConvolutionMode.Direct, 2, 3, 4, ZX, 1, 0);
            conv.ExecuteX1DConvTaskz(t, ZY, 1, 0, z, 1, 0);
            Assert.Equal(Direct(ZX, ZY, false), z);

            var c = corr.NewCorrTask1z(CorrelationMode.Direct, 2, 3, 4);
            corr.ExecuteCorrTask1Dz(c, ZX, 1, 0, ZY, 1, 0, z, 1, 0);
            Assert.Equal(Direct(ZX, ZY, true), z);
        }

        [Fact]
        public void FloatComplexTasksWriteAtTheOutputStride()
        {
            var fx = ZX.Select(v => new FloatComplex((float)v.Real, (float)v.Imag)).ToArray();
            var fy = ZY.Select(v => new FloatComplex((float)v.Real, (float)v.Imag)).ToArray();
            var z = new FloatComplex[8];
            var t = conv.NewConvTask1c(ConvolutionMode.Auto, 2, 3, 4);
            conv.sExecute1DConvTaskc(t, fx, 1, 0, fy, 1, 0, z, 2, 0);
            Assert.Equal(Direct(ZX, ZY, false), z.Where((v, i) => i % 2 == 0).Select(v => (DoubleComplex)v));
            Assert.Equal(new FloatComplex(), z[1]);

            var c = corr.NewCorrTaskX1c(CorrelationMode.Auto, 2, 3, 4, fx, 1, 0);
            var w = new FloatComplex[4];
            corr.ExecuteCorrTaskX1Dc(c, fy, 1, 0, w, 1, 0);
            Assert.Equal(Direct(ZX, ZY, true), w.Select(v => (DoubleComplex)v));
        }

        [Fact]
        public void NativeStatusBecomesNMathException()
        {
            var e = Assert.Throws<NMathException>(() => conv.NewConvTask1d(ConvolutionMode.Auto, 0, 4, 6));
            Assert.NotEqual("0", e.InnerException.Message);
            Assert.Throws<NMathException>(() => corr.NewCorrTask1d((CorrelationMode)7, 3, 4, 6));
            Assert.Throws<NMathException>(() => corr.NewCorrTask1z((CorrelationMode)7, 3, 4, 6));
            Assert.Throws<NMathException>(() => corr.NewCorrTask1c((CorrelationMode)7, 3, 4, 6));
            Assert.Throws<NMathException>(() => corr.NewCorrTaskX1z((CorrelationMode)7, 3, 4, 6, new DoubleComplex[3], 1, 0));
            Assert.Throws<NMathException>(() => corr.NewCorrTaskX1c((CorrelationMode)7, 3, 4, 6, new FloatComplex[3], 1, 0));
            Assert.Equal(0, corr.CorrDeleteTask(new ConvCorrManager(IntPtr.Zero, 1, 1, 1)));
        }
    }
}
