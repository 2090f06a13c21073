/*
 * Shows a FloatMatrix from the debugger in a grid dialog. It wraps the inspected matrix in a
 * FloatMatrixDataProvider and passes it to the shared ShowForm helper.
 */
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Visualizers.DataProviders;
using Microsoft.VisualStudio.DebuggerVisualizers;

namespace CenterSpace.NMath.Visualizers
{
    public class FloatMatrixVisualizer : NMathVisualizerBase
    {
        protected override void Show( IDialogVisualizerService windowService, IVisualizerObjectProvider objectProvider )
        {
            if( objectProvider != null )
            {
                // The as cast yields null for any other type, so a mismatched object opens no
                // window.
                FloatMatrix matrix = objectProvider.GetObject() as FloatMatrix;
                if( matrix != null )
                {
                    ShowForm( windowService, new FloatMatrixDataProvider( matrix ),
                        "CenterSpace Software NMath FloatMatrix Visualizer" );
                }
            }
        }
    }
}
