using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Column-major matrix, a view over a data array: element [row, col] is at
    /// offset + row * RowStride + col * ColStride. The array is shared, not copied.
    /// </summary>
    [Serializable]
    public abstract class ColumnMajorMatrix<T>
    {
        protected readonly T[] data;
        protected readonly int offset;
        private readonly int rows, cols, rowStride, colStride;

        protected ColumnMajorMatrix(T[] data, int rows, int cols, int offset, int rowStride, int colStride)
        {
            this.data = data;
            this.rows = rows;
            this.cols = cols;
            this.offset = offset;
            this.rowStride = rowStride;
            this.colStride = colStride;
        }

        public int Rows { get { return rows; } }
        public int Cols { get { return cols; } }
        public int RowStride { get { return rowStride; } }
        public int ColStride { get { return colStride; } }

        /// <summary>
        /// True when the elements lie in plain column-major order: row stride 1 and column stride
        /// equal to the number of rows.
        /// </summary>
        public bool IsCompactStride { get { return rowStride == 1 && colStride == rows; } }

        public T this[int row, int col]
        {
            get { return data[offset + row * rowStride + col * colStride]; }
            set { data[offset + row * rowStride + col * colStride] = value; }
        }
    }
}
