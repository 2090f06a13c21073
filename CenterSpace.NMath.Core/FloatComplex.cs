using System;
using System.Globalization;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Complex structure with float components.
    /// </summary>
    [Serializable]
    public struct FloatComplex
    {
        /// <summary>
        /// Public mutable fields. Operators always return new values and leave their operands
        /// unchanged.
        /// </summary>
        public float Real;
        public float Imag;

        //
        // Constructors
        //

        /// <summary>
        /// Construct a complex number having the given real part and zero
        /// imaginary part.
        /// </summary>
        /// <param name="real">real part</param>
        public FloatComplex(float real)
            : this(real, 0)
        { }

        /// <summary>
        /// Construct a complex number having the given real part and zero
        /// imaginary part.
        /// </summary>
        /// <param name="real">real part</param>
        public FloatComplex(double real)
            : this((float)real, 0)
        { }

        /// <summary>
        /// Construct a complex number having the given real and imaginary parts.
        /// </summary>
        /// <param name="real">real part</param>
        /// <param name="imag">imaginary part</param>
        public FloatComplex(float real, float imag)
        {
            // Every other constructor chains here.
            this.Real = real;
            this.Imag = imag;
        }

        /// <summary>
        /// Construct a complex number having the given real and imaginary parts.
        /// </summary>
        /// <param name="real">real part</param>
        /// <param name="imag">imaginary part</param>
        public FloatComplex(double real, double imag)
            : this((float)real, (float)imag)
        { }

        /// <summary>
        /// Construct a complex number by parsing the given string.  
        /// </summary>
        /// <param name="s">string representation of a
        /// complex number.</param>
        /// <exception cref="FormatException">Thrown if <paramref name="s"/> is not
        /// a valid representation of a complex number.</exception>
        /// <remarks>
        /// The format is <c>a (b)</c> or <c>a</c>, where <c>a</c> and
        /// <c>b</c> are interpreted as the real and imaginary parts of the
        /// <c>FloatComplex</c>.  If <c>a (b)</c> is given then both
        /// <c>a</c> and <c>b</c> must be valid representations of
        /// float precision numbers.  In the form <c>a</c>, only the real
        /// component is given, and the imaginary component of the
        /// <c>FloatComplex</c> will be 0.
        /// </remarks>
        public FloatComplex(string s) : this()
        {
            Initialize(s);
        }

        /// <summary>
        /// Construct a complex number by parsing the given string
        /// according to the given styles.
        /// </summary>
        /// <param name="s">string representation of a
        /// complex number.</param>
        /// <param name="styles">styles to use when parsing the
        /// float precision values of the <paramref name="s"/>.</param>
        /// <exception cref="FormatException">Thrown if <paramref name="s"/> is not
        /// a valid representation of a complex number.</exception>
        /// <remarks>
        /// See the remarks for <see cref="Parse(string s)"/> for the valid
        /// formats.
        /// </remarks>
        public FloatComplex(string s, NumberStyles styles) : this()
        {
            Initialize(s, styles);
        }

        #region Object overrides

        /// <summary>
        /// Returns true, if and only if, the given object is a <c>FloatComplex</c>
        /// and its components are equal to this <c>FloatComplex</c>'s components.
        /// </summary>
        /// <param name="o">object to compare</param>
        /// <returns>true, if s is a <c>FloatComplex</c> and its components are
        /// equal to this <c>FloatComplex</c>'s components.</returns>
        public override bool Equals(object o)
        {
            // A boxed DoubleComplex does not match here, so it compares unequal.
            if ( o is FloatComplex )
                return (this == (FloatComplex)o);
            return false;
        }

        /// <summary>
        /// This is an equals function that checks for equal NaNs in each of
        /// the real and imaginary parts.  I.e., NaN+NaN i is equal to
        /// NaN+NaN i.  This is <e>not</e> the normal situation, where any
        /// NaN's are not equal.  This function is useful to test for numerical
        /// differences in the context of testing numerical algorithms.
        /// </summary>
        public bool NaNEquals(object o)
        {
            if ( o is FloatComplex )
            {
                FloatComplex other = (FloatComplex)o;
                // The real parts match if both are NaN or if they compare equal.
                if ( !(float.IsNaN(Real) && float.IsNaN(other.Real)) &&
                    Real != other.Real )
                    return false;

                // The imaginary parts follow the same NaN-aware rule. For example NaN + NaN i
                // equals NaN + NaN i here, but not under ==.
                if ( float.IsNaN(Imag) && float.IsNaN(other.Imag) )
                    return true;
                else
                    return Imag == other.Imag;
            }
            else return false;
        }

        /// <summary>
        /// Returns the hash code for this <c>FloatComplex</c>.
        /// </summary>
        /// <returns>
        /// This <c>FloatComplex</c>'s hash code.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash is taken from the culture-dependent text form, so equal values give equal
            // hashes.
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Returns a string representation of this <c>FloatComplex</c>.
        /// </summary>
        /// <returns>
        /// A <c>String</c> representing this <c>FloatComplex</c>.
        /// </returns>
        public override string ToString()
        {
            // The output follows the "a (b)" layout that Parse reads back.
            return String.Format("{0} ({1})", Real, Imag);
        }

        /// <summary>
        /// Formats the value of the current instance using the given format.
        /// </summary>
        /// <param name="formatString">format string</param>
        /// <returns>
        /// A <c>String</c> representing this <c>FloatComplex</c>
        /// formatted as specified by <paramref name="formatString"/>.
        /// </returns>
        public string ToString(string formatString)
        {
            return String.Format("{0} ({1})",
                Real.ToString(formatString), Imag.ToString(formatString));
        }

        #endregion

        #region Parsing

        //
        // Helpers for output and parsing.
        //

        private void Initialize(string s)
        {
            // false selects Double.Parse with default styles, so NumberStyles.None is not used.
            Initialize(s, NumberStyles.None, false);
        }

        private void Initialize(string s, NumberStyles styles)
        {
            Initialize(s, styles, true);
        }

        private void Initialize(string s, NumberStyles styles, bool style)
        {
            // A null string throws here.
            s = s.Trim();
            char[] delims = { ' ', '(', ')', ',' };
            // Under a culture whose decimal separator is a comma, the comma stays inside a number,
            // so that ToString's output reads back.
            if ( NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == "," )
                delims = new char[] { ' ', '(', ')' };
            // Spaces, parentheses and commas separate tokens. For example "3 (4)" gives "3", "",
            // "4", "".
            String[] strings = s.Split(delims);
            float[] nums = new float[2];

            int complexComponentCount = 0; // number of found components

            // Loop through the strings, assigning numbers wherever they
            // occur.
            for (int i = 0; i < strings.Length; i++)
            {
                // Trim strings (split can create empty strings)
                strings[i] = strings[i].Trim();

                // Empty tokens from adjacent separators are skipped.
                if ( strings[i].Length >= 1 )
                {
                    // A third number makes the string no complex value.
                    if ( complexComponentCount == nums.Length )
                        throw new FormatException(
                            "There is no valid Complex value in string: " + s);
                    // Each value is parsed as a double and then narrowed to float. Values beyond
                    // the float range become infinity.
                    if ( style )
                        nums[complexComponentCount] =
                         (float) Double.Parse(strings[i], styles);
                    else
                        nums[complexComponentCount] = (float) Double.Parse(strings[i]);
                    // The first parsed token becomes Real and the second becomes Imag.
                    complexComponentCount++;
                }
            }
            // Hopefully, we found at least a real component
            if ( complexComponentCount < 1 )
                throw new FormatException(
                    "There is no valid Complex value in string: " + s);

            // First (maybe only) component is real part
            Real = nums[0];

            // Did we get an imaginary part?
            if ( complexComponentCount > 1 )
                Imag = nums[1];
        }

        /// <summary>
        /// Converts the specified String representation of a
        /// <c>FloatComplex</c> to its
        /// <see cref="CenterSpace.NMath.Core.FloatComplex"/> equivalent.
        /// </summary>
        /// <param name="s">string representation of a <c>FloatComplex</c></param>
        /// <returns>
        /// Parsed <see cref="CenterSpace.NMath.Core.FloatComplex"/>
        /// </returns>
        /// <exception cref="System.FormatException">
        /// Thrown when the <c>FloatComplex</c> cannot be parsed.
        /// </exception>
        public static
        FloatComplex Parse( string s )
        {
            FloatComplex d = new FloatComplex();
            // Starts from (0, 0), so Imag stays 0 when only a real part is given.
            d.Initialize(s);
            return d;
        }

        /// <summary>
        /// Converts the specified String representation of a
        /// <c>FloatComplex</c> to its
        /// <see cref="CenterSpace.NMath.Core.FloatComplex"/> equivalent.
        /// </summary>
        /// <param name="s">string representation of a <c>FloatComplex</c></param>
        /// <param name="styles">Number format styles you want to use to convert s</param>
        /// <returns>
        /// Parsed <see cref="CenterSpace.NMath.Core.FloatComplex"/>
        /// </returns>
        /// <exception cref="System.FormatException">
        /// Thrown when the  <c>FloatComplex</c> cannot be parsed.
        /// </exception>
        public static
        FloatComplex Parse(string s, NumberStyles styles)
        {
            FloatComplex d = new FloatComplex();
            d.Initialize(s, styles);
            return d;
        }

        #endregion

        #region Statics

        /// <summary>
        /// Negate a complex number.
        /// </summary>
        /// <param name="c">complex number</param>
        /// <returns>result of negating <paramref name="c"/></returns>
        public static FloatComplex Negate( FloatComplex c )
        {
            return -c;
        }

        /// <summary>
        /// Add two complex numbers.
        /// </summary>
        /// <param name="c1">left hand side of addition</param>
        /// <param name="c2">right hand side of addition</param>
        /// <returns>result of adding <paramref name="c1"/> and
        /// <paramref name="c2"/></returns>
        public static FloatComplex Add(FloatComplex c1, FloatComplex c2)
        {
            return c1+c2;
        }

        /// <summary>
        /// Add a complex number to a float.
        /// </summary>
        /// <param name="f">left hand side of addition</param>
        /// <param name="c">right hand side of addition</param>
        /// <returns>result of adding <paramref name="f"/> and
        /// <paramref name="c"/>.</returns>
        public static FloatComplex Add(float f, FloatComplex c)
        {
            return f+c;
        }

        /// <summary>
        /// Add a float to a complex number.
        /// </summary>
        /// <param name="c">complex number</param>
        /// <param name="f">float</param>
        /// <returns>result of adding <paramref name="f"/> and
        /// <paramref name="c"/></returns>
        public static FloatComplex Add(FloatComplex c, float f)
        {
            // Adding a float and a complex number gives the same result in either order.
            return f+c;  // Commutative
        }

        /// <summary>
        /// Subtract two complex numbers.
        /// </summary>
        /// <param name="c1">left hand side of subtraction</param>
        /// <param name="c2">right hand side of subtraction</param>
        /// <returns>result of subtracting <paramref name="c2"/> from
        /// <paramref name="c1"/></returns>
        public static FloatComplex Subtract(FloatComplex c1, FloatComplex c2)
        {
            return c1-c2;
        }

        /// <summary>
        /// Subtract a complex number from a float.
        /// </summary>
        /// <param name="f">left hand side of subtraction</param>
        /// <param name="c">right hand side of subtraction</param>
        /// <returns>result of subtracting <paramref name="c"/> from
        /// <paramref name="f"/>.</returns>
        public static FloatComplex Subtract(float f, FloatComplex c)
        {
            return f-c;
        }

        /// <summary>
        /// Subtract a float from a complex number.
        /// </summary>
        /// <param name="c">complex number</param>
        /// <param name="f">float</param>
        /// <returns>result of subtracting <paramref name="f"/> from
        /// <paramref name="c"/>.</returns>
        public static FloatComplex Subtract(FloatComplex c, float f)
        {
            return c-f;
        }

        /// <summary>
        /// Multiply two complex numbers.
        /// </summary>
        /// <param name="c1">left hand side of multiplication</param>
        /// <param name="c2">right hand side of multiplication</param>
        /// <returns>result of multiplying <paramref name="c1"/> and
        /// <paramref name="c2"/></returns>
        public static FloatComplex Multiply(FloatComplex c1, FloatComplex c2)
        {
            return c1*c2;
        }

        /// <summary>
        /// Multiply a complex number and a float.
        /// </summary>
        /// <param name="f">left hand side of multiplication</param>
        /// <param name="c">right hand side of multiplication</param>
        /// <returns>result of multiplying <paramref name="f"/> and
        /// <paramref name="c"/>.</returns>
        public static FloatComplex Multiply(float f, FloatComplex c)
        {
            return f*c;
        }

        /// <summary>
        /// Multiply a float and a complex number.
        /// </summary>
        /// <param name="c">complex number</param>
        /// <param name="f">float</param>
        /// <returns>result of multiplying <paramref name="f"/> and
        /// <paramref name="c"/></returns>
        public static FloatComplex Multiply(FloatComplex c, float f)
        {
            return f*c; // Commutative
        }

        /// <summary>
        /// Divide one complex number by another.
        /// </summary>
        /// <param name="c1">left hand side complex</param>
        /// <param name="c2">right hand side complex</param>
        /// <returns>result of dividing <paramref name="c1"/> by
        /// <paramref name="c2"/></returns>
        public static FloatComplex Divide(FloatComplex c1, FloatComplex c2)
        {
            return c1/c2;
        }
    
        /// <summary>
        /// Divide a float by a complex number.
        /// </summary>
        /// <param name="f">left hand side float</param>
        /// <param name="c">right hand side complex</param>
        /// <returns>result of dividing <paramref name="f"/> by
        ///<paramref name="c"/></returns>
        public static FloatComplex Divide(float f, FloatComplex c)
        {
            return f/c;
        }

        /// <summary>
        /// Divide a float into a complex number.
        /// </summary>
        /// <param name="c">left hand sid complex</param>
        /// <param name="f">right hand side float</param>
        /// <returns>result of dividing <paramref name="c"/> by
        ///<paramref name="f"/></returns>
        public static FloatComplex Divide(FloatComplex c, float f)
        {
            return c/f;
        }

        //
        // Complex specific math.
        //

        /// <summary>
        /// Compute the argument of a complex number.
        /// </summary>
        /// <param name="c">complex number</param>
        /// <returns>the argument of <paramref name="c"/>.</returns>
        public static float Arg(FloatComplex c)
        {
            // The result is in radians, in [-pi, pi], computed in double and narrowed to float.
            // Imag goes first as y.
            return (float)Math.Atan2(c.Imag, c.Real);
        }

        /// <summary>
        /// Compute the conjugate of a complex number.
        /// </summary>
        /// <param name="c">complex number</param>
        /// <returns>the conjugate of <paramref name="c"/></returns>
        public static FloatComplex Conj(FloatComplex c)
        {
            return new FloatComplex(c.Real, -c.Imag);
        }

        /// <summary>
        /// Compute the norm of a complex number.  Norm is the same as the
        /// complex modulus, or absolute value.
        /// </summary>
        /// <param name="c">complex number</param>
        /// <returns>the complex modulus of <paramref name="c"/>.</returns>
        public static float Norm(FloatComplex c)
        {
            // This is computed in double and then narrowed, so float parts near the float maximum
            // do not overflow while being squared. For example (3, 4) gives 5.
            return (float)Math.Sqrt(Math.Pow(c.Real,2) + Math.Pow(c.Imag,2));
        }

        /// <summary>
        /// Construct a complex number from a modulus and an argument.
        /// </summary>
        /// <param name="r">modulus</param>
        /// <param name="theta">angle argument</param>
        /// <returns>a complex number having modulus <paramref name="r"/>
        /// and argument <paramref name="theta"/></returns>
        public static FloatComplex FromPolar( float r, float theta)
        {
            // The trigonometry is done in double and each part is narrowed to float. For example r
            // = 2 and theta = pi/2 gives about (0, 2).
            return new FloatComplex((float)(r*Math.Cos(theta)), (float)(r*Math.Sin(theta)));
        }

        #endregion

        #region Operators

        /// <summary>
        /// Convert a <c>float</c> to a <c>FloatComplex</c> implicitly.
        /// </summary>
        /// <param name="real">float</param>
        /// <returns>a <c>FloatComplex</c> equal to <paramref name="real"/>.</returns>
        public static implicit operator FloatComplex(float real)
        {
            // Lets a float be used wherever a FloatComplex is expected, with the imaginary part
            // set to 0.
            return new FloatComplex(real);
        }

        /// <summary>
        /// Negate a complex number.
        /// </summary>
        public static FloatComplex operator -( FloatComplex c )
        {
            return new FloatComplex( -c.Real, -c.Imag );
        }

        /// <summary>
        /// Add two complex numbers.
        /// </summary>
        public static
        FloatComplex operator +( FloatComplex left, FloatComplex right)
        {
            return new FloatComplex(left.Real+right.Real,
                left.Imag+right.Imag);
        }

        /// <summary>
        /// Add a complex number to a float.
        /// </summary>
        public static
        FloatComplex operator +( float left, FloatComplex right)
        {
            return new FloatComplex(left+right.Real, right.Imag);
        }

        /// <summary>
        /// Add a float to a complex number.
        /// </summary>
        public static
        FloatComplex operator +(FloatComplex left, float right)
        {
            return right+left;
        }

        /// <summary>
        /// Subtract two complex numbers.
        /// </summary>
        public static
        FloatComplex operator -( FloatComplex left, FloatComplex right)
        {
            return new FloatComplex(left.Real-right.Real,
                left.Imag-right.Imag);
        }

        /// <summary>
        /// Subtract a complex number from a float.
        /// </summary>
        public static
        FloatComplex operator -(float left, FloatComplex right)
        {
            // For example 5 - (1+2i) gives 4 - 2i.
            return new FloatComplex(left-right.Real, -right.Imag);
        }

        /// <summary>
        /// Subtract a float from a complex number.
        /// </summary>
        public static
        FloatComplex operator -(FloatComplex left, float right)
        {
            return new FloatComplex(left.Real-right, left.Imag);
        }

        /// <summary>
        /// Multiply two complex numbers.
        /// </summary>
        public static
        FloatComplex operator *(FloatComplex left, FloatComplex right)
        {
            // (a+bi)(c+di) = (ac-bd) + (ad+bc)i, computed in float. For example (1+2i)(3+4i) gives
            // -5 + 10i.
            float real = left.Real*right.Real - left.Imag*right.Imag;
            float imag = left.Real*right.Imag + left.Imag*right.Real;
            return new FloatComplex(real, imag);
        }

        /// <summary>
        /// Multiply a complex number and a float.
        /// </summary>
        public static
        FloatComplex operator *(float left, FloatComplex right)
        {
            return new FloatComplex(left*right.Real, left*right.Imag);
        }

        /// <summary>
        /// Multiply a float and a complex number.
        /// </summary>
        public static
        FloatComplex operator *(FloatComplex left, float right)
        {
            return right*left; // Commutative
        }
        
        /// <summary>
        /// Divide one complex number by another.
        /// </summary>
        public static
        FloatComplex operator /(FloatComplex left, FloatComplex right)
        {
            // The squared modulus of the divisor and the products are kept in double, so that no
            // float part overflows or underflows; a zero divisor gives NaN or infinity.
            double r = Math.Pow(right.Real,2) + Math.Pow(right.Imag,2);
            // This multiplies by the conjugate. For example (1+2i)/(3+4i) gives 0.44 + 0.08i.
            float real = (float)(((double)left.Real*right.Real + (double)left.Imag*right.Imag)/r);
            float imag= (float)(((double)left.Imag*right.Real - (double)left.Real*right.Imag)/r);
            return new FloatComplex(real, imag);
        }

        /// <summary>
        /// Divide a complex number into a float.
        /// </summary>
        public static
        FloatComplex operator /(float left, FloatComplex right)
        {
            // This is the same as dividing left + 0i by right.
            double r = Math.Pow(right.Real,2) + Math.Pow(right.Imag,2);
            float real = (float)(((double)left*right.Real)/r);
            float imag= (float)(((double)-left*right.Imag)/r);
            return new FloatComplex(real, imag);
        }

        /// <summary>
        /// Divide a float into a complex number.
        /// </summary>
        public static
        FloatComplex operator /(FloatComplex left, float right)
        {
            // Both parts are scaled by right / right^2. A right of 0 gives NaN parts.
            float real = (float)(((double)left.Real*right)/Math.Pow(right,2));
            float imag = (float)(((double)left.Imag*right)/Math.Pow(right,2));
            return new FloatComplex(real, imag);
        }

        /// <summary>
        /// Test the equality of two complex numbers.
        /// </summary>
        public static bool operator ==( FloatComplex left, FloatComplex right )
        {
            // This is exact comparison. A NaN part makes the values unequal, even to themselves.
            // NaNEquals treats NaN parts as equal instead.
            if ( left.Real == right.Real && left.Imag == right.Imag) 
                return true;
            return false;
        }

        /// <summary>
        /// Test the inequality of two complex numbers.
        /// </summary>
        public static bool operator !=( FloatComplex left, FloatComplex right )
        {
            return !(left==right);
        }

        #endregion
    }
}
