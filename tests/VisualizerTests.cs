using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Stats;
using CenterSpace.NMath.Visualizers;
using CenterSpace.NMath.Visualizers.DataProviders;
using CenterSpace.NMath.Visualizers.Forms;
using Microsoft.VisualStudio.DebuggerVisualizers;
using Xunit;

namespace NMath.Tests
{
    /// <summary>
    /// The visualizers' data providers and grid window (under an X display).
    /// </summary>
    public class VisualizerTests
    {
        static object Cell(INMathDataProvider p, int row, int col)
        {
            var e = new DataGridViewCellValueEventArgs(col, row);
            p.CellValueNeeded(null, e);
            return e.Value;
        }

        static string ToolTip(INMathDataProvider p, int row, int col)
        {
            // The event's constructor is internal; the grid makes it with these values.
            var ctor = typeof(DataGridViewCellToolTipTextNeededEventArgs)
                .GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance).Single();
            var args = ctor.GetParameters().Select(a => a.Name == "rowIndex" ? row : a.Name == "columnIndex" ? (object)col : "old").ToArray();
            var e = (DataGridViewCellToolTipTextNeededEventArgs)ctor.Invoke(args);
            p.ToolTipTextNeeded(null, e);
            return e.ToolTipText;
        }

        [Fact]
        public void VectorProvidersShowOneColumn()
        {
            var p = new DoubleVectorDataProvider(new DoubleVector(1.5, 2.5));
            Assert.Equal(2, p.NumberRows);
            Assert.Equal("0", p.Columns.Single().HeaderText);
            Assert.Equal(2.5, Cell(p, 1, 0));
            Assert.Equal(string.Empty, Cell(p, 2, 0));
            Assert.Equal("1,0", ToolTip(p, 1, 0));

            var f = new FloatVectorDataProvider(null);
            Assert.Equal(0, f.NumberRows);
            Assert.Equal(1, f.NumberColumns);
            Assert.Equal(string.Empty, Cell(f, 0, 0));
        }

        [Fact]
        public void MatrixProvidersShowCellsAndNoColumnsForNull()
        {
            var p = new DoubleMatrixDataProvider(new DoubleMatrix(new double[] { 1, 2, 3, 4, 5, 6 }, 2, 3, 0, 1, 2));
            Assert.Equal(2, p.NumberRows);
            Assert.Equal(new[] { "0", "1", "2" }, p.Columns.Select(c => c.HeaderText));
            Assert.Equal(6.0, Cell(p, 1, 2));
            Assert.Equal(string.Empty, Cell(p, 0, 3));
            Assert.Equal(string.Empty, Cell(p, -1, 0));

            var f = new FloatMatrixDataProvider(null);
            Assert.Equal(-1, f.NumberColumns);
            Assert.Null(f.Columns);
            Assert.Equal(string.Empty, Cell(f, 0, 0));
            Assert.Equal(3f, Cell(new FloatMatrixDataProvider(new FloatMatrix(new float[] { 1, 2, 3, 4 }, 2, 2, 0, 1, 2)), 0, 1));
        }

        [Fact]
        public void DataFrameProviderUsesColumnNames()
        {
            var p = new DataFrameDataProvider(new DataFrame(new[] { "Name", "Age" }, new object[,] { { "Ann", 34 }, { "Bob", null } }));
            Assert.Equal(new[] { "Name", "Age" }, p.Columns.Select(c => c.HeaderText));
            Assert.Equal(34, Cell(p, 0, 1));
            Assert.Equal(string.Empty, Cell(p, 1, 1));
            Assert.Equal("1,Age", ToolTip(p, 1, 1));
            Assert.Equal("old", ToolTip(p, 1, 2));

            var nameless = new DataFrameDataProvider(new DataFrame(null, new object[1, 2]));
            Assert.Equal(new[] { "0", "1" }, nameless.Columns.Select(c => c.HeaderText));
            Assert.Equal("0,1", ToolTip(new DataFrameDataProvider(null), 0, 1));
        }

        [Fact]
        public void DataFormGridFollowsProviderAndPrecision()
        {
            using (var form = new DataForm(new DoubleMatrixDataProvider(new DoubleMatrix(3, 2)), "title"))
            {
                var grid = form.Controls.OfType<NMathDataGridView>().Single();
                Assert.Equal("title", form.Text);
                Assert.Equal(3, grid.Rows.Count);
                Assert.Equal(2, grid.Columns.Count);
                Assert.Equal("F2", grid.DefaultCellStyle.Format);
                form.Controls.OfType<NumericUpDown>().Single().Value = 5;
                Assert.Equal("F5", grid.DefaultCellStyle.Format);
            }
        }

        [Fact]
        public void DevelopmentHostOpensTheVisualizerOnACopyOfTheObject()
        {
            Form shown = null;
            int rows = 0;
            EventHandler close = (s, e) =>
            {
                if (shown == null && Application.OpenForms.Count > 0)
                {
                    shown = Application.OpenForms[0];
                    rows = shown.Controls.OfType<NMathDataGridView>().Single().Rows.Count;
                    shown.Close();
                }
            };
            Application.Idle += close;
            try
            {
                new VisualizerDevelopmentHost(new FloatVector(1, 2, 3), typeof(FloatVectorVisualizer)).ShowVisualizer();
            }
            finally
            {
                Application.Idle -= close;
            }
            Assert.Equal("CenterSpace Software NMath FloatVector Visualizer", shown.Text);
            Assert.Equal(3, rows);
        }
    }
}
