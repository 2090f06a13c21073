using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Column-major matrix of <see cref="double"/> values over a shared data array.
    /// </summary>
    [Serializable]
    public class DoubleMatrix : ColumnMajorMatrix<double>
    {
        /// <summary>
        /// A compact zero matrix of the given size.
        /// </summary>
        public DoubleMatrix(int rows, int cols) : base(new double[rows * cols], rows, cols, 0, 1, rows)
        { }

        /// <summary>
        /// A view over <paramref name="data"/>, shared and not copied.
        /// </summary>
        public DoubleMatrix(double[] data, int rows, int cols, int offset, int rowStride, int colStride)
            : base(data, rows, cols, offset, rowStride, colStride)
        { }

        /// <summary>
        /// The elements, starting at this matrix's first element.
        /// </summary>
        public DoubleDataBlock DataBlock { get { return new DoubleDataBlock(data, offset); } }
    }
}
