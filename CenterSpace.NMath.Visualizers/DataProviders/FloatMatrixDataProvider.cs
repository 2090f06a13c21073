/*
 * Feeds a FloatMatrix to the grid cell by cell. Its Rows and Cols set the grid size, and the base
 * class supplies the numbered headers and tooltips.
 */
using System;
using System.Windows.Forms;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Visualizers.DataProviders
{
  public class FloatMatrixDataProvider : NMathDataProviderBase
  {
    private FloatMatrix source;
    
    public FloatMatrixDataProvider( FloatMatrix _source )
    {
      source = _source;
    }

    public override int NumberRows
    {
      get
      {
        if( source != null )
          return source.Rows;

        return 0;
      }
    }

    public override int NumberColumns
    {
      get
      {
        if( source != null )
          return source.Cols;

        // With no matrix, -1 columns makes the base Columns return null, so the form adds no
        // columns.
        return -1;
      }
    }

    public override void CellValueNeeded( object sender, DataGridViewCellValueEventArgs e )
    {
      if( source != null && 
        e.RowIndex >= 0 && e.RowIndex < NumberRows &&
        e.ColumnIndex >= 0 && e.ColumnIndex < NumberColumns )
      {
        e.Value = source[e.RowIndex, e.ColumnIndex];
      }
      else
      {
        // Out-of-range requests and a missing matrix both show empty text.
        e.Value = String.Empty;
      }
    }
  }
}
