/*
 * Wraps a native DFTI FFT descriptor handle and keeps the transform's precision, domain, dimension
 * and lengths in managed fields beside it. Only the deserializing constructor creates a
 * descriptor, and only Clone copies one. Placement, scale factors, stride, offset and batch
 * settings live only in the native descriptor, so getters query it and setters write the value and
 * then recommit. GetObjectData reads those native settings back so the deserializing constructor
 * can rebuild an equivalent descriptor. Dispose or the finalizer frees the handle.
 */
using System;
using System.Runtime.Serialization;
using Codes;

namespace CenterSpace.NMath.Kernel
{
  [Serializable()]
  public sealed class FFTManager : CenterSpace.NMath.Core.IFFTManager, ICloneable, IDisposable, ISerializable
  {
    private IntPtr desc_handle_;
    private CenterSpace.NMath.Core.FFTPrecision precision_;
    private CenterSpace.NMath.Core.FFTDomain domain_;
    private int dimension_;
    private int[] lengths_;

    /// <summary>
    /// Leaves desc_handle_ as IntPtr.Zero and lengths_ null; nothing in this class gives such an
    /// instance a descriptor afterwards.
    /// </summary>
    public FFTManager()
    {
    }
    #region Serialization
    // De-Serialization
    public FFTManager(SerializationInfo si, StreamingContext cxt)
    {
      // Obtain fields
      precision_ = (CenterSpace.NMath.Core.FFTPrecision) si.GetValue(
        PrecisionName, typeof(CenterSpace.NMath.Core.FFTPrecision));

      domain_ = (CenterSpace.NMath.Core.FFTDomain) si.GetValue(
        DomainName, typeof(CenterSpace.NMath.Core.FFTDomain));

      dimension_ = (int) si.GetValue(DimensionName, typeof(int));

      lengths_ = (int[]) si.GetValue(LengthsName, typeof(int[]));

      // The descriptor must exist before any of the DftiSetValue calls below, since they all need
      // desc_handle_. Its kind is picked from two codes: Double precision uses Result36 and any
      // other precision Result35; the Real domain uses Result33 and any other domain Result32.
      if (dimension_ == 1)
      {
        switch( domain_ )
        {
          case CenterSpace.NMath.Core.FFTDomain.Real:
            switch( precision_ )
            {
            case CenterSpace.NMath.Core.FFTPrecision.Double:
              // A one-dimensional transform passes its single length by value.
              NativeFftApi.DftiCreateDescriptor( ref desc_handle_, ResultCode.Result36, ResultCode.Result33, dimension_, lengths_[0] );
              break;
            default:
              NativeFftApi.DftiCreateDescriptor( ref desc_handle_, ResultCode.Result35, ResultCode.Result33, dimension_, lengths_[0] );
              break;
            }
            break;
          default:
            switch( precision_ )
            {
            case CenterSpace.NMath.Core.FFTPrecision.Double:
              NativeFftApi.DftiCreateDescriptor( ref desc_handle_, ResultCode.Result36, ResultCode.Result32, dimension_, lengths_[0] );
              break;
            default:
              NativeFftApi.DftiCreateDescriptor( ref desc_handle_, ResultCode.Result35, ResultCode.Result32, dimension_, lengths_[0] );
              break;
            }
            break;
        }
      }
      else // manage multi-dimensional FFT
      {
        unsafe
        {
          // Pins lengths_ so the garbage collector cannot move the array while the native call
          // reads every dimension's length through p.
          fixed( int* p = &lengths_[0] )
          {
            switch( domain_ )
            {
            case CenterSpace.NMath.Core.FFTDomain.Real:
              switch( precision_ )
              {
                case CenterSpace.NMath.Core.FFTPrecision.Double:
                  NativeFftApi.DftiCreateDescriptor( ref desc_handle_, ResultCode.Result36, ResultCode.Result33, dimension_, p );
                  break;
                default:
                  NativeFftApi.DftiCreateDescriptor( ref desc_handle_, ResultCode.Result35, ResultCode.Result33, dimension_, p );
                  break;
              }
              break;
            default:
              switch( precision_ )
              {
              case CenterSpace.NMath.Core.FFTPrecision.Double:
                NativeFftApi.DftiCreateDescriptor( ref desc_handle_, ResultCode.Result36, ResultCode.Result32, dimension_, p );
                break;
              default:
                NativeFftApi.DftiCreateDescriptor( ref desc_handle_, ResultCode.Result35, ResultCode.Result32, dimension_, p );
                break;
              }
              break;
            }
          }
        }
      }

      // Set before the placement, scale and stride settings, and before the final commit.
      NativeFftApi.DftiSetValue( desc_handle_, StateCode.State21, ResultCode.Result55 );

      // SerializationInfo looks values up by key, so the order of these reads need not match the
      // order GetObjectData wrote them in.
      bool isInPlace = (bool) si.GetValue(InPlaceName, typeof(bool));
      if (isInPlace)
        SetInPlace();
      else
        SetOutOfPlace();

      // Set scale factors
      //
      double fscale = (double) si.GetValue(ForwardScaleName, typeof(double));
      // Each setter below commits the descriptor itself; the explicit commit at the end covers the
      // whole restored configuration.
      SetForwardScale(fscale);

      double bscale = (double) si.GetValue(BackwardScaleName, typeof(double));
      SetBackwardScale(bscale);

      // Set data vector stride and offset

      DataStride = (int) si.GetValue(DataStrideName, typeof(int));

      // DataStride and DataOffset share one native array. Each setter reads the array back before
      // writing, so setting the offset after the stride keeps the stride.
      DataOffset = (int) si.GetValue(DataOffsetName, typeof(int));

      // Set batch fft parameters
      //
      SignalStride = (int) si.GetValue(SignalStrideName, typeof(int));
      // Restores the batch settings, which GetObjectData read from the native descriptor.
      SignalCount  = (int) si.GetValue(SignalCountName, typeof(int));

      // commit the descriptor
      CheckFFTResult( NativeFftApi.DftiCommitDescriptor(desc_handle_) );
    }

