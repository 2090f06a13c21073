using System;

namespace CenterSpace.NMath.Stats
{
    /// <summary>
    /// A table of cells of any type, with a name for each column.
    /// </summary>
    [Serializable]
    public class DataFrame
    {
        private string[] columnNames;
        private object[,] cells;

        /// <summary>
        /// A frame over <paramref name="cells"/>, indexed [row, column].
        /// </summary>
        public DataFrame(string[] columnNames, object[,] cells)
        {
            this.columnNames = columnNames;
            this.cells = cells;
        }

        public int Rows { get { return cells.GetLength(0); } }
        public int Cols { get { return cells.GetLength(1); } }
        public string[] ColumnNames { get { return columnNames; } }

        public object this[int row, int col]
        {
            get { return cells[row, col]; }
        }
    }
}
