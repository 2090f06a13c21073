using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Stats;
using CenterSpace.NMath.Visualizers;
using Microsoft.VisualStudio.DebuggerVisualizers;

/// <summary>
/// Opens one of the visualizers on a small sample object through the development host.
/// Usage: VisualizerHost DoubleVector|FloatVector|DoubleMatrix|FloatMatrix|DataFrame
/// </summary>
static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        object sample;
        Type visualizer;
        switch (args.Length == 1 ? args[0] : "")
        {
            case "DoubleVector":
                sample = new DoubleVector(1.5, 2.25, Math.PI);
                visualizer = typeof(DoubleVectorVisualizer);
                break;
            case "FloatVector":
                sample = new FloatVector(1.5f, -2f, 0.125f);
                visualizer = typeof(FloatVectorVisualizer);
                break;
            case "DoubleMatrix":
                sample = new DoubleMatrix(new double[] { 1, 2, 3, 4, 5, 6 }, 2, 3, 0, 1, 2);
                visualizer = typeof(DoubleMatrixVisualizer);
                break;
            case "FloatMatrix":
                sample = new FloatMatrix(new float[] { 1, 2, 3, 4, 5, 6 }, 3, 2, 0, 1, 3);
                visualizer = typeof(FloatMatrixVisualizer);
                break;
            case "DataFrame":
                sample = new DataFrame(new[] { "Name", "Age" }, new object[,] { { "Ann", 34 }, { "Bob", null } });
                visualizer = typeof(DataFrameVisualizer);
                break;
            default:
                Console.Error.WriteLine("usage: VisualizerHost DoubleVector|FloatVector|DoubleMatrix|FloatMatrix|DataFrame");
                return 2;
        }
        new VisualizerDevelopmentHost(sample, visualizer).ShowVisualizer();
        return 0;
    }
}
