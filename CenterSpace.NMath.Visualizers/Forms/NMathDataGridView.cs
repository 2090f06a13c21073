/*
 * A grid that paints each row's zero-based index in its row header, widening the header to fit.
 * After data binding, it replaces the generated column headers with column indices.
 * IsRowNumberVisible switches row numbering off.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CenterSpace.NMath.Visualizers.Forms
{
  public class NMathDataGridView : DataGridView
  {
    public NMathDataGridView()
    {
      ReadOnly = true;
    }

    private bool isRowNumberVisible_ = true;

    public bool IsRowNumberVisible
    {
      get { return isRowNumberVisible_; }
      set { isRowNumberVisible_ = value; }
    }

    protected override void OnRowPostPaint( DataGridViewRowPostPaintEventArgs e )
    {
      if( isRowNumberVisible_ )
      {
        string rowNumber = e.RowIndex.ToString();
        SizeF size = e.Graphics.MeasureString( rowNumber, Font );
        if( RowHeadersWidth < (int)(size.Width + 20) )
        {
          // The width only grows. Each painted row widens the headers to its number's text width
          // plus 20 pixels, so a long index such as 1000 keeps room for every row.
          RowHeadersWidth = (int)(size.Width + 20);
        }

        Brush brush = SystemBrushes.ControlText;
        // The number is drawn 15 pixels from the row's left edge and centred vertically in the
        // row.
        e.Graphics.DrawString( rowNumber, Font, brush,
            e.RowBounds.Location.X + 15,
            e.RowBounds.Location.Y + ((e.RowBounds.Height - size.Height) / 2) );

        base.OnRowPostPaint( e );
      }
    }

    protected override void OnDataBindingComplete( DataGridViewBindingCompleteEventArgs e )
    {
      base.OnDataBindingComplete( e );

      // If columns are generated from an object's properties, their names
      // will be too long to fit in a grid cell. So use short column names.
      for( var i = 0; i < Columns.Count; i++ )
        Columns[i].HeaderText = i.ToString();
    }
  }
}
