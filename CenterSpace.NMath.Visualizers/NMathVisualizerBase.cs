/*
 * The shared step for each visualizer here. It wraps a provider in a DataForm and shows it modally
 * through the debugger's dialog service; a null provider shows nothing.
 */
using System;
using CenterSpace.NMath.Visualizers.DataProviders;
using CenterSpace.NMath.Visualizers.Forms;
using Microsoft.VisualStudio.DebuggerVisualizers;

namespace CenterSpace.NMath.Visualizers
{
  public abstract class NMathVisualizerBase : DialogDebuggerVisualizer
  {
    protected void ShowForm( IDialogVisualizerService windowService, INMathDataProvider data, string title )
    {
      if( data != null )
      {
        // The modal form is disposed once it is closed.
        using( DataForm form = new DataForm( data, title ) )
          windowService.ShowDialog( form );
      }
    }
  }
}
