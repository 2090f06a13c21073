using System;
using System.Linq;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Kernel;
using Xunit;

namespace NMath.Tests
{
    /// <summary>
    /// MatrixDotNetBlas (64-bit kernel) through the stand-in. Most cases use the symmetric positive
    /// definite A = [4 1 0; 1 4 1; 0 1 4] with x = [1 2 3], b = A x = [6 12 14] and
    /// 1 / (|A|_1 |inv(A)|_1) = 7/18, in each element type the routine takes.
    /// </summary>
    public class MatrixDotNetBlasTests
    {
        readonly MatrixDotNetBlas mk = new MatrixDotNetBlas();
        const double RCond = 7.0 / 18;
        static readonly double[] B = { 6, 12, 14 }, X = { 1, 2, 3 };

        static dynamic Block(string type, params double[] values)
        {
            var v = (double[])values.Clone();
            switch (type)
            {
                case "float": return new FloatDataBlock(v.Select(x => (float)x).ToArray(), 0);
                case "double": return new DoubleDataBlock(v, 0);
                case "FloatComplex": return new FloatComplexDataBlock(v.Select(x => new FloatComplex((float)x, 0)).ToArray(), 0);
                default: return new DoubleComplexDataBlock(v.Select(x => new DoubleComplex(x, 0)).ToArray(), 0);
            }
        }

        static double Re(object o)
        {
            if (o is float) return (float)o;
            if (o is double) return (double)o;
            if (o is FloatComplex) return ((FloatComplex)o).Real;
            return ((DoubleComplex)o).Real;
        }

        static void Near(double[] expected, dynamic block, int count = -1)
        {
            int n = count < 0 ? expected.Length : count;
            for (int i = 0; i < n; i++)
                Assert.Equal(expected[i], Re(block[i]), 4);
        }

        // Upper triangle of A packed by columns, and of inv(A) = [15 -4 1; -4 16 -4; 1 -4 15] / 56.
        static readonly double[] PackedA = { 4, 1, 4, 0, 1, 4 };
        static readonly double[] PackedInverse = { 15 / 56.0, -4 / 56.0, 16 / 56.0, 1 / 56.0, -4 / 56.0, 15 / 56.0 };

        [Theory]
        [InlineData("float")]
        [InlineData("FloatComplex")]
        [InlineData("DoubleComplex")]
        public void BandedLUSolvesAndEstimatesCondition(string type)
        {
            // General band storage with kl = ku = 1 and room for fill-in: ldab = 4, row kl+ku+i-j.
            var ab = Block(type, 0, 0, 4, 1, 0, 1, 4, 1, 0, 1, 4, 0);
            var ipiv = new int[3];
            Assert.Equal(0, mk.BandedFact(3, 3, 1, 1, ab, 4, ipiv));
            var b = Block(type, B);
            Assert.Equal(0, mk.SolveFromBandFact('N', 3, 1, 1, 1, ab, 4, ipiv, b, 3));
            Near(X, b);
            Assert.Equal(RCond, (double)mk.CondNumberFromBandFact('1', 3, 1, 1, ab, 4, ipiv, 6), 4);
            Assert.Equal(new[] { 0, 1, 2 }, ipiv);

            // A zero column is reported by its one-based index.
            Assert.Equal(2, mk.BandedFact(3, 3, 1, 1, Block(type, 0, 0, 4, 1, 0, 0, 0, 0, 0, 1, 4, 0), 4, new int[3]));
        }

        [Theory]
        [InlineData("float")]
        [InlineData("FloatComplex")]
        [InlineData("DoubleComplex")]
        public void BandedCholeskySolvesAndEstimatesCondition(string type)
        {
            // Upper band storage with kd = 1: ldab = 2, row kd+i-j.
            var ab = Block(type, 0, 4, 1, 4, 1, 4);
            Assert.Equal(0, mk.SymPDBandFact(3, 1, ab, 2));
            var b = Block(type, B);
            Assert.Equal(0, mk.SolveFromSymPDBandFact(3, 1, 1, ab, 2, b, 3));
            Near(X, b);
            Assert.Equal(RCond, (double)mk.CondNumberFromSymPDBandFact(3, 1, ab, 2, 6), 4);
            // Not positive definite: the leading minor of order 2 fails.
            Assert.Equal(2, mk.SymPDBandFact(3, 1, Block(type, 0, 1, 3, 1, 1, 1), 2));
        }

