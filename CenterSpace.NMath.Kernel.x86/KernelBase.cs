/*
 * Defines a constant naming the x86 native library file.
 */
using System;
using System.Security.Permissions;

namespace CenterSpace.NMath.Kernel
{
    public class KernelBase
    {
        public const string NMATH_LAPACK_DLL = "nmath_native_x86.dll";
    }
}
