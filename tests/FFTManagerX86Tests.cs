extern alias x86;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using CenterSpace.NMath.Core;
using Xunit;
using FFTManager = x86::CenterSpace.NMath.Kernel.FFTManager;

namespace NMath.Tests
{
    /// <summary>
    /// The 32-bit kernel's FFTManager over the stand-in's descriptor API.
    /// </summary>
    public class FFTManagerX86Tests
    {
        [Theory]
        [InlineData(FFTPrecision.Single, FFTDomain.Real, new[] { 8 })]
        [InlineData(FFTPrecision.Double, FFTDomain.Real, new[] { 4, 6 })]
        [InlineData(FFTPrecision.Single, FFTDomain.Complex, new[] { 2, 3 })]
        [InlineData(FFTPrecision.Double, FFTDomain.Complex, new[] { 5 })]
        public void SettingsSurviveCloneAndSerialization(FFTPrecision precision, FFTDomain domain, int[] lengths)
        {
            var si = FFTTests.Settings(precision, domain, lengths, inPlace: false, count: 2, signalStride: 64, stride: 2, offset: 1);
            using (var m = new FFTManager().FromSerializationInfo(si, new StreamingContext()))
            {
                m.SetBackwardScale(0.25);
                var stream = new MemoryStream();
                new BinaryFormatter().Serialize(stream, m);
                stream.Position = 0;
                using (var copy = (IFFTManager)new BinaryFormatter().Deserialize(stream))
                using (var clone = (IFFTManager)m.Clone())
                {
                    foreach (var c in new[] { m, copy, clone })
                    {
                        Assert.Equal(lengths.Length, c.Dimension);
                        Assert.Equal(lengths[0], c.Length);
                        Assert.Equal(precision, c.Precision);
                        Assert.Equal(domain, c.Domain);
                        Assert.False(c.IsInPlace());
                        Assert.Equal(2, c.DataStride);
                        Assert.Equal(1, c.DataOffset);
                        Assert.Equal(2, c.SignalCount);
                        Assert.Equal(64, c.SignalStride);
                        Assert.Equal(1.0, c.GetForwardScaleFactor());
                        Assert.Equal(0.25, c.GetBackwardScaleFactor());
                    }
                }
                m.SetInPlace();
                Assert.True(m.IsInPlace());
            }
        }

        [Fact]
        public void InvalidSettingRaisesFFTKernelException()
        {
            using (var m = new FFTManager().FromSerializationInfo(FFTTests.Settings(FFTPrecision.Double, FFTDomain.Complex, new[] { 16 }), new StreamingContext()))
            {
                // The setter leaves the status to the next checked commit.
                m.DataStride = 0;
                var e = Assert.Throws<FFTKernelException>(() => m.CommitConfiguration());
                Assert.Contains("Dimension: 1 Length: 16 Precision: Double Domain: Complex", e.Message);
            }
        }
    }
}
