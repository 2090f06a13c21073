using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Enum specifying the direction of the transform: forward (DFT) or
    /// backward (inverse DFT).
    /// </summary>
    public enum FFTDirection { FORWARD, BACKWARD };

    /// <summary>
    /// Enum specifying the domain of the transform input: real or complex.
    /// </summary>
    public enum FFTDomain { Real, Complex };

    /// <summary>
    /// Enum specifying the floating point precision of the transform.
    /// </summary>
    public enum FFTPrecision { Single, Double };
}
