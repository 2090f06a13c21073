using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Kernel;
using Xunit;

namespace NMath.Tests
{
    /// <summary>
    /// The 64-bit kernel's FFT: managers made from serialization info, transforms run by a kernel
    /// from FFTKernelInstantiator, through the stand-in's descriptor API.
    /// </summary>
    public class FFTTests
    {
        internal static SerializationInfo Settings(FFTPrecision precision, FFTDomain domain, int[] lengths,
            bool inPlace = true, int count = 1, int signalStride = 0, int stride = 1, int offset = 0)
        {
            var si = new SerializationInfo(typeof(FFTManager), new FormatterConverter());
            si.AddValue("Precision", precision);
            si.AddValue("Domain", domain);
            si.AddValue("Dimension", lengths.Length);
            si.AddValue("Lengths", lengths);
            si.AddValue("InPlace", inPlace);
            si.AddValue("ForwardScale", 1.0);
            si.AddValue("BackwardScale", 1.0);
            si.AddValue("DataStride", stride);
            si.AddValue("DataOffset", offset);
            si.AddValue("SignalStride", signalStride);
            si.AddValue("SignalCount", count);
            return si;
        }

        static IFFTManager Manager(FFTPrecision precision, FFTDomain domain, int[] lengths, bool inPlace = true, int count = 1, int signalStride = 0)
        {
            return new FFTManager().FromSerializationInfo(Settings(precision, domain, lengths, inPlace, count, signalStride), new StreamingContext());
        }

        static readonly IFFTKernel Kernel = new FFTKernelInstantiator().CreateKernel();

        /// <summary>
        /// Direct DFT of a row-major array with the given lengths, sign -1 forward.
        /// </summary>
        internal static DoubleComplex[] Dft(DoubleComplex[] x, int[] lengths, int sign = -1)
        {
            int n1 = lengths.Length == 2 ? lengths[0] : 1, n2 = lengths[lengths.Length - 1];
            var y = new DoubleComplex[x.Length];
            for (int k1 = 0; k1 < n1; k1++)
                for (int k2 = 0; k2 < n2; k2++)
                    for (int j1 = 0; j1 < n1; j1++)
                        for (int j2 = 0; j2 < n2; j2++)
                            y[k1 * n2 + k2] += x[j1 * n2 + j2] * DoubleComplex.FromPolar(1, sign * 2 * Math.PI * ((double)k1 * j1 / n1 + (double)k2 * j2 / n2));
            return y;
        }

        static DoubleComplex[] Signal(int n)
        {
            var x = new DoubleComplex[n];
            for (int i = 0; i < n; i++)
                x[i] = new DoubleComplex(Math.Cos(i) + i, Math.Sin(3 * i));
            return x;
        }

