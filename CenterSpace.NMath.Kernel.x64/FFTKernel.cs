/*
 * Runs fast Fourier transforms by passing pinned managed arrays to native DFTI descriptor
 * functions through NativeFftApi. Each public Transform pins its arrays, picks the forward or
 * backward compute call by direction, and hands the returned status code to HandleError.
 * HandleError returns on success and otherwise throws an FFTKernelException carrying the manager's
 * dimension, length, precision and domain. The descriptor comes from manager.DescriptorHandle, and
 * its placement setting is switched to in place or out of place and committed before each compute,
 * so that setting stays on the manager's descriptor between calls. Other private helpers create,
 * commit, configure and free descriptors directly.
 */
using System;
using CenterSpace.NMath.Core;
using Codes;
using CenterSpace.NMath.Kernel.NMathNative;
using System.Runtime.InteropServices;

namespace CenterSpace.NMath.Kernel
{
   /// <summary>
   /// Class encapsulates FFT functionality.
   /// </summary>
   public sealed class FFTKernel : IFFTKernel
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="FFTKernel"/> class.
      /// </summary>
      public FFTKernel()
      {
      }

      /// <summary>
      /// Runs the manager's transform in place on data, forward or backward.
      /// </summary>
      public unsafe void Transform( IFFTManager manager, FFTDirection direction, Array data )
      {
         // Pinning keeps the garbage collector from moving the array while native code holds its
         // raw address; the finally block frees the pin even when HandleError throws.
         GCHandle pin = GCHandle.Alloc( data, GCHandleType.Pinned );
         try
         {
            void* p = (void*)pin.AddrOfPinnedObject();
            // Both branches return a status code rather than throwing, so every outcome, forward
            // or backward, goes through HandleError.
            HandleError( direction == FFTDirection.FORWARD ?
               ExecutePlan( manager.DescriptorHandle, p ) :
               ExecutePlanInverse( manager.DescriptorHandle, p ), manager );
         }
         finally
         {
            pin.Free();
         }
      }

      /// <summary>
      /// Runs the manager's transform from input into output, forward or backward.
      /// </summary>
      public unsafe void Transform( IFFTManager manager, FFTDirection direction, Array input, Array output )
      {
         // Both buffers stay pinned for the whole native call, since the input is read and the
         // output written through raw addresses.
         GCHandle pinIn = GCHandle.Alloc( input, GCHandleType.Pinned );
         GCHandle pinOut = GCHandle.Alloc( output, GCHandleType.Pinned );
         try
         {
            void* i = (void*)pinIn.AddrOfPinnedObject(), o = (void*)pinOut.AddrOfPinnedObject();
            HandleError( direction == FFTDirection.FORWARD ?
               ExecutePlan( manager.DescriptorHandle, i, o ) :
               ExecutePlanInverse( manager.DescriptorHandle, i, o ), manager );
         }
         finally
         {
            pinIn.Free();
            pinOut.Free();
         }
      }

      private static void HandleError( long code, IFFTManager manager )
      {
         // A code in the Level0 class counts as success, and the method returns without throwing.
         if ( NativeFftApi.DftiErrorClass( code, LevelCode.Level0 ) )
         {
            return;
         }

         // Every code outside Level0 throws; the Level1 class only decides which message text the
         // exception gets, while the raw code and the manager's shape go along in both cases.
         if ( NativeFftApi.DftiErrorClass( code, LevelCode.Level1 ) )
         {
            throw new FFTKernelException(
               ErrorMessages.Get( 227 ),
               (int)code,
               manager.Dimension, manager.Length,
               manager.Precision, manager.Domain );
         }
         else
         {
            throw new FFTKernelException(
               ErrorMessages.Get( 311 ),
               (int)code,
               manager.Dimension, manager.Length,
               manager.Precision, manager.Domain );
         }
      }

      /// <summary>
      /// The created handle is written back to the caller's plan.
      /// </summary>
      private static long SetPlanByDomain( ref IntPtr plan,
         ResultCode forwardDomain, ResultCode inverseDomain,
         int length, int dimension )
      {
         // Dimension is passed before length here, the reverse of this method's own parameter
         // order.
         return NativeFftApi.DftiCreateDescriptor( ref plan, forwardDomain, inverseDomain,
            dimension, length );
      }

