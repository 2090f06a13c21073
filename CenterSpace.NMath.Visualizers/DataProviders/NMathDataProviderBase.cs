/*
 * Shared provider base. Subclasses supply the counts and cell values, while this class builds
 * default columns headed by index and default row,column tooltips.
 */
using System;
using System.Windows.Forms;

namespace CenterSpace.NMath.Visualizers.DataProviders
{
  public abstract class NMathDataProviderBase : INMathDataProvider
  {
    public abstract int NumberRows { get; }

    public abstract int NumberColumns { get; }

    public virtual DataGridViewColumn[] Columns
    {
      get
      {
        // Zero or negative column counts yield null rather than an empty array, and DataForm
        // treats null as no columns.
        if( NumberColumns > 0 )
        {
          DataGridViewColumn[] cols = new DataGridViewColumn[NumberColumns];
          for( int i = 0; i < cols.Length; i++ )
          {
            DataGridViewColumn column = new DataGridViewTextBoxColumn();
            column.FillWeight = 1.0f;
            cols[i] = column;
            // Headers are zero-based indices, e.g. three columns get "0", "1" and "2".
            column.HeaderText = i.ToString();
          }
          return cols;
        }
        return null;
      }
    }

    public abstract void CellValueNeeded( object sender, DataGridViewCellValueEventArgs e );

    public virtual void ToolTipTextNeeded( object sender, DataGridViewCellToolTipTextNeededEventArgs e )
    {
      // For example, the cell at row 2, column 5 gets "2,5".
      e.ToolTipText = String.Format( "{0},{1}", e.RowIndex, e.ColumnIndex );
    }
  }
}
