extern alias x86;
using System;
using System.Collections.Generic;
using CenterSpace.NMath.Core;
using Xunit;

namespace NMath.Tests
{
    /// <summary>
    /// VectorMathFunctions of both kernels through the native stand-in.
    /// </summary>
    public class VectorMathTests
    {
        public static IEnumerable<object[]> Kernels()
        {
            yield return new object[] { new CenterSpace.NMath.Kernel.VectorMathFunctions() };
            yield return new object[] { new x86::CenterSpace.NMath.Kernel.VectorMathFunctions() };
        }

        [Theory, MemberData(nameof(Kernels))]
        public void ElementWiseArithmetic(dynamic kernel)
        {
            double[] a = { 6, 8, 9 }, b = { 2, 4, 3 }, r = new double[3];
            kernel.div(3, a, b, r);
            Assert.Equal(new double[] { 3, 2, 3 }, r);
            kernel.mul(2, a, b, r);
            Assert.Equal(new double[] { 12, 32, 3 }, r);
            kernel.sub(3, a, b, r);
            Assert.Equal(new double[] { 4, 4, 6 }, r);
        }

        [Theory, MemberData(nameof(Kernels))]
        public void StridedFunctionsPackAndUnpack(dynamic kernel)
        {
            // a is read at 1, 3, 5; y is written at 0, 3, 6 and nothing else changes.
            double[] a = { 9, 0, 9, 1, 9, 2 };
            double[] y = { 0, -1, -1, 0, -1, -1, 0 };
            kernel.Exp(3, 2, 1, a, 3, 0, y);
            Assert.Equal(new[] { 1, -1, -1, Math.E, -1, -1, Math.Exp(2) }, y);

            float[] f = { 1, (float)Math.E, 0 }, g = new float[4];
            kernel.Ln(2, 1, 0, f, 2, 1, g);
            Assert.Equal(0f, g[1], 5);
            Assert.Equal(1f, g[3], 5);

            double[] c = { 0, Math.PI }, d = new double[2];
            kernel.Cos(2, 1, 0, c, 1, 0, d);
            Assert.Equal(new[] { 1.0, -1.0 }, d);
        }

        [Theory, MemberData(nameof(Kernels))]
        public void ComplexFunctionsFromOffsets(dynamic kernel)
        {
            var a = new[] { new DoubleComplex(5, 5), new DoubleComplex(0, Math.PI) };
            var y = new DoubleComplex[1];
            kernel.Exp(1, 1, a, 0, y);
            Assert.Equal(-1, y[0].Real, 12);
            Assert.Equal(0, y[0].Imag, 12);

            var f = new[] { new FloatComplex(-1, 0) };
            var g = new FloatComplex[2];
            kernel.Ln(1, 0, f, 1, g);
            Assert.Equal(0f, g[1].Real, 5);
            Assert.Equal((float)Math.PI, g[1].Imag, 5);

            var c = new[] { new DoubleComplex(0, 1) };
            kernel.Cos(1, 0, c, 0, y);
            Assert.Equal(Math.Cosh(1), y[0].Real, 12);
        }
    }
}