        static void Near(DoubleComplex[] expected, DoubleComplex[] actual, int digits)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int i = 0; i < expected.Length; i++)
            {
                Assert.Equal(expected[i].Real, actual[i].Real, digits);
                Assert.Equal(expected[i].Imag, actual[i].Imag, digits);
            }
        }

        [Fact]
        public void ComplexTransformsInPlaceAndBack()
        {
            var x = Signal(6);
            var data = (DoubleComplex[])x.Clone();
            using (var m = Manager(FFTPrecision.Double, FFTDomain.Complex, new[] { 6 }))
            {
                Kernel.Transform(m, FFTDirection.FORWARD, data);
                Near(Dft(x, new[] { 6 }), data, 10);
                m.SetBackwardScale(1.0 / 6);
                Kernel.Transform(m, FFTDirection.BACKWARD, data);
                Near(x, data, 10);
            }
        }

        [Fact]
        public void SingleComplexOutOfPlaceAndTwoDimensions()
        {
            var x = Signal(6);
            var input = Array.ConvertAll(x, v => new FloatComplex((float)v.Real, (float)v.Imag));
            var output = new FloatComplex[6];
            using (var m = Manager(FFTPrecision.Single, FFTDomain.Complex, new[] { 2, 3 }, inPlace: false))
            {
                Kernel.Transform(m, FFTDirection.FORWARD, input, output);
                Near(Dft(x, new[] { 2, 3 }), Array.ConvertAll(output, v => (DoubleComplex)v), 4);
                Assert.Equal((float)x[5].Imag, input[5].Imag);
            }
        }

        [Fact]
        public void RealTransformsUsePackedFormat()
        {
            double[] x = { 1, 2, 0, -1, 3, 0.5, 2, -2 };
            var X = Dft(Array.ConvertAll(x, v => new DoubleComplex(v, 0)), new[] { 8 });
            var packed = new double[8];
            using (var m = Manager(FFTPrecision.Double, FFTDomain.Real, new[] { 8 }, inPlace: false))
            {
                Kernel.Transform(m, FFTDirection.FORWARD, x, packed);
                double[] expected = { X[0].Real, X[1].Real, X[1].Imag, X[2].Real, X[2].Imag, X[3].Real, X[3].Imag, X[4].Real };
                for (int i = 0; i < 8; i++)
                    Assert.Equal(expected[i], packed[i], 10);

                m.SetBackwardScale(0.125);
                Kernel.Transform(m, FFTDirection.BACKWARD, packed);
                for (int i = 0; i < 8; i++)
                    Assert.Equal(x[i], packed[i], 10);
            }
        }

        [Fact]
        public void BatchRunsEachSignal()
        {
            var x = Signal(8);
            var data = (DoubleComplex[])x.Clone();
            using (var m = Manager(FFTPrecision.Double, FFTDomain.Complex, new[] { 4 }, count: 2, signalStride: 4))
            {
                Assert.Equal(2, m.SignalCount);
                Kernel.Transform(m, FFTDirection.FORWARD, data);
            }
            Near(Dft(new[] { x[4], x[5], x[6], x[7] }, new[] { 4 }), new[] { data[4], data[5], data[6], data[7] }, 10);
            Near(Dft(new[] { x[0], x[1], x[2], x[3] }, new[] { 4 }), new[] { data[0], data[1], data[2], data[3] }, 10);
        }

        [Fact]
        public void SettingsRoundTripThroughSerializationAndClone()
        {
            var si = Settings(FFTPrecision.Single, FFTDomain.Complex, new[] { 4, 4 }, inPlace: false, count: 3, signalStride: 20, stride: 1, offset: 2);
            using (var m = new FFTManager().FromSerializationInfo(si, new StreamingContext()))
            {
                m.SetForwardScale(0.1);
                Assert.Equal(0.1f, m.GetForwardScaleFactor());
                var stream = new MemoryStream();
                new BinaryFormatter().Serialize(stream, m);
                stream.Position = 0;
                using (var copy = (IFFTManager)new BinaryFormatter().Deserialize(stream))
                using (var clone = (IFFTManager)copy.Clone())
                {
                    foreach (var c in new[] { copy, clone })
                    {
                        Assert.Equal(2, c.Dimension);
                        Assert.Equal(4, c.Length);
                        Assert.Equal(FFTPrecision.Single, c.Precision);
                        Assert.False(c.IsInPlace());
                        Assert.Equal(3, c.SignalCount);
                        Assert.Equal(20, c.SignalStride);
                        Assert.Equal(2, c.DataOffset);
                        Assert.Equal(1, c.DataStride);
                        Assert.Equal(0.1f, c.GetForwardScaleFactor());
                        Assert.Equal(1.0, c.GetBackwardScaleFactor());
                    }
                }
            }
        }

        [Fact]
        public void InvalidConfigurationRaisesFFTKernelException()
        {
            using (var m = Manager(FFTPrecision.Double, FFTDomain.Real, new[] { 8 }))
            {
                var e = Assert.Throws<FFTKernelException>(() => m.SignalCount = 0);
                Assert.Contains("Dimension: 1 Length: 8 Precision: Double Domain: Real", e.Message);
                // The kernel reports a descriptor left uncommitted by the failed setting.
                var k = Assert.Throws<FFTKernelException>(() => Kernel.Transform(m, FFTDirection.FORWARD, new double[8], new double[8]));
                Assert.Contains("Length: 8", k.Message);
            }
            Assert.Throws<FFTKernelException>(() => Manager(FFTPrecision.Double, FFTDomain.Real, new[] { 4, 4 }));
        }
    }
}
