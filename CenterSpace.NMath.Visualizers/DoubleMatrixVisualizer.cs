/*
 * Shows a DoubleMatrix from the debugger in a grid dialog. It wraps the inspected matrix in a
 * DoubleMatrixDataProvider and passes it to the shared ShowForm helper.
 */
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Visualizers.DataProviders;
using Microsoft.VisualStudio.DebuggerVisualizers;

namespace CenterSpace.NMath.Visualizers
{
    public class DoubleMatrixVisualizer : NMathVisualizerBase
    {
        protected override void Show( IDialogVisualizerService windowService, IVisualizerObjectProvider objectProvider )
        {
            if( objectProvider != null )
            {
                // The as cast yields null for any other type, so a mismatched object opens no
                // window.
                DoubleMatrix matrix = objectProvider.GetObject() as DoubleMatrix;
                if( matrix != null )
                {
                    ShowForm( windowService, new DoubleMatrixDataProvider( matrix ),
                        "CenterSpace Software NMath DoubleMatrix Visualizer" );
                }
            }
        }
    }
}
