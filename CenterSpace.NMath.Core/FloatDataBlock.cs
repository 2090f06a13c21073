using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Data block for <see cref="float"/> data.
    /// </summary>
    /// <remarks>
    /// <para>Setting the data directly instead of using pos property is substantially faster.</para>
    /// </remarks>
    public class FloatDataBlock
    {
        // Properties

        // Returns an array that contains a the data for this view. Beware this 
        // array, because it may contain other data. Use the Offset to index into
        // the array.
        public float[] Data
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
        public float this[int pos]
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
        public FloatDataBlock()
        {
        }

        public FloatDataBlock( int length ) : this()
        {
            data = new float[length];
            offset = 0;
        }

        // Makes a block over the given array, starting at the given offset
        public FloatDataBlock( float[] data, int offset ) : this() 
        { 
            this.data = data;
            this.offset = offset;
        }

        /// <summary>
        /// Shares the other block's array rather than copying it, so both views see the same
        /// elements.
        /// </summary>
        public FloatDataBlock(FloatDataBlock block, int offsetIncrement) : this()
        {
            data = block.data;
            // Offsets add up, e.g. block offset 2 plus increment 3 starts this view at index 5.
            this.offset = block.offset + offsetIncrement;
        }

        float[] data;

        // The number of initial array elements to ignore.
        int offset;
    }
}