        [Theory]
        [InlineData("float")]
        [InlineData("FloatComplex")]
        [InlineData("DoubleComplex")]
        public void PackedSymmetricFactorSolveConditionInverse(string type)
        {
            var ap = Block(type, PackedA);
            var ipiv = new int[3];
            Assert.Equal(0, mk.SymFact(3, ap, ipiv));
            var b = Block(type, B);
            Assert.Equal(0, mk.SolveSymFromFact(3, 1, ap, ipiv, b, 3));
            Near(X, b);
            Assert.Equal(RCond, (double)mk.CondNumberFromSymFact(3, ap, ipiv, 6), 4);
            Assert.Equal(0, mk.InverseFromSymFact(3, ap, ipiv));
            Near(PackedInverse, ap);
            Assert.True(mk.SymFact(2, Block(type, 0, 0, 0), new int[2]) > 0);
        }

        [Theory]
        [InlineData("float")]
        [InlineData("DoubleComplex")]
        public void PackedPositiveDefiniteFactorSolveConditionInverse(string type)
        {
            var ap = Block(type, PackedA);
            Assert.Equal(0, mk.SymPDFact(3, ap));
            var b = Block(type, B);
            Assert.Equal(0, mk.SolveSymPDFromFact(3, 1, ap, b, 3));
            Near(X, b);
            Assert.Equal(RCond, (double)mk.CondNumberFromSymPDFact(3, ap, 6), 4);
            Assert.Equal(0, mk.InverseFromSymPDFact(3, ap));
            Near(PackedInverse, ap);
            Assert.Equal(1, mk.SymPDFact(2, Block(type, -1, 0, 1)));
        }

        [Theory]
        [InlineData("float")]
        [InlineData("double")]
        [InlineData("DoubleComplex")]
        public void TridiagonalLU(string type)
        {
            dynamic dl = Block(type, 1, 1), d = Block(type, 4, 4, 4), du = Block(type, 1, 1), du2 = Block(type, 0);
            var ipvt = new int[3];
            Assert.Equal(0, mk.TriDiagLUFact(3, dl, d, du, du2, ipvt));
            var b = Block(type, B);
            Assert.Equal(0, mk.SolveTriDiagFromLUFact(3, 1, dl, d, du, du2, ipvt, b, 3));
            Near(X, b);
            if (type != "double")
                Assert.Equal(RCond, (double)mk.CondNumberFromTriDiagLU('1', 3, dl, d, du, du2, ipvt, 6), 4);
            Assert.Equal(2, mk.TriDiagLUFact(2, Block(type, 0), Block(type, 1, 0), Block(type, 0), Block(type, 0), new int[2]));
        }

        [Theory]
        [InlineData("float")]
        [InlineData("DoubleComplex")]
        public void TridiagonalPositiveDefinite(string type)
        {
            // The diagonal is real in both forms.
            dynamic d = type == "float" ? Block(type, 4, 4, 4) : Block("double", 4, 4, 4), e = Block(type, 1, 1);
            Assert.Equal(0, mk.SymPDTriDiagFact(3, d, e));
            var b = Block(type, B);
            Assert.Equal(0, mk.SolveSymPDTriDiagFromFact(3, 1, d, e, b, 3));
            Near(X, b);
            Assert.Equal(RCond, (double)mk.CondNumberFromSymPDTriDiagFact(3, d, e, 6), 4);
            Assert.Equal(1, mk.SymPDTriDiagFact(2, type == "float" ? Block(type, -1, 1) : Block("double", -1, 1), Block(type, 0)));
        }

        [Theory]
        [InlineData("float")]
        [InlineData("FloatComplex")]
        [InlineData("DoubleComplex")]
        public void PackedTriangularSolveInverseCondition(string type)
        {
            // U = [2 1; 0 4] packed by columns; U x = [4 8] gives x = [1 2]; U' x = [2 9] gives x = [1 2].
            var b = Block(type, 4, 8);
            Assert.Equal(0, mk.SolvePackedUpperTriSystem(2, 1, Block(type, 2, 1, 4), b, 2));
            Near(new double[] { 1, 2 }, b);
            b = Block(type, 2, 9);
            Assert.Equal(0, mk.SolvePackedLowerTriSystem(2, 1, Block(type, 2, 1, 4), b, 2));
            Near(new double[] { 1, 2 }, b);
            var u = Block(type, 2, 1, 4);
            Assert.Equal(0, mk.InverseOfPackedUpperTriSystem(2, u));
            Near(new[] { 0.5, -0.125, 0.25 }, u);
            // |U|_1 = 5, |inv(U)|_1 = 0.5.
            Assert.Equal(0.4, (double)mk.ConditionNumOfPackedUpperTriMat('1', 2, Block(type, 2, 1, 4)), 4);
            Assert.Equal(2, mk.InverseOfPackedUpperTriSystem(2, Block(type, 2, 1, 0)));
        }

