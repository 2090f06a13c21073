/*
 * The contract the data form uses to size its grid, build its columns, and answer virtual-mode
 * cell value and tooltip requests.
 */
using System;
using System.Windows.Forms;

namespace CenterSpace.NMath.Visualizers.DataProviders
{
  public interface INMathDataProvider
  {
    int NumberRows { get; }

    int NumberColumns { get; }

    DataGridViewColumn[] Columns { get; }

    void ToolTipTextNeeded( object sender, DataGridViewCellToolTipTextNeededEventArgs e );

    void CellValueNeeded( object sender, DataGridViewCellValueEventArgs e );
  }
}