    // Serialization data labels
    private static string DomainName = "Domain";
    /// <summary>
    /// These keys must match between GetObjectData and the deserializing constructor, or previously
    /// serialized data cannot be read back.
    /// </summary>
    private static string PrecisionName = "Precision";
    private static string DimensionName = "Dimension";
    private static string LengthsName = "Lengths";
    private static string InPlaceName = "InPlace";
    private static string ForwardScaleName = "ForwardScale";
    private static string BackwardScaleName = "BackwardScale";
    private static string DataStrideName = "DataStride";
    private static string DataOffsetName = "DataOffset";
    private static string SignalStrideName = "SignalStride";
    private static string SignalCountName = "SignalCount";
    #endregion

    // Public Properties

    public IntPtr DescriptorHandle
    {
      // The handle stays owned by this object: Dispose and the finalizer free it, so callers must
      // neither free it nor use it after disposal.
      get { return desc_handle_; }
    }

    // IFFTManager Members

    public CenterSpace.NMath.Core.IFFTManager GetInstance()
    {
      // Returns an empty manager with no descriptor, not a copy of this one.
      return new FFTManager();
    }

    public CenterSpace.NMath.Core.IFFTManager FromSerializationInfo(SerializationInfo si, StreamingContext ctx)
    {
      // Delegates to the deserializing constructor, which builds and commits a new native
      // descriptor.
      return new FFTManager(si, ctx);
    }

    // ICloneable Members

    public object Clone()
    {
      // create new manager
      FFTManager clone = new FFTManager();

      // clone the descriptor
      NativeFftApi.DftiCopyDescriptor(desc_handle_, ref clone.desc_handle_ );
      // The copied descriptor carries placement, scales, strides and batch settings, so only the
      // four managed fields need copying below.
      CheckFFTResult( NativeFftApi.DftiCommitDescriptor(clone.desc_handle_) );

      // clone private fields
      clone.precision_  = precision_;
      clone.domain_     = domain_;
      clone.dimension_  = dimension_;
      // Gives the clone its own lengths array, so the two managers share no managed state.
      clone.lengths_    = new int[lengths_.Length];
      System.Array.Copy(lengths_, clone.lengths_, lengths_.Length);

      return clone;
    }

    // Serializable Members

