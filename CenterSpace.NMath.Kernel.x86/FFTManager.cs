/*
 * Wraps a native FFT descriptor handle, reached through the static FFT calls, and keeps the
 * precision, domain, dimension and lengths beside it so the object can be serialized, cloned and
 * rebuilt. Each public setter writes one parameter into the descriptor and commits it at once, so
 * the descriptor is ready again after every change. The getters read placement, scales, strides
 * and counts back from the descriptor instead of caching them. The deserializing constructor
 * creates a descriptor, replays the stored settings through those setters, and then does a final
 * checked commit. Dispose and the finalizer both release the handle.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Kernel
{
    /// <summary>
    /// With ISerializable, the runtime serializes through GetObjectData and rebuilds through the
    /// (SerializationInfo, StreamingContext) constructor rather than copying fields.
    /// </summary>
    [Serializable]
    /// <include file='doc/fftmanager.xml' path='doc/class[@name="FFTManager"]/*'/>
    public sealed class FFTManager : IFFTManager, ICloneable, IDisposable, ISerializable
    {
        #region Constructors

        /// <include file='doc/fftmanager.xml' path='doc/constructors[@name="NullSet"]/*'/>
        public FFTManager()
        {
        }

        #endregion

        #region Serialization
        // Serialization Support
        private static String DomainName = "Domain";
        /// <summary>
        /// These are the keys shared by GetObjectData and the deserializing constructor, and both
        /// sides must use identical strings. Values are looked up by name, so the order in which
        /// they are added does not matter.
        /// </summary>
        private static String PrecisionName = "Precision";
        private static String DimensionName = "Dimension";
        private static String LengthsName = "Lengths";
        private static String InPlaceName = "InPlace";
        private static String ForwardScaleName = "ForwardScale";
        private static String BackwardScaleName = "BackwardScale";
        private static String DataStrideName = "DataStride";
        private static String DataOffsetName = "DataOffset";
        private static String SignalStrideName = "SignalStride";
        private static String SignalCountName = "SignalCount";

        /// <summary>
        /// Precision, domain, dimension and lengths are read first because they decide which kind
        /// of descriptor is created; everything else is applied to that descriptor afterwards.
        /// </summary>
        public FFTManager( SerializationInfo si, StreamingContext cxt )
        {
            // Reconstruct from serialized info
            precision_ = (FFTPrecision) si.GetValue( PrecisionName, typeof( FFTPrecision ) );
            domain_    = (FFTDomain)    si.GetValue( DomainName,    typeof( FFTDomain ) );
            dimension_ = (int)          si.GetValue( DimensionName, typeof( int ) );
            lengths_   = (int[])        si.GetValue( LengthsName,   typeof( int[] ) );

            // Create configuration object
            if ( dimension_ == 1 )
            {
                // In one dimension the single length is passed by value; for example, lengths
                // {1024} gives a 1024-point descriptor.
                if ( domain_ == FFTDomain.Complex )
                    if ( precision_ == FFTPrecision.Double )
                        FFT.CreateDFTIConfiguration( out desc_handle_,
                          FFTPrecision.Double, FFTDomain.Complex,
                          dimension_, lengths_[0] );
                    else
                        FFT.CreateDFTIConfiguration( out desc_handle_,
                          FFTPrecision.Single, FFTDomain.Complex,
                          dimension_, lengths_[0] );
                else
                    if ( precision_ == FFTPrecision.Double )
                        FFT.CreateDFTIConfiguration( out desc_handle_,
                          FFTPrecision.Double, FFTDomain.Real,
                          dimension_, lengths_[0] );
                    else
                        FFT.CreateDFTIConfiguration( out desc_handle_,
                          FFTPrecision.Single, FFTDomain.Real,
                          dimension_, lengths_[0] );
            }
            else
            {
                unsafe {
                    // With more than one dimension the native call takes a pointer to the lengths
                    // array, for example {64, 32} for dimension 2. The fixed statement pins the
                    // array so the GC cannot move it while the call reads it.
                    fixed( int* len = &lengths_[0] )
                    {
                        if ( domain_ == FFTDomain.Complex )
                            if ( precision_ == FFTPrecision.Double )
                                FFT.CreateDFTIConfiguration( out desc_handle_,
                                  FFTPrecision.Double, FFTDomain.Complex,
                                  dimension_, len );
                            else
                                FFT.CreateDFTIConfiguration( out desc_handle_,
                                  FFTPrecision.Single, FFTDomain.Complex,
                                  dimension_, len );
                        else
                            if ( precision_ == FFTPrecision.Double )
                                FFT.CreateDFTIConfiguration( out desc_handle_,
                                  FFTPrecision.Double, FFTDomain.Real,
                                  dimension_, len );
                            else
                                FFT.CreateDFTIConfiguration( out desc_handle_,
                                  FFTPrecision.Single, FFTDomain.Real,
                                  dimension_, len );
                    }
                }
            }

            // Set parameters
            FFT.SetDFTIParameter( desc_handle_,
              FFTParameter.ConjugateEvenStorage, (uint) FFTStorage.ComplexComplex );

            // SetInPlace and SetOutOfPlace each commit the descriptor themselves, as do the scale
            // and stride setters below, so the descriptor is committed several times before the
            // final checked commit.
            bool inplace = (bool) si.GetValue( InPlaceName, typeof( bool ) );

            if ( inplace )
                SetInPlace() ;
            else
                SetOutOfPlace();
 
            // Both scales are passed on as double whatever the precision; the getters read them
            // back at the descriptor's own precision.
            SetForwardScale( (double) si.GetValue( ForwardScaleName,
                                                   typeof( double ) ) );
            SetBackwardScale( (double) si.GetValue( BackwardScaleName,
                                                    typeof( double ) ) );

            // These property setters read the current InputStrides array and replace one element.
            // Restoring the stride first and then the offset therefore keeps both values. Only the
            // first-dimension stride is stored, so the other dimensions keep whatever the new
            // descriptor holds.
            DataStride   = (int) si.GetValue( DataStrideName, typeof( int ) );
            DataOffset   = (int) si.GetValue( DataOffsetName, typeof( int ) );
            // SignalStride maps to FwdDistance and SignalCount maps to NumberOfTransforms in the
            // descriptor.
            SignalStride = (int) si.GetValue( SignalStrideName, typeof( int ) );
            SignalCount  = (int) si.GetValue( SignalCountName, typeof( int ) );

            // Commit configuration
            long status = FFT.CommitDFTIConfiguration( desc_handle_ );
            // Only the status of this final commit is turned into an exception.
            ThrowOnError( status );
        }

        public FFTDomain Domain
        {
            get { return domain_; }
        }

        public FFTPrecision Precision
        {
            get { return precision_; }
        }

        /// <summary>
        /// The managed fields are written directly, while placement, scales, strides and count come
        /// from the descriptor through the getters. The stream therefore reflects the descriptor's
        /// current committed state.
        /// </summary>
        public void GetObjectData( SerializationInfo si, StreamingContext cxt )
        {
            si.AddValue( DimensionName, dimension_, typeof( int ) );
            si.AddValue( LengthsName, lengths_, typeof( int[] ) );
            si.AddValue( PrecisionName, precision_, typeof( FFTPrecision ) );
            si.AddValue( DomainName, domain_, typeof( FFTDomain ) );
            si.AddValue( InPlaceName, IsInPlace(), typeof( bool ) );
            si.AddValue( BackwardScaleName, GetBackwardScaleFactor(),
                         typeof( double ) );
            si.AddValue( ForwardScaleName, GetForwardScaleFactor(),
                         typeof( double ) );
            si.AddValue( DataStrideName, DataStride, typeof( int ) );
            si.AddValue( DataOffsetName, DataOffset, typeof( int ) );
            si.AddValue( SignalStrideName, SignalStride, typeof( int ) );
            si.AddValue( SignalCountName, SignalCount, typeof( int ) );
        }
        #endregion
        #region IFFTManager Members

        public IntPtr DescriptorHandle
        {
            get { return desc_handle_; }
        }

        /// <include file='doc/fftmanager.xml' path='doc/instancemethod[@name="GetInstance"]/*'/>
        public IFFTManager GetInstance()
        {
            // The new manager is unconfigured: its handle is the default zero and its lengths are
            // null, and nothing is taken from this instance.
            return new FFTManager();
        }

        /// <include file='doc/fftmanager.xml' path='doc/instancemethod[@name="FromSerializationInfo"]/*'/>
        public IFFTManager FromSerializationInfo( SerializationInfo si,
                                                  StreamingContext ctx )
        {
            // Lets a caller that holds only an IFFTManager rebuild a manager from a stream through
            // the deserializing constructor.
            return new FFTManager( si, ctx );
        }

        /// <include file='doc/fftmanager.xml' path='doc/instancemethod[@name="Clone"]/*'/>
        public object Clone()
        {
            // Create new FFTManager
            FFTManager clone = new FFTManager();

            // Clone configuration object
            long status = FFT.CloneDFTIConfiguration( desc_handle_, ref clone.desc_handle_ );
            // The copied descriptor is committed before use, and only this commit's status is
            // checked.
            status = FFT.CommitDFTIConfiguration( clone.desc_handle_ );
            ThrowOnError( status );

            // Set properties
            clone.precision_   = precision_;
            // The managed fields are copied by hand because the native clone carries only the
            // descriptor settings.
            clone.domain_      = domain_;
            clone.dimension_   = dimension_;
            clone.lengths_     = new int[lengths_.Length];
            // The lengths are copied into a new array, so the clone and the original never share
            // it.
            Array.Copy( lengths_, clone.lengths_, lengths_.Length );

            return clone;
        }

        /// <include file='doc/fftmanager.xml' path='doc/instanceproperty[@name="Length"]/*'/>
        public int Length
        {
            // Only the first dimension is returned; for lengths {64, 32} this gives 64.
            get { return lengths_[0]; }
        }

        /// <include file='doc/fftmanager.xml' path='doc/instanceproperty[@name="Dimension"]/*'/>
        public int Dimension
        {
            get { return dimension_; }
        }

        /// <include file='doc/fftmanager.xml' path='doc/instancemethod[@name="IsInPlace"]/*'/>
        public bool IsInPlace()
        {
            FFTPlacement placement = default( FFTPlacement );
            // Placement is queried from the descriptor on every call, so it reflects the latest
            // SetInPlace or SetOutOfPlace.
            FFT.GetDFTIParameter( desc_handle_, FFTParameter.PlacementOption, ref placement );

            // Any placement other than InPlace, including NotInPlace, yields false.
            if ( FFTPlacement.InPlace == placement )
            {
                return true;
            }
            return false;
        }

        /// <include file='doc/fftmanager.xml' path='doc/instanceproperty[@name="DataStride"]/*'/>
        public int DataStride
        {
            set
            {
                // InputStrides holds the offset, then one stride per dimension; the current values
                // are read back so changing the stride keeps the others. Example: offset 0, new
                // stride 2 sends {0, 2} for one dimension.
                int[] pair = new int[dimension_ + 1];
                FFT.GetDFTIParameter( desc_handle_, FFTParameter.InputStrides, pair );
                pair[1] = value;
                
                FFT.SetDFTIParameter( desc_handle_, FFTParameter.InputStrides, pair );

                // The commit keeps the descriptor usable after the change. Its status is not
                // checked here, unlike in CommitConfiguration.
                FFT.CommitDFTIConfiguration( desc_handle_ );
            }

            get
            {
                // The query fills the array in place: element 0 is the offset, element 1 the
                // stride of the first dimension.
                int[] pair = new int[dimension_ + 1];
                FFT.GetDFTIParameter( desc_handle_, FFTParameter.InputStrides, pair );
                return pair[1];
            }
        }

        /// <include file='doc/fftmanager.xml' path='doc/instanceproperty[@name="DataOffset"]/*'/>
        public int DataOffset
        {
            set
            {
                // The current strides are read back so changing the offset keeps them; offset 4 with
                // stride 1 sends {4, 1} for one dimension.
                int[] pair = new int[dimension_ + 1];
                FFT.GetDFTIParameter( desc_handle_, FFTParameter.InputStrides, pair );
                pair[0] = value;

                FFT.SetDFTIParameter( desc_handle_, FFTParameter.InputStrides, pair );

                FFT.CommitDFTIConfiguration( desc_handle_ );
            }

            get
            {
                // Element 0 of the InputStrides array is the offset.
                int[] pair = new int[dimension_ + 1];
                FFT.GetDFTIParameter( desc_handle_, FFTParameter.InputStrides, pair );
                return pair[0];
            }
        }

        /// <include file='doc/fftmanager.xml' path='doc/instanceproperty[@name="SignalCount"]/*'/>
        public int SignalCount
        {
            set
            {
                // NumberOfTransforms is how many signals one descriptor run processes.
                FFT.SetDFTIParameter( desc_handle_, FFTParameter.NumberOfTransforms, value );

                FFT.CommitDFTIConfiguration( desc_handle_ );
            }

            get
            {
                // The -1 start value is what gets returned if the query leaves count unchanged.
                int count = -1;
                FFT.GetDFTIParameter( desc_handle_, FFTParameter.NumberOfTransforms, ref count );
                return count;
            }
        }

        /// <include file='doc/fftmanager.xml' path='doc/instanceproperty[@name="SignalStride"]/*'/>
        public int SignalStride
        {
            set
            {
                // FwdDistance is the distance between the starts of consecutive signals in the
                // input.
                FFT.SetDFTIParameter( desc_handle_, FFTParameter.FwdDistance, value );

                FFT.CommitDFTIConfiguration( desc_handle_ );
            }

            get
            {
                int count = -1;
                FFT.GetDFTIParameter( desc_handle_, FFTParameter.FwdDistance, ref count );
                return count;
            }
        }

        /// <include file='doc/fftmanager.xml' path='doc/instancemethod[@name="SetInPlace"]/*'/>
        public void SetInPlace()
        {
            FFTPlacement placement = FFTPlacement.InPlace;

            // The placement enum is passed as uint, the same way the constructor passes the
            // storage option.
            FFT.SetDFTIParameter( desc_handle_, FFTParameter.PlacementOption, (uint) placement );

            FFT.CommitDFTIConfiguration( desc_handle_ );
        }

        /// <include file='doc/fftmanager.xml' path='doc/instancemethod[@name="SetOutOfPlace"]/*'/>
        public void SetOutOfPlace()
        {
            FFTPlacement placement = FFTPlacement.NotInPlace;

            FFT.SetDFTIParameter( desc_handle_, FFTParameter.PlacementOption, (uint) placement );

            FFT.CommitDFTIConfiguration( desc_handle_ );
        }

        /// <include file='doc/fftmanager.xml' path='doc/instancemethod[@name="SetForwardScale"]/*'/>
        public void SetForwardScale( double scale )
        {
            // The scale is written as double even for single precision; GetForwardScaleFactor
            // reads it back at the descriptor's precision.
            FFT.SetDFTIParameter( desc_handle_, FFTParameter.ForwardScale, scale );

            FFT.CommitDFTIConfiguration( desc_handle_ );
        }

        /// <include file='doc/fftmanager.xml' path='doc/instancemethod[@name="GetForwardScaleFactor"]/*'/>
        public double GetForwardScaleFactor()
        {
            // The scale is read into a variable that matches the descriptor's precision. A
            // single-precision value is widened on return; for example, 0.5F becomes 0.5.
            if ( FFTPrecision.Double == precision_ )
            {
                double factor = 0.0;
                FFT.GetDFTIParameter( desc_handle_, FFTParameter.ForwardScale, ref factor );
                return factor;
            }
            else
            {
                float factor = 0.0F;
                FFT.GetDFTIParameter( desc_handle_, FFTParameter.ForwardScale, ref factor  );
                return factor;
            }
        }

        /// <include file='doc/fftmanager.xml' path='doc/instancemethod[@name="SetBackwardScale"]/*'/>
        public void SetBackwardScale( double scale )
        {
            FFT.SetDFTIParameter( desc_handle_, FFTParameter.BackwardScale, scale );

            FFT.CommitDFTIConfiguration( desc_handle_ );
        }
        
        /// <include file='doc/fftmanager.xml' path='doc/instancemethod[@name="GetBackwardScaleFactor"]/*'/>
        public double GetBackwardScaleFactor()
        {
            // This follows the same precision split as GetForwardScaleFactor, so the out variable
            // matches the width of the value the descriptor stores.
            if ( FFTPrecision.Double == precision_ )
            {
                double factor = 0.0;
                FFT.GetDFTIParameter( desc_handle_, FFTParameter.BackwardScale, ref factor );
                return factor;
            }
            else
            {
                float factor = 0.0F;
                FFT.GetDFTIParameter( desc_handle_, FFTParameter.BackwardScale, ref factor  );
                return factor;
            }
        }

        /// <include file='doc/fftmanager.xml' path='doc/instancemethod[@name="CommitConfiguration"]/*'/>
        public void CommitConfiguration()
        {
            // This is the public commit that reports failure; the individual setters commit
            // without checking status.
            long status = FFT.CommitDFTIConfiguration( desc_handle_ );
            ThrowOnError( status );
        }

        #region Internal Members

        // Communicate Intel Error through exception if appropriate.
        private void ThrowOnError( long status )
        {
            // The status is checked against the error classes in order: success returns at once,
            // then memory errors, then invalid or inconsistent configuration, and anything else
            // falls through to a generic error. Each exception carries the status code along with
            // the dimension, first length, precision and domain.
            if ( FFT.IsErrorClass( status, FFTErrorClass.NoError ) )
            {
                return;
            }

            if ( FFT.IsErrorClass( status, FFTErrorClass.MemoryError ) )
            {
                throw new FFTKernelException(
                  "FFT memory error",
                  (int) status, Dimension, Length, Precision, Domain );
            }

            if ( FFT.IsErrorClass( status, FFTErrorClass.InvalidConfiguration ) ||
                 FFT.IsErrorClass( status, FFTErrorClass.InconsistentConfiguration ) )
            {
                throw new FFTKernelException(
                  "Error action(DC_COMMIT) or (COMMIT_FORWARD/COMMIT_BACKWARD) failed -- " +
                  "invaild configuration was set",
                  (int) status, Dimension, Length, Precision, Domain );
            }

            throw new FFTKernelException(
              "Error action(DC_COMMIT) or (COMMIT_FORWARD/COMMIT_BACKWARD) failed.  " +
              "Configuration is invalid",
              (int) status, Dimension, Length, Precision, Domain );
        }

        #endregion

        ~FFTManager()
        {
            // The finalizer releases the descriptor when Dispose was never called.
            FFT.DestroyDFTIConfiguration( ref desc_handle_ );
        }

        #region IDisposable Members

        public void Dispose()
        {
            FFT.DestroyDFTIConfiguration( ref desc_handle_ );
            // Finalization is suppressed after the handle is destroyed, so the finalizer does not
            // destroy it a second time.
            GC.SuppressFinalize( this );
        }

        #endregion

        #endregion

        #region Internal Fields

        /// <summary>
        /// The handle is owned by this instance and passed by ref to the native clone and destroy
        /// calls, which write through it.
        /// </summary>
        private IntPtr       desc_handle_;
        private FFTPrecision precision_;
        private FFTDomain    domain_;
        private int          dimension_;
        /// <summary>
        /// Holds one entry per dimension; Length reads only entry 0.
        /// </summary>
        private int[]        lengths_;
        #endregion
    }
}
