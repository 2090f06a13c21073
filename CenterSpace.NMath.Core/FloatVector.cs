using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Vector of <see cref="float"/> values over an array, shared and not copied.
    /// </summary>
    [Serializable]
    public class FloatVector
    {
        private float[] data;

        public FloatVector(params float[] data)
        {
            this.data = data;
        }

        public int Length { get { return data.Length; } }

        public float this[int i]
        {
            get { return data[i]; }
            set { data[i] = value; }
        }
    }
}
