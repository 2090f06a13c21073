/*
 * Holds the native x64 library's file name as a constant.
 */
namespace CenterSpace.NMath.Kernel
{
  public class KernelBase
  {
    public const string NMATH_LAPACK_DLL = "nmath_native_x64.dll";
  }
}
