using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Column-major matrix of <see cref="DoubleComplex"/> values over a shared data array.
    /// </summary>
    [Serializable]
    public class DoubleComplexMatrix : ColumnMajorMatrix<DoubleComplex>
    {
        /// <summary>
        /// A compact zero matrix of the given size.
        /// </summary>
        public DoubleComplexMatrix(int rows, int cols) : base(new DoubleComplex[rows * cols], rows, cols, 0, 1, rows)
        { }

        /// <summary>
        /// A view over <paramref name="data"/>, shared and not copied.
        /// </summary>
        public DoubleComplexMatrix(DoubleComplex[] data, int rows, int cols, int offset, int rowStride, int colStride)
            : base(data, rows, cols, offset, rowStride, colStride)
        { }

        /// <summary>
        /// The elements, starting at this matrix's first element.
        /// </summary>
        public DoubleComplexDataBlock DataBlock { get { return new DoubleComplexDataBlock(data, offset); } }
    }
}