      private static long SetPlan( IntPtr plan )
      {
         return NativeFftApi.DftiCommitDescriptor( plan );
      }

      /// <summary>
      /// The handle is released by reference, so the caller's variable sees what the free leaves.
      /// </summary>
      private static long DestroyPlan( ref IntPtr plan )
      {
         return NativeFftApi.DftiFreeDescriptor( ref plan );
      }

      /// <summary>
      /// Note the parameter order: inverseValue comes first, but forwardValue is the one written to
      /// State7.
      /// </summary>
      private static long ConfigurePlan( IntPtr plan, int inverseValue, int forwardValue )
      {
         // Three settings are written and then one commit makes them take effect; only the
         // commit's status is returned to the caller.
         NativeFftApi.DftiSetValue( plan, StateCode.State7, forwardValue );
         NativeFftApi.DftiSetValue( plan, StateCode.State14, inverseValue );
         NativeFftApi.DftiSetValue( plan, StateCode.State21, ResultCode.Result55 );
         return NativeFftApi.DftiCommitDescriptor( plan );
      }

      private static long ResetPlanConfiguration( IntPtr plan )
      {
         // Writes the fixed values 1 and 0 to the same two settings ConfigurePlan fills, and
         // Result54 in place of Result55, then commits.
         NativeFftApi.DftiSetValue( plan, StateCode.State7, 1 );
         NativeFftApi.DftiSetValue( plan, StateCode.State14, 0 );
         NativeFftApi.DftiSetValue( plan, StateCode.State21, ResultCode.Result54 );
         return NativeFftApi.DftiCommitDescriptor( plan );
      }

      private static unsafe long ExecutePlan( IntPtr plan, void* data )
      {
         // A descriptor left out of place by an earlier two-array call is switched back to in
         // place and recommitted before computing; if it is already in place, no recommit happens.
         if ( !IsPlanInPlace( plan ) )
         {
            SetPlanInPlace( plan );
         }

         return NativeFftApi.DftiComputeForward( plan, data );
      }

      private static unsafe long ExecutePlan( IntPtr plan, void* inData, void* outData )
      {
         // A descriptor left in place by an earlier one-array call is switched to out of place
         // first, so the separate output buffer is the one written.
         if ( IsPlanInPlace( plan ) )
         {
            SetPlanOutOfPlace( plan );
         }

         return NativeFftApi.DftiComputeForward( plan, inData, outData );
      }

      private static unsafe long ExecutePlanInverse( IntPtr plan, void* data )
      {
         if ( !IsPlanInPlace( plan ) )
         {
            SetPlanInPlace( plan );
         }

         return NativeFftApi.DftiComputeBackward( plan, data );
      }

      private static unsafe long ExecutePlanInverse( IntPtr plan, void* inData, void* outData )
      {
         if ( IsPlanInPlace( plan ) )
         {
            SetPlanOutOfPlace( plan );
         }

         return NativeFftApi.DftiComputeBackward( plan, inData, outData );
      }

      private static bool IsPlanInPlace( IntPtr plan )
      {
         // Starts at 0 so placement has a defined value if nothing is written back; any value
         // other than Result43 reads as not in place.
         ResultCode placement = 0;
         NativeFftApi.DftiGetValue( plan, StateCode.State11, ref placement );

         if ( placement == ResultCode.Result43 )
         {
            return true;
         }

         return false;
      }

      private static void SetPlanInPlace( IntPtr plan )
      {
         // The commit makes the new placement apply to the next compute call.
         NativeFftApi.DftiSetValue( plan, StateCode.State11, ResultCode.Result43 );
         NativeFftApi.DftiCommitDescriptor( plan );
      }

      private static void SetPlanOutOfPlace( IntPtr plan )
      {
         NativeFftApi.DftiSetValue( plan, StateCode.State11, ResultCode.Result44 );
         NativeFftApi.DftiCommitDescriptor( plan );
      }
   }
}
