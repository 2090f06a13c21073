using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Data block for <see cref="FloatComplex"/> data.
    /// </summary>
    /// <remarks>
    /// <para>Setting the data directly instead of using pos property is substantially faster.</para>
    /// </remarks>
    public class FloatComplexDataBlock
    {
        // Properties

        // Returns an array that contains a the data for this view. Beware this 
        // array, because it may contain other data. Use the Offset to index into
        // the array.
        public FloatComplex[] Data
        {
            get
            {
                // The array is returned as is, not copied, so writes through it reach every block
                // sharing it.
                return data;
            }
        }

        // The number of data elements
        public int Length
        {
            get
            {
                if (data == null) return 0;
                // Counts elements from offset to the end of the array, e.g. array length 10 and
                // offset 3 give 7.
                return data.Length - offset;
            }
        }

        // Offset
        public int Offset
        {
            get
            {
                return offset;
            }
        }

        // Indexer
        public FloatComplex this[int pos]
        {
            get
            {
                // Position 0 maps to array index offset; a position beyond Length throws from the
                // array.
                return data[offset + pos];
            }
            set
            {
                data[offset + pos] = value;
            }
        }

        // Constructors
        public FloatComplexDataBlock()
        {
        }

        public FloatComplexDataBlock( int length ) : this()
        {
            // A fresh array starts at offset zero, so Length equals the requested length.
            data = new FloatComplex[length];
            offset = 0;
        }

        // Makes a block over the given array, starting at the given offset
        public FloatComplexDataBlock( FloatComplex[] data, int offset ) : this() 
        { 
            this.data = data;
            this.offset = offset;
        }

        /// <summary>
        /// Shares the other block's array rather than copying it, so both views see the same
        /// elements.
        /// </summary>
        public FloatComplexDataBlock(FloatComplexDataBlock block, int offsetIncrement) : this()
        {
            data = block.data;
            // Offsets add up, e.g. block offset 2 plus increment 3 starts this view at index 5.
            this.offset = block.offset + offsetIncrement;
        }

        FloatComplex[] data;

        // The number of initial array elements to ignore.
        int offset;
    }
}
