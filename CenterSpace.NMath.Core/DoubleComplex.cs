using System;
using System.Globalization;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Complex structure for double precision values.
    /// </summary>
    [Serializable]
    public struct DoubleComplex
    {
        /// <summary>
        /// Public mutable fields with no backing logic, so callers can write each part in place;
        /// every operator builds a new value and never changes its operands.
        /// </summary>
        public double Real;
        public double Imag;

        //
        // Constructors
        //

        /// <summary>
        /// Construct a complex number having the given real part and zero
        /// imaginary part.
        /// </summary>
        /// <param name="real">real part</param>
        public DoubleComplex(double real)
            : this(real, 0)
        { }

        /// <summary>
        /// Construct a complex number having the given real part and zero
        /// imaginary part.
        /// </summary>
        /// <param name="real">real part</param>
        public DoubleComplex(float real)
            : this(real, 0)
        { }

        /// <summary>
        /// Construct a complex number having the given real and imaginary parts.
        /// </summary>
        /// <param name="real">real part</param>
        /// <param name="imag">imaginary part</param>
        public DoubleComplex(double real, double imag)
        {
            // Every other constructor chains here, so this is the only place the two fields are
            // set.
            this.Real = real;
            this.Imag = imag;
        }

        /// <summary>
        /// Construct a complex number (having double precision valued real
        /// and imaginary parts) that is equal to the given single precision
        /// complex number.
        /// </summary>
        public DoubleComplex(FloatComplex f)
            : this(f.Real, f.Imag)
        { }

        /// <summary>
        /// Construct a complex number having the given real and imaginary parts.
        /// </summary>
        /// <param name="real">real part</param>
        /// <param name="imag">imaginary part</param>
        public DoubleComplex(float real, float imag)
            : this(real, (double)imag)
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
        /// <c>DoubleComplex</c>.  If <c>a (b)</c> is given then both
        /// <c>a</c> and <c>b</c> must be valid representations of
        /// double precision numbers.  In the form <c>a</c>, only the real
        /// component is given, and the imaginary component of the
        /// <c>DoubleComplex</c> will be 0.
        /// </remarks>
        public DoubleComplex(string s) : this()
        {
            // Imag stays 0 from this() when the string holds only a real part, because Initialize
            // sets Imag only when it finds a second number.
            Initialize(s);
        }


        /// <summary>
        /// Construct a complex number by parsing the given string
        /// according to the given styles.
        /// </summary>
        /// <param name="s">string representation of a
        /// complex number.</param>
        /// <param name="styles">styles to use when parsing the
        /// double precision values of the <paramref name="s"/>.</param>
        /// <exception cref="FormatException">Thrown if <paramref name="s"/> is not
        /// a valid representation of a complex number.</exception>
        /// <remarks>
        /// See the remarks for <see cref="Parse(string s)"/> for the valid
        /// formats.
        /// </remarks>
        public DoubleComplex(string s, NumberStyles styles) : this()
        {
            // The styles are passed to Double.Parse unchanged, so the caller controls things such
            // as allowed signs, exponents and thousands separators.
            Initialize(s, styles);
        }

        #region Object overrides

        /// <summary>
        /// Returns true, if and only if, the given object is a <c>DoubleComplex</c>
        /// and its components are equal to this <c>DoubleComplex</c>'s components.
        /// </summary>
        /// <param name="o">object to compare</param>
        /// <returns>true, if s is a <c>DoubleComplex</c> and its components are
        /// equal to this <c>DoubleComplex</c>'s components.</returns>
        public override bool Equals(object o)
        {
            // A boxed FloatComplex is not a DoubleComplex, so it compares unequal here even when
            // its values are equal.
            if ( o is DoubleComplex )
                return (this == (DoubleComplex)o);
            // Null and any other type fall through to false.
            return false;
        }

        /// <summary>
        /// Returns the hash code for this <c>DoubleComplex</c>.
        /// </summary>
        /// <returns>
        /// This <c>DoubleComplex</c>'s hash code.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash is taken from the text form so that equal values give equal hashes. It
            // depends on the current culture and on the default number formatting.
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Returns a string representation of this <c>DoubleComplex</c>.
        /// </summary>
        /// <returns>
        /// A <c>String</c> representing this <c>DoubleComplex</c>.
        /// </returns>
        public override string ToString()
        {
            // The output follows the "a (b)" layout that Parse reads, so 3+4i prints as "3 (4)".
            // Under a culture whose decimal separator is a comma, the output also contains commas,
            // which the parser then keeps inside the numbers.
            return String.Format("{0} ({1})", Real, Imag);
        }

        /// <summary>
        /// Formats the value of the current instance using the given format.
        /// </summary>
        /// <param name="formatString">format string</param>
        /// <returns>
        /// A <c>String</c> representing this <c>DoubleComplex</c>
        /// formatted as specified by <paramref name="formatString"/>.
        /// </returns>
        public string ToString(string formatString)
        {
            // The same format string is applied to both parts, for example "F2" gives "3.00
            // (4.00)".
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
            // false selects Double.Parse with no styles argument, so the NumberStyles.None passed
            // here is never used.
            Initialize(s, NumberStyles.None, false);
        }

        private void Initialize(string s, NumberStyles styles)
        {
            // true makes the parser use the caller's styles in place of the default.
            Initialize(s, styles, true);
        }

        private void Initialize(string s, NumberStyles styles, bool style)
        {
            // A null string throws here, before any parsing is done.
            s = s.Trim();
            // Spaces, parentheses and commas all act as separators. "3 (4)", "3,4" and "(3 4)"
            // therefore all read as real 3 and imaginary 4.
            char[] delims = { ' ', '(', ')', ',' };
            // Under a culture whose decimal separator is a comma, the comma stays inside a number,
            // so that ToString's output reads back.
            if ( NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == "," )
                delims = new char[] { ' ', '(', ')' };
            // Next to each other, separators produce empty tokens. For example "3 (4)" splits into
            // "3", "", "4", "".
            String[] strings = s.Split(delims);
            // Holds at most a real part and an imaginary part, in the order they appear.
            double[] nums = new double[2];

            int complexComponentCount = 0; // number of found components

            // Loop through the strings, assigning numbers wherever they
            // occur.
            for (int i = 0; i < strings.Length; i++)
            {
                // Trim strings (split can create empty strings)
                strings[i] = strings[i].Trim();

                // Empty tokens are skipped and are not counted as components.
                if ( strings[i].Length >= 1 )
                {
                    // A third number makes the string no complex value.
                    if ( complexComponentCount == nums.Length )
                        throw new FormatException(
                            "There is no valid Complex value in string: " + s);
                    // A token that is not a number makes Double.Parse throw FormatException, and
                    // the struct is left unchanged.
                    if ( style )
                        nums[complexComponentCount] =
                            Double.Parse(strings[i], styles);
                    else
                        nums[complexComponentCount] = Double.Parse(strings[i]);
                    // Counts only the tokens that were actually parsed. The first one becomes Real
                    // and the second becomes Imag.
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
        /// <c>DoubleComplex</c> to its
        /// <see cref="CenterSpace.NMath.Core.DoubleComplex"/> equivalent.
        /// </summary>
        /// <param name="s">string representation of a <c>DoubleComplex</c></param>
        /// <returns>
        /// Parsed <see cref="CenterSpace.NMath.Core.DoubleComplex"/>
        /// </returns>
        /// <exception cref="System.FormatException">
        /// Thrown when the <c>DoubleComplex</c> cannot be parsed.
        /// </exception>
        public static
        DoubleComplex Parse( string s )
        {
            // Parsing starts from the default value (0, 0), so an input with only a real part
            // keeps Imag at 0.
            DoubleComplex d = new DoubleComplex();
            d.Initialize(s);
            return d;
        }

        /// <summary>
        /// Converts the specified String representation of a <c>DoubleComplex</c> to its
        /// <see cref="CenterSpace.NMath.Core.DoubleComplex"/> equivalent.
        /// </summary>
        /// <param name="s">string representation of a <c>DoubleComplex</c></param>
        /// <param name="styles">Number format styles you want to use to convert s</param>
        /// <returns>
        /// Parsed <see cref="CenterSpace.NMath.Core.DoubleComplex"/>
        /// </returns>
        /// <exception cref="System.FormatException">
        /// Thrown when the <c>DoubleComplex</c> cannot be parsed.
        /// </exception>
        public static
        DoubleComplex Parse(string s, NumberStyles styles)
        {
            DoubleComplex d = new DoubleComplex();
            // The caller's styles apply to both the real and the imaginary number.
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
        public static DoubleComplex Negate(DoubleComplex c)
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
        public static DoubleComplex Add(DoubleComplex c1, DoubleComplex c2)
        {
            return c1 + c2;
        }

        /// <summary>
        /// Add a complex number to a double.
        /// </summary>
        /// <param name="d">left hand side of addition</param>
        /// <param name="c">right hand side of addition</param>
        /// <returns>result of adding <paramref name="d"/> and
        /// <paramref name="c"/>.</returns>
        public static DoubleComplex Add(double d, DoubleComplex c)
        {
            return d + c;
        }

        /// <summary>
        /// Add a double to a complex number.
        /// </summary>
        /// <param name="c">complex number</param>
        /// <param name="d">double</param>
        /// <returns>result of adding <paramref name="d"/> and
        /// <paramref name="c"/></returns>
        public static DoubleComplex Add(DoubleComplex c, double d)
        {
            // Adding a double and a complex number gives the same result in either order, so both
            // overloads share one operator.
            return d + c;  // Commutative
        }

        /// <summary>
        /// Subtract two complex numbers.
        /// </summary>
        /// <param name="c1">left hand side of subtraction</param>
        /// <param name="c2">right hand side of subtraction</param>
        /// <returns>result of subtracting <paramref name="c2"/> from
        /// <paramref name="c1"/></returns>
        public static DoubleComplex Subtract(DoubleComplex c1, DoubleComplex c2)
        {
            return c1 - c2;
        }

        /// <summary>
        /// Subtract a complex number from a double.
        /// </summary>
        /// <param name="d">left hand side of subtraction</param>
        /// <param name="c">right hand side of subtraction</param>
        /// <returns>result of subtracting <paramref name="c"/> from
        /// <paramref name="d"/>.</returns>
        public static DoubleComplex Subtract(double d, DoubleComplex c)
        {
            return d - c;
        }

        /// <summary>
        /// Subtract a double from a complex number.
        /// </summary>
        /// <param name="c">complex number</param>
        /// <param name="d">double</param>
        /// <returns>result of subtracting <paramref name="d"/> from
        /// <paramref name="c"/>.</returns>
        public static DoubleComplex Subtract(DoubleComplex c, double d)
        {
            return c - d;
        }

        /// <summary>
        /// Multiply two complex numbers.
        /// </summary>
        /// <param name="c1">left hand side of multiplication</param>
        /// <param name="c2">right hand side of multiplication</param>
        /// <returns>result of multiplying <paramref name="c1"/> and
        /// <paramref name="c2"/></returns>
        public static DoubleComplex Multiply(DoubleComplex c1, DoubleComplex c2)
        {
            return c1 * c2;
        }

        /// <summary>
        /// Multiply a complex number and a double.
        /// </summary>
        /// <param name="d">left hand side of multiplication</param>
        /// <param name="c">right hand side of multiplication</param>
        /// <returns>result of multiplying <paramref name="d"/> and
        /// <paramref name="c"/>.</returns>
        public static DoubleComplex Multiply(double d, DoubleComplex c)
        {
            return d * c;
        }

        /// <summary>
        /// Multiply a double and a complex number.
        /// </summary>
        /// <param name="c">complex number</param>
        /// <param name="d">double</param>
        /// <returns>result of multiplying <paramref name="d"/> and
        /// <paramref name="c"/></returns>
        public static DoubleComplex Multiply(DoubleComplex c, double d)
        {
            // Scaling by a double gives the same result in either order.
            return d * c; // Commutative
        }

        /// <summary>
        /// Divide one complex number by another.
        /// </summary>
        /// <param name="c1">left hand side complex</param>
        /// <param name="c2">right hand side complex</param>
        /// <returns>result of dividing <paramref name="c1"/> by
        /// <paramref name="c2"/></returns>
        public static DoubleComplex Divide(DoubleComplex c1, DoubleComplex c2)
        {
            return c1 / c2;
        }

        /// <summary>
        /// Divide a double by a complex number.
        /// </summary>
        /// <param name="d">left hand side double</param>
        /// <param name="c">right hand side complex</param>
        /// <returns>result of dividing <paramref name="d"/> by
        ///<paramref name="c"/></returns>
        public static DoubleComplex Divide(double d, DoubleComplex c)
        {
            return d / c;
        }

        /// <summary>
        /// Divide a double into a complex number.
        /// </summary>
        /// <param name="c">left hand sid complex</param>
        /// <param name="d">right hand side double</param>
        /// <returns>result of dividing <paramref name="c"/> by
        ///<paramref name="d"/></returns>
        public static DoubleComplex Divide(DoubleComplex c, double d)
        {
            return c / d;
        }

        //
        // Complex specific math.
        //

        /// <summary>
        /// Compute the argument of a complex number.
        /// </summary>
        /// <param name="c">complex number</param>
        /// <returns>the argument of <paramref name="c"/>.</returns>
        public static double Arg(DoubleComplex c)
        {
            // The result is in radians, in [-pi, pi]. Atan2 takes y before x, so Imag is passed
            // first. For example (-1, 0) gives pi.
            return Math.Atan2(c.Imag, c.Real);
        }

        /// <summary>
        /// Compute the conjugate of a complex number.
        /// </summary>
        /// <param name="c">complex number</param>
        /// <returns>the conjugate of <paramref name="c"/></returns>
        public static DoubleComplex Conj(DoubleComplex c)
        {
            return new DoubleComplex( c.Real, -c.Imag );
        }

        /// <summary>
        /// Compute the norm of a complex number.  Norm is the same as the
        /// complex modulus, or absolute value.
        /// </summary>
        /// <param name="c">complex number</param>
        /// <returns>the complex modulus of <paramref name="c"/>.</returns>
        public static
        double Norm( DoubleComplex c )
        {
            // For example (3, 4) gives 5. The squares are formed before the square root, so parts
            // beyond about 1e154 overflow to infinity.
            return Math.Sqrt(c.Real*c.Real + c.Imag*c.Imag);
        }

        /// <summary>
        /// Construct a complex number from a modulus and
        /// an argument.
        /// </summary>
        /// <param name="r">modulus</param>
        /// <param name="theta">angle argument</param>
        /// <returns>a complex number having modulus <paramref name="r"/>
        /// and argument <paramref name="theta"/></returns>
        public static DoubleComplex FromPolar( double r, double theta)
        {
            // For example r = 2 and theta = pi/2 gives about (0, 2). A negative r points the
            // result the opposite way.
            return new DoubleComplex( r*Math.Cos(theta), r*Math.Sin(theta));
        }

        #endregion

        #region Operators

        /// <summary>
        /// Convert a <c>FloatComplex</c> to a <c>DoubleComplex</c> implicitly.
        /// </summary>
        /// <param name="f">float complex</param>
        /// <returns>a <c>DoubleComplex</c> equal to <paramref name="f"/>.</returns>
        public static implicit operator DoubleComplex(FloatComplex f)
        {
            // Widening from float to double loses nothing, which is why this conversion can be
            // implicit.
            return new DoubleComplex(f.Real, f.Imag);
        }

        /// <summary>
        /// Convert a <c>double</c> to a <c>DoubleComplex</c> implicitly.
        /// </summary>
        /// <param name="real">double</param>
        /// <returns>a <c>DoubleComplex</c> equal to <paramref name="real"/>.</returns>
        public static implicit operator DoubleComplex(double real)
        {
            // Lets a double be used wherever a DoubleComplex is expected, with the imaginary part
            // set to 0.
            return new DoubleComplex(real);
        }

        /// <summary>
        /// Negate a complex number.
        /// </summary>
        public static DoubleComplex operator -(DoubleComplex c)
        {
            return new DoubleComplex(-c.Real, -c.Imag);
        }

        /// <summary>
        /// Add two complex numbers.
        /// </summary>
        public static
        DoubleComplex operator +( DoubleComplex left, DoubleComplex right )
        {
            return new DoubleComplex(left.Real+right.Real,
                left.Imag+right.Imag);
        }

        /// <summary>
        /// Add a complex number to a double.
        /// </summary>
        public static
        DoubleComplex operator +(double left, DoubleComplex right)
        {
            return new DoubleComplex(left+right.Real, right.Imag);
        }

        /// <summary>
        /// Add a double to a complex number.
        /// </summary>
        public static
        DoubleComplex operator +(DoubleComplex left, double right)
        {
            // Reuses the operator with the double on the left.
            return right+left;
        }

        /// <summary>
        /// Subtract two complex numbers.
        /// </summary>
        public static
        DoubleComplex operator -(DoubleComplex left, DoubleComplex right)
        {
            return new DoubleComplex(left.Real-right.Real,
                left.Imag-right.Imag);
        }

        /// <summary>
        /// Subtract a complex number from a double.
        /// </summary>
        public static
        DoubleComplex operator -(double left, DoubleComplex right)
        {
            // The imaginary part is only negated, because the double has no imaginary part. For
            // example 5 - (1+2i) gives 4 - 2i.
            return new DoubleComplex(left-right.Real,-right.Imag);
        }

        /// <summary>
        /// Subtract a double from a complex number.
        /// </summary>
        public static
        DoubleComplex operator -(DoubleComplex left, double right)
        {
            return new DoubleComplex(left.Real-right, left.Imag);
        }

        /// <summary>
        /// Multiply two complex numbers.
        /// </summary>
        public static
        DoubleComplex operator *(DoubleComplex left, DoubleComplex right)
        {
            // (a+bi)(c+di) = (ac-bd) + (ad+bc)i. For example (1+2i)(3+4i) gives -5 + 10i.
            double real = left.Real*right.Real - left.Imag*right.Imag;
            double imag = left.Real*right.Imag + left.Imag*right.Real;
            return new DoubleComplex(real, imag);
        }

        /// <summary>
        /// Multiply a complex number and a double.
        /// </summary>
        public static
        DoubleComplex operator *(double left, DoubleComplex right)
        {
            return new DoubleComplex(left*right.Real, left*right.Imag);
        }

        /// <summary>
        /// Multiply a double and a complex number.
        /// </summary>
        public static
        DoubleComplex operator *(DoubleComplex left, double right)
        {
            return right*left; // Commutative
        }
        
        /// <summary>
        /// Divide one complex number by another.
        /// </summary>
        public static
        DoubleComplex operator /(DoubleComplex left, DoubleComplex right)
        {
            // r is the squared modulus of the divisor. Dividing by zero gives NaN or infinity
            // rather than throwing.
            double r = Math.Pow(right.Real, 2) +
                Math.Pow(right.Imag, 2);
            // This multiplies by the conjugate of the divisor. For example (1+2i)/(3+4i): r = 25,
            // real = 11/25 = 0.44, imag = 2/25 = 0.08.
            double real = (left.Real*right.Real + left.Imag*right.Imag)/r;
            double imag = (left.Imag*right.Real - left.Real*right.Imag)/r;
            return new DoubleComplex(real, imag);
        }

        /// <summary>
        /// Divide a complex number into a double.
        /// </summary>
        public static
        DoubleComplex operator /(double left, DoubleComplex right)
        {
            // This is the same as dividing left + 0i by right. For example 1/(0+1i) gives 0 - 1i.
            double r = Math.Pow(right.Real, 2) +
                Math.Pow(right.Imag, 2);
            double real = (left*right.Real)/r;
            double imag = (-left*right.Imag)/r;
            return new DoubleComplex(real, imag);
        }

        /// <summary>
        /// Divide a double into a complex number.
        /// </summary>
        public static
        DoubleComplex operator /(DoubleComplex left, double right)
        {
            // Both parts are scaled by right / right^2. A right of 0 gives NaN parts.
            double real = (left.Real*right)/Math.Pow(right,2);
            double imag = (left.Imag*right)/Math.Pow(right,2);
            return new DoubleComplex(real, imag);
        }

        /// <summary>
        /// Test the equality of two complex numbers.
        /// </summary>
        public static bool operator ==( DoubleComplex left, DoubleComplex right )
        {
            // This is exact comparison with no tolerance. A value with a NaN part never equals
            // anything, itself included.
            if ( left.Real == right.Real && left.Imag == right.Imag) 
                return true;
            return false;
        }

        /// <summary>
        /// Test the inequality of two complex numbers.
        /// </summary>
        public static bool operator !=( DoubleComplex left, DoubleComplex right )
        {
            // This is defined as the negation of ==, so a value with a NaN part is != to itself.
            return !(left==right);
        }

        #endregion
    }
}
