using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// Base class NMath exceptions.
    /// </summary>
    public class NMathException : System.ApplicationException
    {
        /// <summary>
        /// Initializes an instance of an <see cref="NMathException"/> class.
        /// </summary>
        public NMathException() : base() {}

        /// <summary>
        /// Initializes an instance of a <see cref="NMathException"/> class with a
        /// specified error message.
        /// </summary>
        /// <param name="s">The message that describes the error.</param>
        public NMathException( String s ) : base( s ) {}

        /// <summary>
        /// Initializes a new instance of an <see cref="NMathException"/>
        /// class with the specified serialization and context information.
        /// </summary>
        /// <param name="info">The data for serializing or deserializing the object.</param>
        /// <param name="context">The source and destination for the object.</param>
        protected NMathException( SerializationInfo info,
        StreamingContext context) : base( info, context ) {}

        /// <summary>
        /// Initializes an instance of an <see cref="NMathException"/> class
        /// with a specified error message and a reference to the inner exception that is
        /// the cause of this exception.
        /// </summary>
        /// <param name="s">The message that describes the error.</param>
        /// <param name="e">The exception that is the cause of the current exception.</param>
        public NMathException( String s, Exception e ) : base( s , e ) {}
    }
}
