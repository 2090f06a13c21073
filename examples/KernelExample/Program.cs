using System;
using System.Linq;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Kernel;

/// <summary>
/// Goes through the library as a caller does: a matrix product and a linear solve (DotNetBlas),
/// vector exp (VectorMathFunctions), a forward and backward FFT and a convolution.
/// </summary>
static class Program
{
    static string Show(params double[] v) { return "[" + string.Join(", ", v.Select(x => x.ToString("0.####"))) + "]"; }

    static void Main()
    {
        var blas = new DotNetBlas();

        // [1 2; 3 4] * [5 6; 7 8], column-major.
        var a = new DoubleMatrix(new double[] { 1, 3, 2, 4 }, 2, 2, 0, 1, 2);
        var b = new DoubleMatrix(new double[] { 5, 7, 6, 8 }, 2, 2, 0, 1, 2);
        var c = new DoubleMatrix(2, 2);
        blas.GeneralMatrixMultiply('N', 'N', 2, 2, 2, a, b, c);
        Console.WriteLine("A*B = " + Show(c[0, 0], c[0, 1], c[1, 0], c[1, 1]) + " (row by row)");

        // Solve [4 1; 1 3] x = [1; 2]; the symmetric positive definite solver overwrites b with x.
        var spd = new DoubleDataBlock(new double[] { 4, 1, 1, 3 }, 0);
        var rhs = new DoubleDataBlock(new double[] { 1, 2 }, 0);
        int info = blas.SolveSymPd('U', 2, 1, spd, 2, rhs, 2);
        Console.WriteLine("solve [4 1; 1 3] x = [1; 2]: x = " + Show(rhs.Data) + ", info " + info);

        var vm = new VectorMathFunctions();
        double[] v = { 0, 1, 2 }, e = new double[3];
        vm.Exp(3, 1, 0, v, 1, 0, e);
        Console.WriteLine("exp" + Show(v) + " = " + Show(e));

        // An FFT manager is made from its stored settings, as the library makes it.
        var si = new SerializationInfo(typeof(FFTManager), new FormatterConverter());
        si.AddValue("Precision", FFTPrecision.Double);
        si.AddValue("Domain", FFTDomain.Complex);
        si.AddValue("Dimension", 1);
        si.AddValue("Lengths", new[] { 4 });
        si.AddValue("InPlace", true);
        si.AddValue("ForwardScale", 1.0);
        si.AddValue("BackwardScale", 0.25);
        si.AddValue("DataStride", 1);
        si.AddValue("DataOffset", 0);
        si.AddValue("SignalStride", 0);
        si.AddValue("SignalCount", 1);
        using (IFFTManager fft = new FFTManager().FromSerializationInfo(si, new StreamingContext()))
        {
            IFFTKernel kernel = new FFTKernelInstantiator().CreateKernel();
            var signal = new[] { new DoubleComplex(1), new DoubleComplex(2), new DoubleComplex(0), new DoubleComplex(-1) };
            Console.WriteLine("signal   " + string.Join(", ", signal));
            kernel.Transform(fft, FFTDirection.FORWARD, signal);
            Console.WriteLine("forward  " + string.Join(", ", signal));
            kernel.Transform(fft, FFTDirection.BACKWARD, signal);
            Console.WriteLine("backward " + string.Join(", ", signal));
        }

        var conv = new Convolution();
        double[] x = { 1, 2, 3 }, y = { 0, 1, 0.5 }, z = new double[5];
        IConvCorrManager task = conv.NewConvTask1d(ConvolutionMode.Auto, 3, 3, 5);
        conv.Execute1DConvTask(task, x, 1, 0, y, 1, 0, z, 1, 0);
        conv.ConvDeleteTask(task);
        Console.WriteLine("conv(" + Show(x) + ", " + Show(y) + ") = " + Show(z));
    }
}
