/*
 * Adapts a DataFrame to the grid's provider contract. The row and column counts come from the
 * frame, the column headers from its column names, and the virtual-mode grid fetches cell values
 * one at a time as it asks for them. When the names or the frame are missing, it falls back to the
 * base class's numbered headers and row,column tooltips.
 */
using System;
using System.Windows.Forms;
using CenterSpace.NMath.Stats;

namespace CenterSpace.NMath.Visualizers.DataProviders
{
  public class DataFrameDataProvider : NMathDataProviderBase
  {
    private DataFrame source;
    
    public DataFrameDataProvider( DataFrame _source )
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

        // A null frame reports -1 columns, so the Columns checks (> 0) build no columns.
        return -1;
      }
    }

    public override DataGridViewColumn[] Columns
    {
      get
      {
        if( NumberColumns > 0 && source != null && source.ColumnNames != null )
        {
          DataGridViewColumn[] cols = new DataGridViewColumn[NumberColumns];
          for( int i = 0; i < cols.Length; i++ )
          {
            DataGridViewColumn column = new DataGridViewTextBoxColumn();
            column.FillWeight = 1.0f;
            cols[i] = column;
            // Header i is the i-th column name, so the headers follow the frame's column order.
            column.HeaderText = source.ColumnNames[i];
          }
          return cols;
        }
        else
        {
          return base.Columns;
        }
      }
    }

    public override void ToolTipTextNeeded( object sender, DataGridViewCellToolTipTextNeededEventArgs e )
    {
      if( source != null )
      {
        if( source.ColumnNames != null
              && e.ColumnIndex >= 0 && e.ColumnIndex < source.ColumnNames.Length )
        {
          string name = source.ColumnNames[e.ColumnIndex];
          // The tooltip pairs the row index with the column name, e.g. row 3 of a column named Age
          // gives "3,Age". If the names are missing or the index is out of range, no tooltip text
          // is set.
          e.ToolTipText = String.Format( "{0},{1}", e.RowIndex, name );
        }
      }
      else
      {
        base.ToolTipTextNeeded( sender, e );
      }
    }

    public override void CellValueNeeded( object sender, DataGridViewCellValueEventArgs e )
    {
      if( source != null && 
        e.RowIndex >= 0 && e.RowIndex < NumberRows &&
        e.ColumnIndex >= 0 && e.ColumnIndex < NumberColumns )
      {
        object obj = source[e.RowIndex, e.ColumnIndex];
        if( obj != null )
        {
          e.Value = obj;
        }
        else
        {
          // Null cells are shown as empty text instead of leaving the value null.
          e.Value = String.Empty;
        }
      }
      else
      {
        e.Value = String.Empty;
      }
    }
  }
}
