using System;
using CenterSpace.NMath.Core;
using Codes;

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
      /// Maps a native status code to either a normal return or an FFTKernelException carrying the
      /// plan's dimension, length, precision and domain.
      /// </summary>
      private static void HandleError( long code, IFFTManager manager )
      {
         // Level0 codes are treated as success, so the caller simply continues.
         if ( NativeFftApi.IsErrorClass( code, LevelCode.Level0 ) )
         {
            return;
         }

         if ( NativeFftApi.IsErrorClass( code, LevelCode.Level1 ) )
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
      /// The plan handle is passed by value, so the handle written back through ref stays in this
      /// local copy and is not seen by the caller.
      /// </summary>
      private static long SetPlanByDomain( IntPtr plan,
         ResultCode forwardDomain, ResultCode inverseDomain,
         int length, int dimension )
      {
         return NativeFftApi.CreatePlan( ref plan, forwardDomain, inverseDomain,
            length, dimension );
      }

      private static long SetPlan( IntPtr plan )
      {
         return NativeFftApi.CommitPlan( plan );
      }

      /// <summary>
      /// Only the local copy of the handle is released by reference; the caller's variable keeps
      /// its old value.
      /// </summary>
      private static long DestroyPlan( IntPtr plan )
      {
         return NativeFftApi.FreePlan( ref plan );
      }

      /// <summary>
      /// All three values must be set before the single commit, since only the committed
      /// configuration is used for the next transform.
      /// </summary>
      private static long ConfigurePlan( IntPtr plan, int inverseValue, int forwardValue )
      {
         NativeFftApi.SetValue( plan, StateCode.State7, forwardValue );
         NativeFftApi.SetValue( plan, StateCode.State14, inverseValue );
         NativeFftApi.SetValue( plan, StateCode.State21, ResultCode.Result55 );
         return NativeFftApi.CommitPlan( plan );
      }

      /// <summary>
      /// Sets the same three state values as ConfigurePlan back to 1, 0 and Result54, then commits
      /// them.
      /// </summary>
      private static long ResetPlanConfiguration( IntPtr plan )
      {
         NativeFftApi.SetValue( plan, StateCode.State7, 1 );
         NativeFftApi.SetValue( plan, StateCode.State14, 0 );
         NativeFftApi.SetValue( plan, StateCode.State21, ResultCode.Result54 );
         return NativeFftApi.CommitPlan( plan );
      }

      /// <summary>
      /// The plan's placement is switched and committed before the compute call, so one plan can
      /// serve both in-place and out-of-place transforms.
      /// </summary>
      private static unsafe long ExecutePlan( IntPtr plan, void* data )
      {
         if ( !IsPlanInPlace( plan ) )
         {
            SetPlanInPlace( plan );
         }

         return NativeFftApi.ComputeForward( plan, data );
      }

      private static unsafe long ExecutePlan( IntPtr plan, void* inData, void* outData )
      {
         if ( IsPlanInPlace( plan ) )
         {
            SetPlanOutOfPlace( plan );
         }

         return NativeFftApi.ComputeForward( plan, inData, outData );
      }

      private static unsafe long ExecutePlanInverse( IntPtr plan, void* data )
      {
         if ( !IsPlanInPlace( plan ) )
         {
            SetPlanInPlace( plan );
         }

         return NativeFftApi.ComputeBackward( plan, data );
      }

      private static unsafe long ExecutePlanInverse( IntPtr plan, void* inData, void* outData )
      {
         if ( IsPlanInPlace( plan ) )
         {
            SetPlanOutOfPlace( plan );
         }

         return NativeFftApi.ComputeBackward( plan, inData, outData );
      }

      /// <summary>
      /// Any placement other than Result43, including a failed read that leaves the initial value,
      /// counts as out-of-place.
      /// </summary>
      private static bool IsPlanInPlace( IntPtr plan )
      {
         ResultCode placement = 0;
         NativeFftApi.GetValue( plan, StateCode.State11, ref placement );

         if ( placement == ResultCode.Result43 )
         {
            return true;
         }

         return false;
      }

      private static void SetPlanInPlace( IntPtr plan )
      {
         NativeFftApi.SetValue( plan, StateCode.State11, ResultCode.Result43 );
         NativeFftApi.CommitPlan( plan );
      }

      private static void SetPlanOutOfPlace( IntPtr plan )
      {
         NativeFftApi.SetValue( plan, StateCode.State11, ResultCode.Result44 );
         NativeFftApi.CommitPlan( plan );
      }
   }
}
