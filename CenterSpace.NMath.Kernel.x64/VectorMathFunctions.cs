/*
 * Wraps native vector-math routines for double, float and complex arrays behind managed methods.
 * The div, mul and sub methods pass whole arrays straight through. Cos, Exp and Ln take offsets
 * and, for the real types, increments (strides). For a strided real operand, PackStrided copies
 * its elements into a temporary contiguous buffer, the native routine runs on contiguous pointers,
 * and a strided output is then copied back into y. The complex overloads skip packing and handle
 * only contiguous data starting at an offset. The class has no fields, so calls share no state.
 */
namespace CenterSpace.NMath.Kernel {
    using System;
    using System.Runtime.InteropServices;
    using CenterSpace.NMath.Core;

    /// <summary>Generic vector math funtions that implements the IVectorMathKernel interface.</summary>
    public class VectorMathFunctions : KernelBase, IVectorMathKernel {
        /// <summary>
        /// The extern declarations follow one naming pattern, read off their signatures: a leading
        /// d takes double, s takes float, c takes FloatComplex and z takes DoubleComplex. The
        /// array-based forms used for Div, Mul and Sub pin each blittable array only for the call
        /// and pass the address of element 0, so they cannot start at an offset.
        /// </summary>
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vdDiv")]
        private static extern void vdDiv(int n, double[] a, double[] b, double[] r);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vsDiv")]
        private static extern void vsDiv(int n, float[] a, float[] b, float[] r);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vcDiv")]
        private static extern void vcDiv(int n, FloatComplex[] a, FloatComplex[] b, FloatComplex[] r);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vzDiv")]
        private static extern void vzDiv(int n, DoubleComplex[] a, DoubleComplex[] b, DoubleComplex[] r);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vdMul")]
        private static extern void vdMul(int n, double[] a, double[] b, double[] r);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vsMul")]
        private static extern void vsMul(int n, float[] a, float[] b, float[] r);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vcMul")]
        private static extern void vcMul(int n, FloatComplex[] a, FloatComplex[] b, FloatComplex[] r);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vzMul")]
        private static extern void vzMul(int n, DoubleComplex[] a, DoubleComplex[] b, DoubleComplex[] r);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vdSub")]
        private static extern void vdSub(int n, double[] a, double[] b, double[] r);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vsSub")]
        private static extern void vsSub(int n, float[] a, float[] b, float[] r);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vcSub")]
        private static extern void vcSub(int n, FloatComplex[] a, FloatComplex[] b, FloatComplex[] r);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vzSub")]
        private static extern void vzSub(int n, DoubleComplex[] a, DoubleComplex[] b, DoubleComplex[] r);
        /// <summary>
        /// Cos, Exp and Ln are declared with raw pointers instead. This lets the managed wrappers
        /// pass the address of an interior element such as a[a_offset], taken in a fixed block. The
        /// native routine then sees n elements starting there.
        /// </summary>
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vdCos")]
        private unsafe static extern void vdCos(int n, double* a, double* y);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vsCos")]
        private unsafe static extern void vsCos(int n, float* a, float* y);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vcCos")]
        private unsafe static extern void vcCos(int n, FloatComplex* a, FloatComplex* y);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vzCos")]
        private unsafe static extern void vzCos(int n, DoubleComplex* a, DoubleComplex* y);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vdExp")]
        private unsafe static extern void vdExp(int n, double* a, double* y);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vsExp")]
        private unsafe static extern void vsExp(int n, float* a, float* y);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vcExp")]
        private unsafe static extern void vcExp(int n, FloatComplex* a, FloatComplex* y);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vzExp")]
        private unsafe static extern void vzExp(int n, DoubleComplex* a, DoubleComplex* y);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vdLn")]
        private unsafe static extern void vdLn(int n, double* a, double* y);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vsLn")]
        private unsafe static extern void vsLn(int n, float* a, float* y);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vcLn")]
        private unsafe static extern void vcLn(int n, FloatComplex* a, FloatComplex* y);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vzLn")]
        private unsafe static extern void vzLn(int n, DoubleComplex* a, DoubleComplex* y);
        /// <summary>
        /// The pack routines take a strided pointer, an increment and a contiguous managed
        /// destination. PackStrided uses them to gather n strided values into a fresh buffer.
        /// </summary>
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vdPackI")]
        private unsafe static extern void vdPackI(int n, double* a, int inc, double[] y);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vsPackI")]
        private unsafe static extern void vsPackI(int n, float* a, int inc, float[] y);
        /// <summary>
        /// The unpack routines run the other way: contiguous source first, strided destination
        /// second, increment last. This argument order differs from PackI, so keep it when adding
        /// overloads.
        /// </summary>
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vdUnpackI")]
        private unsafe static extern void vdUnpackI(int n, double* a, double* y, int inc);
        [DllImport(NMATH_LAPACK_DLL, EntryPoint="vsUnpackI")]
        private unsafe static extern void vsUnpackI(int n, float* a, float* y, int inc);

