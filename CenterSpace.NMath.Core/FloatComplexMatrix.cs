using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Column-major matrix of <see cref="FloatComplex"/> values over a shared data array.
    /// </summary>
    [Serializable]
    public class FloatComplexMatrix : ColumnMajorMatrix<FloatComplex>
    {
        /// <summary>
        /// A compact zero matrix of the given size.
        /// </summary>
        public FloatComplexMatrix(int rows, int cols) : base(new FloatComplex[rows * cols], rows, cols, 0, 1, rows)
        { }

        /// <summary>
        /// A view over <paramref name="data"/>, shared and not copied.
        /// </summary>
        public FloatComplexMatrix(FloatComplex[] data, int rows, int cols, int offset, int rowStride, int colStride)
            : base(data, rows, cols, offset, rowStride, colStride)
        { }

        /// <summary>
        /// The elements, starting at this matrix's first element.
        /// </summary>
        public FloatComplexDataBlock DataBlock { get { return new FloatComplexDataBlock(data, offset); } }
    }
}