    public void GetObjectData(SerializationInfo si, StreamingContext cxt)
    {
      // Add private fields
      si.AddValue(DimensionName, dimension_, typeof(int));
      si.AddValue(LengthsName, lengths_, typeof(int[]));

      si.AddValue(PrecisionName, precision_, typeof(CenterSpace.NMath.Core.FFTPrecision));
      si.AddValue(DomainName, domain_, typeof(CenterSpace.NMath.Core.FFTDomain));

      // Add Other fields
      si.AddValue(InPlaceName, IsInPlace(), typeof(bool));
      // These values are read back from the native descriptor at serialization time rather than
      // from managed fields.
      si.AddValue(BackwardScaleName, GetBackwardScaleFactor(), typeof(double));
      si.AddValue(ForwardScaleName, GetForwardScaleFactor(), typeof(double));
      si.AddValue(DataStrideName, DataStride, typeof(int));
      si.AddValue(DataOffsetName, DataOffset, typeof(int));
      si.AddValue(SignalStrideName, SignalStride, typeof(int));
      si.AddValue(SignalCountName, SignalCount, typeof(int));
    }

    // Public Members

    public int Length
    {
      // Only the first dimension's length; a multi-dimensional transform's other lengths are not
      // exposed here.
      get { return lengths_[0]; }
    }

    public CenterSpace.NMath.Core.FFTPrecision Precision
    {
      get { return precision_; }
    }

    public CenterSpace.NMath.Core.FFTDomain Domain
    {
      get { return domain_; }
    }

    public int Dimension
    {
      get { return dimension_; }
    }

    public bool IsInPlace()
    {
      ResultCode placement = 0;
      // placement starts at 0, so any result other than Result43, including a call that leaves it
      // unwritten, reports out-of-place.
      NativeFftApi.DftiGetValue(desc_handle_, StateCode.State11, ref placement);
      if (placement == ResultCode.Result43)
        return true;
      else
        return false;
    }

    /// <summary>
    /// The descriptor stores the offset and one stride per dimension in one array, so each setter
    /// reads the array back before writing it.
    /// </summary>
    public int DataStride
    {
      // The first value in the strides array is the offset; the second
      // value is the stride.
      set
      {
        // Sized as one offset plus one stride per dimension; for dimension 2 the array is [offset,
        // stride0, stride1], and only index 1 is replaced.
        int[] values = new int[dimension_ + 1];
        NativeFftApi.DftiGetValue(desc_handle_, StateCode.State12, values);
        values[1] = value;
        NativeFftApi.DftiSetValue(desc_handle_, StateCode.State12, values);
        CheckFFTResult(NativeFftApi.DftiCommitDescriptor(desc_handle_) );
      }
      get
      {
        int[] values = new int[dimension_ + 1];
        NativeFftApi.DftiGetValue(desc_handle_, StateCode.State12, values);
        return values[1];
      }
    }

    public int DataOffset
    {
      // The DataOffset property controls the offset (base address)
      // with respect to the first element in an input and output data vectors.
      set
      {
        // The first value in strides[] is the offset; strides[1] contains the
        // stride.
        int[] values = new int[dimension_ + 1];
        NativeFftApi.DftiGetValue(desc_handle_, StateCode.State12, values);
        // Only index 0 is replaced; the strides read back just above are written again unchanged.
        values[0] = value;
        NativeFftApi.DftiSetValue(desc_handle_, StateCode.State12, values);
        CheckFFTResult(NativeFftApi.DftiCommitDescriptor(desc_handle_) );
      }
      get
      {
        int[] values = new int[dimension_ + 1]; // second value is DataStride
        NativeFftApi.DftiGetValue(desc_handle_, StateCode.State12, values);
        return values[0];
      }
    }

    public int SignalCount
    {
      // Batch FFTs are configured with SignalCount and SignalStride properties.
      // The input signals are separated by SignalStride elements.

      // The SignalCount property sets the number of FFTs to be done in one batch.
      set
      {
        // Each batch setter recommits immediately, so an invalid value raises an
        // FFTKernelException here rather than at transform time.
        NativeFftApi.DftiSetValue(desc_handle_, StateCode.State7, value);
        CheckFFTResult(NativeFftApi.DftiCommitDescriptor(desc_handle_) );
      }
      get
      {
        // Returns -1 if the native call leaves value unwritten.
        int value = -1;
        NativeFftApi.DftiGetValue(desc_handle_, StateCode.State7, ref value);
        return value;
      }
    }

    public int SignalStride
    {
      set
      {
        NativeFftApi.DftiSetValue(desc_handle_, StateCode.State14, value );
        CheckFFTResult(NativeFftApi.DftiCommitDescriptor(desc_handle_) );
      }
      get
      {
        int value = -1;
        NativeFftApi.DftiGetValue(desc_handle_, StateCode.State14, ref value );
        return value;
      }
    }