        /// <summary>
        /// There are no fields to set up, so every instance behaves the same.
        /// </summary>
        public VectorMathFunctions() {}

        /// <summary>Calculates (a/b) for each element pair.</summary>
        /// <param name="n">The number of element pairs to calculate.</param>
        /// <param name="a">Pointer to array A.</param>
        /// <param name="b">Pointer to array B.</param>
        /// <param name="r">Pointer to array R.</param>
        /// <preliminary/>
        public void div(int n, double[] a, double[] b, double[] r) {
            // Only n bounds the native loop, so a, b and r should each hold at least n elements.
            // No managed check is made here.
            vdDiv(n, a, b, r);
        }
        /// <summary>Calculates a*b for each element pair.</summary>
        /// <param name="n">The number of element pairs to calculate.</param>
        /// <param name="a">Pointer to array A.</param>
        /// <param name="b">Pointer to array B.</param>
        /// <param name="r">Pointer to array R.</param>
        /// <preliminary/>
        public void mul(int n, double[] a, double[] b, double[] r) {
            // Same contract as div: element by element over indexes 0 to n-1 of whole arrays, with
            // the result written into r.
            vdMul(n, a, b, r);
        }
        /// <summary>Calculates a-b for each element pair.</summary>
        /// <param name="n">The number of element pairs to calculate.</param>
        /// <param name="a">Pointer to array A.</param>
        /// <param name="b">Pointer to array B.</param>
        /// <param name="r">Pointer to array R.</param>
        /// <preliminary/>
        public void sub(int n, double[] a, double[] b, double[] r) {
            // Result element i is a[i] minus b[i], so unlike mul the order of a and b matters.
            vdSub(n, a, b, r);
        }
        /// <summary>
        /// Prepares contiguous copies for the strided Cos, Exp and Ln overloads, handling each
        /// operand on its own. An increment of exactly 1 leaves an operand unpacked. Any other
        /// value allocates an n-element buffer and fills it through vdPackI, starting at aOffset or
        /// yOffset. The flags report which buffers were made, and a buffer that was not made keeps
        /// the null the caller passed in. Callers must therefore test the flags before touching the
        /// buffers.
        /// </summary>
        private static unsafe void PackStrided(int n, int aInc, int aOffset, double[] a, int yInc, int yOffset, double[] y, ref double[] packedA, ref double[] packedY, out bool aIsPacked, out bool yIsPacked) {
            // Both flags are set first because out parameters must be assigned on every path,
            // including the one where neither operand is packed.
            yIsPacked = false;
            aIsPacked = false;
            // Example: n = 3, aInc = 2, aOffset = 1 describes a[1], a[3] and a[5]. Packing places
            // those three values in packedA at indexes 0, 1 and 2.
            if (aInc != 1) {
                packedA = new double[n];
                // The fixed statement pins a so its address stays valid while the native routine
                // reads from it. The address is taken at aOffset, so aOffset must index an
                // existing element of a.
                fixed (double* aPtr = &(a[aOffset])) {
                    vdPackI(n, aPtr, aInc, packedA);
                }
                aIsPacked = true;
            }
            // y is packed as well so the output side also gets a contiguous buffer of length n.
            // Its copied contents are overwritten by the computation, and the caller later writes
            // the buffer back into y.
            if (yInc != 1) {
                packedY = new double[n];
                fixed (double* yPtr = &(y[yOffset])) {
                    vdPackI(n, yPtr, yInc, packedY);
                }
                yIsPacked = true;
            }
        }
        /// <summary>
        /// Single-precision twin of the double overload, with the same flag and buffer rules, using
        /// vsPackI.
        /// </summary>
        private static unsafe void PackStrided(int n, int aInc, int aOffset, float[] a, int yInc, int yOffset, float[] y, ref float[] packedA, ref float[] packedY, out bool aIsPacked, out bool yIsPacked) {
            yIsPacked = false;
            aIsPacked = false;
            if (aInc != 1) {
                packedA = new float[n];
                fixed (float* aPtr = &(a[aOffset])) {
                    vsPackI(n, aPtr, aInc, packedA);
                }
                aIsPacked = true;
            }
            if (yInc != 1) {
                packedY = new float[n];
                fixed (float* yPtr = &(y[yOffset])) {
                    vsPackI(n, yPtr, yInc, packedY);
                }
                yIsPacked = true;
            }
        }
        /// <summary>
        /// Computes the cosine of n strided doubles in three stages. First PackStrided makes
        /// contiguous copies wherever an increment is not 1. Then one of four branches chooses, for
        /// each operand, either the original array at its offset or the packed buffer. Finally a
        /// packed output is scattered back into y with stride y_inc.
        /// </summary>
        public unsafe void Cos(int n, int a_inc, int a_offset, double[] a, int y_inc, int y_offset, double[] y) {
            double[] packedA = null;
            double[] packedY = null;
            bool aIsPacked;
            bool yIsPacked;
            PackStrided(n, a_inc, a_offset, a, y_inc, y_offset, y, ref packedA, ref packedY, out aIsPacked, out yIsPacked);
            // The four branches cover every combination of the two flags. Each branch pins only
            // the arrays it passes, since a buffer that was never created is null and has no
            // element 0 to pin.
            if (!aIsPacked && !yIsPacked) {
                // Both increments are 1: the native routine works directly on the caller's arrays
                // from the given offsets, with no extra allocation.
                fixed (double* aPtr = &(a[a_offset])) {
                    fixed (double* yPtr = &(y[y_offset])) {
                        vdCos(n, aPtr, yPtr);
                    }
                }
            }
            else if (aIsPacked && !yIsPacked) {
                // The packed input is read from index 0 because a_offset was already applied
                // during packing.
                fixed (double* aPackedPtr = &(packedA[0])) {
                    fixed (double* yPtr = &(y[y_offset])) {
                        vdCos(n, aPackedPtr, yPtr);
                    }
                }
            }
            else if (!aIsPacked && yIsPacked) {
                // Results land in packedY here, and reach y only through the unpack step below.
                fixed (double* aPtr = &(a[a_offset])) {
                    fixed (double* yPackedPtr = &(packedY[0])) {
                        vdCos(n, aPtr, yPackedPtr);
                    }
                }
            }
            else {
                // Both operands are strided, so the native call sees only the two temporary
                // buffers.
                fixed (double* aPackedPtr = &(packedA[0])) {
                    fixed (double* yPackedPtr = &(packedY[0])) {
                        vdCos(n, aPackedPtr, yPackedPtr);
                    }
                }
            }
            // This step must come after the computation, since until it runs a strided y still
            // holds its old values. Example: n = 3, y_inc = 2, y_offset = 0 writes packedY[0],
            // packedY[1] and packedY[2] into y[0], y[2] and y[4].
            if (yIsPacked) {
                fixed (double* yPackedPtr = &(packedY[0])) {
                    fixed (double* yPtr = &(y[y_offset])) {
                        vdUnpackI(n, yPackedPtr, yPtr, y_inc);
                    }
                }
            }
        }
        /// <summary>
        /// Float version of the strided cosine, with the same pack, dispatch and unpack sequence
        /// using vsPackI, vsCos and vsUnpackI.
        /// </summary>
        public unsafe void Cos(int n, int a_inc, int a_offset, float[] a, int y_inc, int y_offset, float[] y) {
            float[] packedA = null;
            float[] packedY = null;
            bool aIsPacked;
            bool yIsPacked;
            PackStrided(n, a_inc, a_offset, a, y_inc, y_offset, y, ref packedA, ref packedY, out aIsPacked, out yIsPacked);
            if (!aIsPacked && !yIsPacked) {
                fixed (float* aPtr = &(a[a_offset])) {
                    fixed (float* yPtr = &(y[y_offset])) {
                        vsCos(n, aPtr, yPtr);
                    }
                }
            }
            else if (aIsPacked && !yIsPacked) {
                fixed (float* aPackedPtr = &(packedA[0])) {
                    fixed (float* yPtr = &(y[y_offset])) {
                        vsCos(n, aPackedPtr, yPtr);
                    }
                }
            }
            else if (!aIsPacked && yIsPacked) {
                fixed (float* aPtr = &(a[a_offset])) {
                    fixed (float* yPackedPtr = &(packedY[0])) {
                        vsCos(n, aPtr, yPackedPtr);
                    }
                }
            }
            else {
                fixed (float* aPackedPtr = &(packedA[0])) {
                    fixed (float* yPackedPtr = &(packedY[0])) {
                        vsCos(n, aPackedPtr, yPackedPtr);
                    }
                }
            }
            // Scatters the float results back into y with stride y_inc, after vsCos has filled
            // packedY.
            if (yIsPacked) {
                fixed (float* yPackedPtr = &(packedY[0])) {
                    fixed (float* yPtr = &(y[y_offset])) {
                        vsUnpackI(n, yPackedPtr, yPtr, y_inc);
                    }
                }
            }
        }
        /// <summary>
        /// The complex overloads take no increment, so both operands are treated as n consecutive
        /// elements from their offsets, with no packing or unpacking. Both offsets must index
        /// existing elements because their addresses are taken before the call.
        /// </summary>
        public unsafe void Cos(int n, int a_offset, DoubleComplex[] a, int y_offset, DoubleComplex[] y) {
            fixed (DoubleComplex* aPtr = &(a[a_offset])) {
                fixed (DoubleComplex* yPtr = &(y[y_offset])) {
                    vzCos(n, aPtr, yPtr);
                }
            }
        }
        /// <summary>
        /// Single-precision complex counterpart, with the same contiguous-only contract.
        /// </summary>
        public unsafe void Cos(int n, int a_offset, FloatComplex[] a, int y_offset, FloatComplex[] y) {
            fixed (FloatComplex* aPtr = &(a[a_offset])) {
                fixed (FloatComplex* yPtr = &(y[y_offset])) {
                    vcCos(n, aPtr, yPtr);
                }
            }
        }
        /// <summary>
        /// Exponential counterpart of the strided double Cos, where only the native routine
        /// differs. Any change to the packing or branch logic should be mirrored across Cos, Exp
        /// and Ln.
        /// </summary>
        public unsafe void Exp(int n, int a_inc, int a_offset, double[] a, int y_inc, int y_offset, double[] y) {
            double[] packedA = null;
            double[] packedY = null;
            bool aIsPacked;
            bool yIsPacked;
            PackStrided(n, a_inc, a_offset, a, y_inc, y_offset, y, ref packedA, ref packedY, out aIsPacked, out yIsPacked);
            if (!aIsPacked && !yIsPacked) {
                fixed (double* aPtr = &(a[a_offset])) {
                    fixed (double* yPtr = &(y[y_offset])) {
                        vdExp(n, aPtr, yPtr);
                    }
                }
            }
            else if (aIsPacked && !yIsPacked) {
                fixed (double* aPackedPtr = &(packedA[0])) {
                    fixed (double* yPtr = &(y[y_offset])) {
                        vdExp(n, aPackedPtr, yPtr);
                    }
                }
            }
            else if (!aIsPacked && yIsPacked) {
                fixed (double* aPtr = &(a[a_offset])) {
                    fixed (double* yPackedPtr = &(packedY[0])) {
                        vdExp(n, aPtr, yPackedPtr);
                    }
                }
            }
            else {
                fixed (double* aPackedPtr = &(packedA[0])) {
                    fixed (double* yPackedPtr = &(packedY[0])) {
                        vdExp(n, aPackedPtr, yPackedPtr);
                    }
                }
            }
            // Without this copy-back, a strided y would never see the computed exponentials.
            if (yIsPacked) {
                fixed (double* yPackedPtr = &(packedY[0])) {
                    fixed (double* yPtr = &(y[y_offset])) {
                        vdUnpackI(n, yPackedPtr, yPtr, y_inc);
                    }
                }
            }
        }
        /// <summary>
        /// Float strided exponential, following the same flow as the double overload.
        /// </summary>
        public unsafe void Exp(int n, int a_inc, int a_offset, float[] a, int y_inc, int y_offset, float[] y) {
            float[] packedA = null;
            float[] packedY = null;
            bool aIsPacked;
            bool yIsPacked;
            PackStrided(n, a_inc, a_offset, a, y_inc, y_offset, y, ref packedA, ref packedY, out aIsPacked, out yIsPacked);
            if (!aIsPacked && !yIsPacked) {
                fixed (float* aPtr = &(a[a_offset])) {
                    fixed (float* yPtr = &(y[y_offset])) {
                        vsExp(n, aPtr, yPtr);
                    }
                }
            }
            else if (aIsPacked && !yIsPacked) {
                fixed (float* aPackedPtr = &(packedA[0])) {
                    fixed (float* yPtr = &(y[y_offset])) {
                        vsExp(n, aPackedPtr, yPtr);
                    }
                }
            }
            else if (!aIsPacked && yIsPacked) {
                fixed (float* aPtr = &(a[a_offset])) {
                    fixed (float* yPackedPtr = &(packedY[0])) {
                        vsExp(n, aPtr, yPackedPtr);
                    }
                }
            }
            else {
                fixed (float* aPackedPtr = &(packedA[0])) {
                    fixed (float* yPackedPtr = &(packedY[0])) {
                        vsExp(n, aPackedPtr, yPackedPtr);
                    }
                }
            }
            if (yIsPacked) {
                fixed (float* yPackedPtr = &(packedY[0])) {
                    fixed (float* yPtr = &(y[y_offset])) {
                        vsUnpackI(n, yPackedPtr, yPtr, y_inc);
                    }
                }
            }
        }
        /// <summary>
        /// Double-complex exponential over n contiguous elements starting at a_offset and y_offset.
        /// </summary>
        public unsafe void Exp(int n, int a_offset, DoubleComplex[] a, int y_offset, DoubleComplex[] y) {
            fixed (DoubleComplex* aPtr = &(a[a_offset])) {
                fixed (DoubleComplex* yPtr = &(y[y_offset])) {
                    vzExp(n, aPtr, yPtr);
                }
            }
        }
        /// <summary>
        /// Single-complex exponential, with the same contiguous-only contract.
        /// </summary>
        public unsafe void Exp(int n, int a_offset, FloatComplex[] a, int y_offset, FloatComplex[] y) {
            fixed (FloatComplex* aPtr = &(a[a_offset])) {
                fixed (FloatComplex* yPtr = &(y[y_offset])) {
                    vcExp(n, aPtr, yPtr);
                }
            }
        }
        /// <summary>
        /// Natural-logarithm counterpart of the strided double Cos. The result for zero or negative
        /// inputs is decided by the native routine, not here.
        /// </summary>
        public unsafe void Ln(int n, int a_inc, int a_offset, double[] a, int y_inc, int y_offset, double[] y) {
            double[] packedA = null;
            double[] packedY = null;
            bool aIsPacked;
            bool yIsPacked;
            PackStrided(n, a_inc, a_offset, a, y_inc, y_offset, y, ref packedA, ref packedY, out aIsPacked, out yIsPacked);
            if (!aIsPacked && !yIsPacked) {
                fixed (double* aPtr = &(a[a_offset])) {
                    fixed (double* yPtr = &(y[y_offset])) {
                        vdLn(n, aPtr, yPtr);
                    }
                }
            }
            else if (aIsPacked && !yIsPacked) {
                fixed (double* aPackedPtr = &(packedA[0])) {
                    fixed (double* yPtr = &(y[y_offset])) {
                        vdLn(n, aPackedPtr, yPtr);
                    }
                }
            }
            else if (!aIsPacked && yIsPacked) {
                fixed (double* aPtr = &(a[a_offset])) {
                    fixed (double* yPackedPtr = &(packedY[0])) {
                        vdLn(n, aPtr, yPackedPtr);
                    }
                }
            }
            else {
                fixed (double* aPackedPtr = &(packedA[0])) {
                    fixed (double* yPackedPtr = &(packedY[0])) {
                        vdLn(n, aPackedPtr, yPackedPtr);
                    }
                }
            }
            // Writes the logarithms back to their strided positions in y only when y was packed.
            if (yIsPacked) {
                fixed (double* yPackedPtr = &(packedY[0])) {
                    fixed (double* yPtr = &(y[y_offset])) {
                        vdUnpackI(n, yPackedPtr, yPtr, y_inc);
                    }
                }
            }
        }
        /// <summary>
        /// Float strided logarithm, with the same pack, dispatch and unpack sequence.
        /// </summary>
        public unsafe void Ln(int n, int a_inc, int a_offset, float[] a, int y_inc, int y_offset, float[] y) {
            float[] packedA = null;
            float[] packedY = null;
            bool aIsPacked;
            bool yIsPacked;
            PackStrided(n, a_inc, a_offset, a, y_inc, y_offset, y, ref packedA, ref packedY, out aIsPacked, out yIsPacked);
            if (!aIsPacked && !yIsPacked) {
                fixed (float* aPtr = &(a[a_offset])) {
                    fixed (float* yPtr = &(y[y_offset])) {
                        vsLn(n, aPtr, yPtr);
                    }
                }
            }
            else if (aIsPacked && !yIsPacked) {
                fixed (float* aPackedPtr = &(packedA[0])) {
                    fixed (float* yPtr = &(y[y_offset])) {
                        vsLn(n, aPackedPtr, yPtr);
                    }
                }
            }
            else if (!aIsPacked && yIsPacked) {
                fixed (float* aPtr = &(a[a_offset])) {
                    fixed (float* yPackedPtr = &(packedY[0])) {
                        vsLn(n, aPtr, yPackedPtr);
                    }
                }
            }
            else {
                fixed (float* aPackedPtr = &(packedA[0])) {
                    fixed (float* yPackedPtr = &(packedY[0])) {
                        vsLn(n, aPackedPtr, yPackedPtr);
                    }
                }
            }
            if (yIsPacked) {
                fixed (float* yPackedPtr = &(packedY[0])) {
                    fixed (float* yPtr = &(y[y_offset])) {
                        vsUnpackI(n, yPackedPtr, yPtr, y_inc);
                    }
                }
            }
        }
        /// <summary>
        /// Double-complex logarithm with contiguous operands from the given offsets.
        /// </summary>
        public unsafe void Ln(int n, int a_offset, DoubleComplex[] a, int y_offset, DoubleComplex[] y) {
            fixed (DoubleComplex* aPtr = &(a[a_offset])) {
                fixed (DoubleComplex* yPtr = &(y[y_offset])) {
                    vzLn(n, aPtr, yPtr);
                }
            }
        }
        /// <summary>
        /// Single-complex logarithm, with the same contiguous-only contract as the other complex
        /// overloads.
        /// </summary>
        public unsafe void Ln(int n, int a_offset, FloatComplex[] a, int y_offset, FloatComplex[] y) {
            fixed (FloatComplex* aPtr = &(a[a_offset])) {
                fixed (FloatComplex* yPtr = &(y[y_offset])) {
                    vcLn(n, aPtr, yPtr);
                }
            }
        }
    }
}
