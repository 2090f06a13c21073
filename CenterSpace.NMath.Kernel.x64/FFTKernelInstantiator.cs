using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Kernel
{
   /// <summary>
   /// Factory that gives each caller a separate FFTKernel.
   /// </summary>
   public class FFTKernelInstantiator : IFFTKernelInstantiator
   {
      /// <summary>
      /// Constructs an instantiator.
      /// </summary>
      public FFTKernelInstantiator()
      {
      }

      /// <summary>
      /// Returns an instance of <see cref="IFFTKernel"/>.
      /// </summary>
      /// <returns>An instance of <c>IFFTKernel</c>.</returns>
      public IFFTKernel CreateKernel()
      {
         // A new kernel is created on every call; no instance is cached or shared.
         return new FFTKernel();
      }
   }
}