    public void SetInPlace()
    {
      // SetInPlace writes Result43 and SetOutOfPlace writes Result44 under the same setting;
      // IsInPlace tests for Result43.
      NativeFftApi.DftiSetValue(desc_handle_, StateCode.State11, ResultCode.Result43);
      CheckFFTResult(NativeFftApi.DftiCommitDescriptor(desc_handle_) );
    }

    public void SetOutOfPlace()
    {
      NativeFftApi.DftiSetValue(desc_handle_, StateCode.State11, ResultCode.Result44);
      CheckFFTResult(NativeFftApi.DftiCommitDescriptor(desc_handle_) );
    }

    public void SetForwardScale(double scale)
    {
      // The scale is passed as a double whatever the precision; the getters below read it back by
      // precision.
      NativeFftApi.DftiSetValue(desc_handle_, StateCode.State4, scale);
      CheckFFTResult(NativeFftApi.DftiCommitDescriptor(desc_handle_) );
    }

    public double GetForwardScaleFactor()
    {
      // This method returns the forward scale factor as a *double*, regardless
      // of the FFT precision.
      switch( precision_ )
      {
        case CenterSpace.NMath.Core.FFTPrecision.Double:
          {
            double temp = 0;
            NativeFftApi.DftiGetValue(desc_handle_, StateCode.State4, ref temp);
            return temp;
          }
        default:
          {
            // Non-double precision reads the scale into a float and widens it, so 0.1f comes back
            // as about 0.10000000149.
            float temp = 0;
            NativeFftApi.DftiGetValue(desc_handle_, StateCode.State4, ref temp);
            return temp;
          }
      }
    }

    public void SetBackwardScale(double scale)
    {
      NativeFftApi.DftiSetValue(desc_handle_, StateCode.State5, scale);
      CheckFFTResult(NativeFftApi.DftiCommitDescriptor(desc_handle_) );
    }

    public double GetBackwardScaleFactor()
    {
      // This method returns the backward scale factor as a *double*, regardless
      // of the FFT precision.
      switch( precision_ )
      {
        case CenterSpace.NMath.Core.FFTPrecision.Double:
          {
            double temp = 0;
            NativeFftApi.DftiGetValue(desc_handle_, StateCode.State5, ref temp);
            return temp;
          }
        default:
          {
            float temp = 0;
            NativeFftApi.DftiGetValue(desc_handle_, StateCode.State5, ref temp);
            return temp;
          }
      }
    }

    public void CommitConfiguration()
    {
      // Lets callers recommit after changing the descriptor directly through DescriptorHandle.
      CheckFFTResult( NativeFftApi.DftiCommitDescriptor( desc_handle_ ) );
    }

    // Finalizer

    ~FFTManager()
    {
      // Be sure our DFTI descriptor is freed
      NativeFftApi.DftiFreeDescriptor( ref desc_handle_ );
    }

    // Private Members

    private void CheckFFTResult( long fft_result )
    {
      // Results in class Level0 return quietly; every other path below throws the same
      // FFTKernelException, carrying the raw code and this transform's shape.
      if( NativeFftApi.DftiErrorClass( fft_result, LevelCode.Level0 ) )
        return;

      if( NativeFftApi.DftiErrorClass( fft_result, LevelCode.Level1 ) )
      {
        throw new CenterSpace.NMath.Core.FFTKernelException("Underlying FFT function failed",
          (int) fft_result, this.Dimension, this.Length, this.Precision, this.Domain );
      }

      // Level5 and Level3 results are tested separately but throw the same exception as the Level1
      // branch and the final fallback.
      if( NativeFftApi.DftiErrorClass( fft_result, LevelCode.Level5 ) ||
          NativeFftApi.DftiErrorClass( fft_result, LevelCode.Level3 ) )
      {
        throw new CenterSpace.NMath.Core.FFTKernelException("Underlying FFT function failed",
          (int) fft_result, this.Dimension, this.Length, this.Precision, this.Domain );
      }

      // Any result that matches none of the tested classes is still treated as a failure.
      throw new CenterSpace.NMath.Core.FFTKernelException("Underlying FFT function failed",
        (int) fft_result, this.Dimension, this.Length, this.Precision, this.Domain );
    }
    // IDisposable Members

    public void Dispose()
    {
      // Free DFTI descriptor
      NativeFftApi.DftiFreeDescriptor( ref desc_handle_ );
      // Take object of finalization queue
      GC.SuppressFinalize(this);
    }
  }
}
