/*
 * Shows a DoubleVector from the debugger in a single-column grid dialog. It wraps the inspected
 * vector in a DoubleVectorDataProvider and passes it to the shared ShowForm helper.
 */
using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Visualizers.DataProviders;
using Microsoft.VisualStudio.DebuggerVisualizers;

namespace CenterSpace.NMath.Visualizers
{
    public class DoubleVectorVisualizer : NMathVisualizerBase
    {
        protected override void Show( IDialogVisualizerService windowService, IVisualizerObjectProvider objectProvider )
        {
            if( objectProvider != null )
            {
                // The as cast yields null for any other type, so a mismatched object opens no
                // window.
                DoubleVector vector = objectProvider.GetObject() as DoubleVector;
                if( vector != null )
                {
                    ShowForm( windowService, new DoubleVectorDataProvider( vector ),
                        "CenterSpace Software NMath DoubleVector Visualizer" );
                }
            }
        }
    }
}
