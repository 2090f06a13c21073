using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Summary description for DoubleDataBlock.
    /// </summary>
    public class DoubleDataBlock
    {
        /// <summary>
        /// The array can be shared with the caller and with other blocks. Writes through any one of
        /// them are seen by all.
        /// </summary>
        private double[] data;
        private int offset;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DoubleDataBlock()
        { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="length">length of data array.</param>
        public DoubleDataBlock(int length) : this()
        {
            data = new double[length];
            offset = 0;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="data">data array</param>
        /// <param name="offset">offset to first data element</param>
        public DoubleDataBlock(double[] data, int offset) : this()
        {
            // The array is kept by reference and is not copied, and the offset is not checked.
            this.data = data;
            this.offset = offset;
        }

        /// <summary>
        /// Copy constructor for copies that have a different offset.
        /// </summary>
        /// <param name="block">DoubleDataBlock</param>
        /// <param name="offsetIncrement">increment to assign to copy</param>
        public DoubleDataBlock(DoubleDataBlock block, int offsetIncrement) : this()
        {
            // The copy shares the same array. Its offset is the source block's offset plus the
            // increment.
            data = block.data;
            offset = block.offset + offsetIncrement;
        }

        /// <summary>
        /// Gets a reference to the array that stores the data.
        /// </summary>
        public double[] Data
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
                // With no array set, the length is 0.
                if ( data == null )
                    return 0;
                // Counts the elements from the offset to the end. For example, 10 elements at
                // offset 3 gives 7.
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
        public double this[int pos]
        {
            get
            {
                // pos counts from the offset, so index 0 is data[offset].
                return data[offset+pos];
            }
            set
            {
                data[offset+pos] = value;
            }
        }
    }
}
