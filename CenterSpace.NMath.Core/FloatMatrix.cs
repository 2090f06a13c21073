using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Column-major matrix of <see cref="float"/> values over a shared data array.
    /// </summary>
    [Serializable]
    public class FloatMatrix : ColumnMajorMatrix<float>
    {
        /// <summary>
        /// A compact zero matrix of the given size.
        /// </summary>
        public FloatMatrix(int rows, int cols) : base(new float[rows * cols], rows, cols, 0, 1, rows)
        { }

        /// <summary>
        /// A view over <paramref name="data"/>, shared and not copied.
        /// </summary>
        public FloatMatrix(float[] data, int rows, int cols, int offset, int rowStride, int colStride)
            : base(data, rows, cols, offset, rowStride, colStride)
        { }

        /// <summary>
        /// The elements, starting at this matrix's first element.
        /// </summary>
        public FloatDataBlock DataBlock { get { return new FloatDataBlock(data, offset); } }
    }
}