        [Theory]
        [InlineData("FloatComplex")]
        [InlineData("DoubleComplex")]
        public void QRFactorAndQ(string type)
        {
            // A = [3 1; 4 2] (columns [3 4], [1 2]): R = [-5 -2.2; 0 +-0.4], Q's first column -[0.6 0.8].
            var a = Block(type, 3, 4, 1, 2);
            var tau = Block(type, 0, 0);
            Assert.Equal(0, mk.QRDecomp(2, 2, a, 2, tau));
            Assert.Equal(-5, Re(a[0]), 4);
            Assert.Equal(-2.2, Re(a[2]), 4);
            double r11 = Re(a[3]);
            Assert.Equal(0.4, Math.Abs(r11), 4);
            // Q' A gives R back.
            var c = Block(type, 3, 4, 1, 2);
            Assert.Equal(0, mk.MultiplyByQFromQR('L', 'C', 2, 2, 2, a, 2, tau, c, 2));
            Near(new[] { -5, 0, -2.2, r11 }, c);
            Assert.Equal(0, mk.GetQFromQR(2, 2, 2, a, 2, tau));
            Near(new[] { -0.6, -0.8 }, a, 2);

            // With pivoting the larger column comes first.
            var p = Block(type, 1, 0, 0, 5);
            var jpvt = new int[2];
            Assert.Equal(0, mk.QRDecompWithPivoting(2, 2, p, 2, jpvt, Block(type, 0, 0)));
            Assert.Equal(5, Math.Abs(Re(p[0])), 4);
        }

        [Theory]
        [InlineData("float")]
        [InlineData("double")]
        [InlineData("DoubleComplex")]
        public void EigenvaluesOfGeneralAndSymmetricMatrices(string type)
        {
            // [2 1; 1 2] has eigenvalues 1 and 3.
            var packed = Block(type, 2, 1, 2);
            dynamic w = type == "DoubleComplex" ? Block("double", 0, 0) : Block(type, 0, 0);
            var z = Block(type, 0, 0, 0, 0);
            var ifail = new int[2];
            int found = mk.SymmetricPackedEigDecomp('V', 'A', 2, packed, 0, 0, 0, 0, 0, w, z, 2, ifail);
            Assert.Equal(0, found);
            Near(new double[] { 1, 3 }, w);

            // [2 1; 0 3] is upper triangular: eigenvalues 2 and 3.
            var a = Block(type, 2, 0, 1, 3);
            dynamic none = Block("double", 0, 0);
            // The NaN keeps the leading 3x3 block from converging (info 3); only the trailing 5 did,
            // and it comes back first in an offset block.
            var stuck = Block(type, 1, 1, 0, 0, 2, 1, 1, 0, double.NaN, 2, 1, 0, 0, 0, 0, 5);
            if (type == "DoubleComplex")
            {
                var wc = Block(type, 0, 0);
                Assert.Equal(0, mk.GeneralEigDecomp('N', 'N', 'N', 'N', 2, a, 2, wc, Block(type, 0), 1, Block(type, 0), 1, none, none));
                Assert.Equal(new double[] { 2, 3 }, new double[] { Re(wc[0]), Re(wc[1]) }.OrderBy(v => v).Select(v => Math.Round(v, 6)));
                var w4 = new DoubleComplexDataBlock(new DoubleComplex[5], 1);
                Assert.Equal(1, mk.GeneralEigDecomp('N', 'N', 'N', 'N', 4, stuck, 4, w4, Block(type, 0), 1, Block(type, 0), 1, none, none));
                Assert.Equal(5, Re(w4[0]));
            }
            else
            {
                var wr = Block(type, 0, 0);
                var wi = Block(type, 0, 0);
                var extra = Block(type, 0, 0);
                Assert.Equal(0, mk.GeneralEigDecomp('N', 'N', 'N', 'N', 2, a, 2, wr, wi, Block(type, 0), 1, Block(type, 0), 1, extra, extra));
                Assert.Equal(new double[] { 2, 3 }, new double[] { Re(wr[0]), Re(wr[1]) }.OrderBy(v => v).Select(v => Math.Round(v, 4)));
                dynamic r4 = type == "float" ? (dynamic)new FloatDataBlock(new float[5], 1) : new DoubleDataBlock(new double[5], 1);
                dynamic i4 = Block(type, 0, 0, 0, 0);
                Assert.Equal(1, mk.GeneralEigDecomp('N', 'N', 'N', 'N', 4, stuck, 4, r4, i4, Block(type, 0), 1, Block(type, 0), 1, extra, extra));
                Assert.Equal(5, Re(r4[0]));
            }
        }

