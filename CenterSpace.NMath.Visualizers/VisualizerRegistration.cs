using System.Diagnostics;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Stats;
using CenterSpace.NMath.Visualizers;
using Microsoft.VisualStudio.DebuggerVisualizers;

// Registers each visualizer with the debugger for the type it shows.
[assembly: DebuggerVisualizer( typeof( DoubleVectorVisualizer ), typeof( VisualizerObjectSource ),
    Target = typeof( DoubleVector ), Description = "CenterSpace Software NMath DoubleVector Visualizer" )]
[assembly: DebuggerVisualizer( typeof( FloatVectorVisualizer ), typeof( VisualizerObjectSource ),
    Target = typeof( FloatVector ), Description = "CenterSpace Software NMath FloatVector Visualizer" )]
[assembly: DebuggerVisualizer( typeof( DoubleMatrixVisualizer ), typeof( VisualizerObjectSource ),
    Target = typeof( DoubleMatrix ), Description = "CenterSpace Software NMath DoubleMatrix Visualizer" )]
[assembly: DebuggerVisualizer( typeof( FloatMatrixVisualizer ), typeof( VisualizerObjectSource ),
    Target = typeof( FloatMatrix ), Description = "CenterSpace Software NMath FloatMatrix Visualizer" )]
[assembly: DebuggerVisualizer( typeof( DataFrameVisualizer ), typeof( VisualizerObjectSource ),
    Target = typeof( DataFrame ), Description = "CenterSpace Software NMath DataFrame Visualizer" )]
