using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Column-major matrix of <see cref="float"/> values, a view over a data array: element
    /// [row, col] is at offset + row * RowStride + col * ColStride.
    /// </summary>
    [Serializable]
    public class FloatMatrix
    {
        private float[] data;
        private int offset, rows, cols, rowStride, colStride;

        /// <summary>
        /// A compact zero matrix of the given size.
        /// </summary>
        public FloatMatrix(int rows, int cols) : this(new float[rows * cols], rows, cols, 0, 1, rows)
        { }

        /// <summary>
        /// A view over <paramref name="data"/>, shared and not copied.
        /// </summary>
        public FloatMatrix(float[] data, int rows, int cols, int offset, int rowStride, int colStride)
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
        /// The elements, starting at this matrix's first element.
        /// </summary>
        public FloatDataBlock DataBlock { get { return new FloatDataBlock(data, offset); } }

        /// <summary>
        /// True when the elements lie in plain column-major order: row stride 1 and column stride
        /// equal to the number of rows.
        /// </summary>
        public bool IsCompactStride { get { return rowStride == 1 && colStride == rows; } }

        public float this[int row, int col]
        {
            get { return data[offset + row * rowStride + col * colStride]; }
            set { data[offset + row * rowStride + col * colStride] = value; }
        }
    }
}
