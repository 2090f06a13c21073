/*
 * Shows a DataFrame from the debugger in a grid dialog. Show fetches the inspected object and,
 * only when it is a DataFrame, wraps it in a DataFrameDataProvider and passes it to the shared
 * ShowForm helper.
 */
using System;
using CenterSpace.NMath.Stats;
using CenterSpace.NMath.Visualizers.DataProviders;
using Microsoft.VisualStudio.DebuggerVisualizers;

namespace CenterSpace.NMath.Visualizers
{
    public class DataFrameVisualizer : NMathVisualizerBase
    {
        protected override void Show( IDialogVisualizerService windowService, IVisualizerObjectProvider objectProvider )
        {
            if( objectProvider != null )
            {
                // The as cast yields null for any other type, so a mismatched object opens no
                // window.
                DataFrame df = objectProvider.GetObject() as DataFrame;
                if( df != null )
                {
                    ShowForm( windowService, new DataFrameDataProvider( df ),
                        "CenterSpace Software NMath DataFrame Visualizer" );
                }
            }
        }
    }
}
