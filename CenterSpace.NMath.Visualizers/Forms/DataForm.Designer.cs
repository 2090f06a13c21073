namespace CenterSpace.NMath.Visualizers.Forms
{
  partial class DataForm
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose( bool disposing )
    {
      if( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( DataForm ) );
      this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
      this.label1 = new System.Windows.Forms.Label();
      this.dataGrid = new CenterSpace.NMath.Visualizers.Forms.NMathDataGridView();
      ( (System.ComponentModel.ISupportInitialize)( this.numericUpDown1 ) ).BeginInit();
      ( (System.ComponentModel.ISupportInitialize)( this.dataGrid ) ).BeginInit();
      this.SuspendLayout();
      // 
      // numericUpDown1
      // 
      this.numericUpDown1.Location = new System.Drawing.Point( 401, 2 );
      this.numericUpDown1.Maximum = new decimal( new int[] { 10, 0, 0, 0 } );
      this.numericUpDown1.Name = "numericUpDown1";
      this.numericUpDown1.Size = new System.Drawing.Size( 120, 20 );
      this.numericUpDown1.TabIndex = 1;
      this.numericUpDown1.Value = new decimal( new int[] { 2, 0, 0, 0 } );
      this.numericUpDown1.ValueChanged += new System.EventHandler( this.numericUpDown1_ValueChanged );
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point( 345, 6 );
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size( 50, 13 );
      this.label1.TabIndex = 2;
      this.label1.Text = "Precision";
      // 
      // dataGrid
      // 
      this.dataGrid.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
            | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.dataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGrid.Location = new System.Drawing.Point( 0, 30 );
      this.dataGrid.Name = "dataGrid";
      this.dataGrid.ReadOnly = true;
      this.dataGrid.Size = new System.Drawing.Size( 532, 364 );
      this.dataGrid.TabIndex = 0;
      this.dataGrid.VirtualMode = true;
      // 
      // DataForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size( 533, 395 );
      this.Controls.Add( this.label1 );
      this.Controls.Add( this.numericUpDown1 );
      this.Controls.Add( this.dataGrid );
      this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
      this.MinimizeBox = false;
      this.Name = "DataForm";
      this.Text = "DataForm";
      ( (System.ComponentModel.ISupportInitialize)( this.numericUpDown1 ) ).EndInit();
      ( (System.ComponentModel.ISupportInitialize)( this.dataGrid ) ).EndInit();
      this.ResumeLayout( false );
      this.PerformLayout();
    }

    private NMathDataGridView dataGrid;
    private System.Windows.Forms.NumericUpDown numericUpDown1;
    private System.Windows.Forms.Label label1;
  }
}
