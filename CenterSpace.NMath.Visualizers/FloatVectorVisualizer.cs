/*
 * Shows a FloatVector from the debugger in a single-column grid dialog. It wraps the inspected
 * vector in a FloatVectorDataProvider and passes it to the shared ShowForm helper.
 */
using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Visualizers.DataProviders;
using Microsoft.VisualStudio.DebuggerVisualizers;

namespace CenterSpace.NMath.Visualizers
{
    public class FloatVectorVisualizer : NMathVisualizerBase
    {
        protected override void Show( IDialogVisualizerService windowService, IVisualizerObjectProvider objectProvider )
        {
            if( objectProvider != null )
            {
                // The as cast yields null for any other type, so a mismatched object opens no
                // window.
                FloatVector vector = objectProvider.GetObject() as FloatVector;
                if( vector != null )
                {
                    ShowForm( windowService, new FloatVectorDataProvider( vector ),
                        "CenterSpace Software NMath FloatVector Visualizer" );
                }
            }
        }
    }
}
