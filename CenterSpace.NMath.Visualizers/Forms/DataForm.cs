/*
 * A modal window that shows a provider's data in a read-only virtual-mode grid. InitializeData
 * adds the provider's columns, creates one empty row per data row, and routes the grid's cell
 * value and tooltip requests to the provider. The Precision spinner sets how many decimals are
 * shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CenterSpace.NMath.Visualizers.DataProviders;

namespace CenterSpace.NMath.Visualizers.Forms
{
  public partial class DataForm : Form
  {
    private INMathDataProvider data;

    public DataForm( INMathDataProvider _data, string _title )
    {
      // This must run first, because it creates dataGrid and the spinner that InitializeData uses.
      InitializeComponent();
      data = _data;
      this.Text = _title;
      InitializeData();
    }

    private void InitializeData()
    {
      if( data != null )
      {
        dataGrid.VirtualMode = true;
        dataGrid.ReadOnly = true;
        dataGrid.AllowUserToAddRows = false;
        dataGrid.AllowUserToDeleteRows = false;

        DataGridViewColumn[] cols = data.Columns;
        if( cols != null && cols.Length > 0 )
          dataGrid.Columns.AddRange( cols );

        // Applies the spinner's starting value as the format before any cell is shown.
        numericUpDown1_ValueChanged(null, null);

        if( data.NumberRows > 0 )
        {
          dataGrid.Rows.Add();
          if( data.NumberRows > 1 )
            dataGrid.Rows.AddCopies( 0, data.NumberRows - 1 );
        }

        dataGrid.CellValueNeeded += data.CellValueNeeded;
        dataGrid.CellToolTipTextNeeded += data.ToolTipTextNeeded;
      }
    }

    private void numericUpDown1_ValueChanged( object sender, EventArgs e )
    {
      // Builds a fixed-point format, e.g. a value of 2 gives "F2", so 3.14159 is shown as 3.14.
      string format = String.Format( "F{0}", numericUpDown1.Value );
      DataGridViewCellStyle style = new DataGridViewCellStyle( dataGrid.DefaultCellStyle );
      style.Format = format;
      dataGrid.DefaultCellStyle = style;
    }
  }
}
