using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Summary description for DoubleComplexDataBlock.
    /// </summary>
    public class DoubleComplexDataBlock
    {
        /// <summary>
        /// The array can be shared with the caller and with other blocks. Writes through any one of
        /// them are seen by all.
        /// </summary>
        private DoubleComplex[] data;
        private int offset;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DoubleComplexDataBlock()
        { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="length">length of data array.</param>
        public DoubleComplexDataBlock(int length) : this()
        {
            // A new block starts from a fresh zeroed array at offset 0.
            data = new DoubleComplex[length];
            offset = 0;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="data">data array</param>
        /// <param name="offset">offset to first data element</param>
        public DoubleComplexDataBlock(DoubleComplex[] data, int offset)
            : this()
        {
            // The array is kept by reference and is not copied, and the offset is not checked
            // against its length.
            this.data = data;
            this.offset = offset;
        }

        /// <summary>
        /// Copy constructor for copies that have a different offset.
        /// </summary>
        /// <param name="block">DoubleComplexDataBlock</param>
        /// <param name="offsetIncrement">increment to assign to copy</param>
        public DoubleComplexDataBlock(DoubleComplexDataBlock block,
            int offsetIncrement) : this()
        {
            // The copy shares the same array. Only the start position moves, by offsetIncrement
            // relative to the source block's offset.
            this.data = block.data;
            this.offset = block.offset + offsetIncrement;
        }

        /// <summary>
        /// Gets a reference to the array that stores the data.
        /// </summary>
        public DoubleComplex[] Data
        {
            get
            {
                return data;
            }
        }

        /// <summary>
        /// Gets the length of the data array.
        /// </summary>
        public int Length
        {
            get
            {
                // A block made by the parameterless constructor has no array and reports a length
                // of 0.
                if ( data == null )
                    return 0;
                // Counts the elements from the offset to the end of the array. For example, 10
                // elements at offset 3 gives 7.
                return data.Length-offset;
            }
        }

        /// <summary>
        /// Gets the offset.
        /// </summary>
        public int Offset
        {
            get
            {
                return offset;
            }
        }

        /// <summary>
        /// Gets or sets the data at the index position <paramref name="pos"/>.
        /// </summary>
        public DoubleComplex this[int pos]
        {
            get
            {
                // pos is relative to the offset. Index 0 is data[offset], and bounds are checked
                // only by the array itself.
                return data[offset+pos];
            }
            set
            {
                data[offset+pos] = value;
            }
        }
    }
}
