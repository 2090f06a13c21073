using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Vector of <see cref="double"/> values over an array, shared and not copied.
    /// </summary>
    [Serializable]
    public class DoubleVector
    {
        private double[] data;

        public DoubleVector(params double[] data)
        {
            this.data = data;
        }

        public int Length { get { return data.Length; } }

        public double this[int i]
        {
            get { return data[i]; }
            set { data[i] = value; }
        }
    }
}