        [Fact]
        public void BadArgumentComesBackAsNegativeInfo()
        {
            // lda = 1 < m = 2 is the QR's 4th argument, found by the stand-in's workspace query.
            Assert.Equal(-4, mk.QRDecomp(2, 2, Block("DoubleComplex", 3, 4, 1, 2), 1, Block("DoubleComplex", 0, 0)));
            // Balance 'Q' is the general eigen driver's 1st argument, found by LAPACK itself.
            dynamic d = Block("double", 0, 0);
            Assert.Equal(-1, mk.GeneralEigDecomp('Q', 'N', 'N', 'N', 2, Block("double", 2, 0, 1, 3), 2, d, d, Block("double", 0), 1, Block("double", 0), 1, d, d));
        }

        [Theory]
        [InlineData("FloatComplex")]
        [InlineData("DoubleComplex")]
        public void SingularValuesByDivideAndConquer(string type)
        {
            // [3 0; 4 5] has singular values sqrt(45) and sqrt(5).
            var a = Block(type, 3, 4, 0, 5);
            dynamic s = type == "FloatComplex" ? Block("float", 0, 0) : Block("double", 0, 0);
            Assert.Equal(0, mk.SVDFromGeneralDC('N', 2, 2, a, 2, s, Block(type, 0), 1, Block(type, 0), 1));
            Near(new[] { Math.Sqrt(45), Math.Sqrt(5) }, s);
        }

        [Fact]
        public void GeneralizedSingularValuesAgainstTheIdentity()
        {
            // With B = I, alpha / beta are the singular values of A = diag(3, 4).
            int k = 0, l = 0;
            var alpha = new float[2];
            var beta = new float[2];
            Assert.Equal(0, mk.GeneralizedSVD('N', 'N', 'N', 2, 2, 2, new float[] { 3, 0, 0, 4 }, new float[] { 1, 0, 0, 1 },
                2, 2, 1, 1, 1, ref k, ref l, alpha, beta, new float[1], new float[1], new float[1]));
            Assert.Equal(new[] { 3.0, 4.0 }, alpha.Zip(beta, (x, y) => Math.Round(x / (double)y, 4)).OrderBy(v => v));

            var za = new DoubleComplex[] { 3, 0, 0, 4 };
            var zb = new DoubleComplex[] { 1, 0, 0, 1 };
            var dalpha = new double[2];
            var dbeta = new double[2];
            Assert.Equal(0, mk.GeneralizedSVD('N', 'N', 'N', 2, 2, 2, za, zb, 2, 2, 1, 1, 1, ref k, ref l, dalpha, dbeta,
                new DoubleComplex[1], new DoubleComplex[1], new DoubleComplex[1]));
            Assert.Equal(new[] { 3.0, 4.0 }, dalpha.Zip(dbeta, (x, y) => Math.Round(x / y, 8)).OrderBy(v => v));
        }

        [Fact]
        public void LowerTriangularProductOfPackedRows()
        {
            // Rows of the lower triangle packed one after another: [1], [2 3] times x = [1 1].
            var y = new DoubleComplexDataBlock(2);
            mk.LowerTriangularProduct(2, new DoubleComplexDataBlock(new DoubleComplex[] { 1, 2, 3 }, 0), 1,
                new DoubleComplexDataBlock(new DoubleComplex[] { 1, new DoubleComplex(0, 1) }, 0), 1, y);
            Assert.Equal(new DoubleComplex(1, 0), y[0]);
            Assert.Equal(new DoubleComplex(2, 3), y[1]);
        }
    }
}
