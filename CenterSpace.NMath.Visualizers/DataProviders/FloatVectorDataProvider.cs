/*
 * Shows a FloatVector as a single-column grid with one row per element, so the base class supplies
 * one column headed "0".
 */
using System;
using System.Windows.Forms;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Visualizers.DataProviders
{
  public class FloatVectorDataProvider : NMathDataProviderBase
  {
    private FloatVector source;
    
    public FloatVectorDataProvider( FloatVector _source )
    {
      source = _source;
    }

    public override int NumberRows
    {
      get
      {
        if( source != null )
          return source.Length; 
        
        return 0;
      }
    }

    public override int NumberColumns
    {
      // This stays 1 even with no vector, so the header column still appears with zero rows.
      get { return 1; }
    }

    public override void CellValueNeeded( object sender, DataGridViewCellValueEventArgs e )
    {
      // Only the row is checked, because column 0 is the only column.
      if( source != null && e.RowIndex >= 0 && e.RowIndex < NumberRows )
      {
        e.Value = source[e.RowIndex];
      }
      else
      {
        e.Value = String.Empty;
      }
    }
  }
}
