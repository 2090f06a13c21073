/*
 * Wraps a native correlation library for double, float, DoubleComplex and FloatComplex arrays,
 * mirroring the convolution wrapper in shape. X tasks take and pin the x array when they are
 * created and need only y and z at execution, while plain tasks take shapes at creation and all
 * three arrays at execution. Each create method returns a ConvCorrManager holding the descriptor
 * and the shapes, which the execute methods use to shift offsets for negative strides. Native
 * status codes go through ThrowForInfo, except on deletion, where the code is returned to the
 * caller.
 */
using System;
using Codes;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Kernel
{
    /// <summary>
    /// Unlike Convolution, this class has no base class and implements only ICorrelationKernel.
    /// </summary>
    public class Correlation : ICorrelationKernel
    {
        public Correlation()
        {
        }

        #region ICorrelationKernel Members

        /// <summary>
        /// Creates a double-precision correlation task with x fixed at creation. It is later run
        /// through ExecuteCorrTaskX1Dd, which supplies y and z.
        /// </summary>
        public IConvCorrManager NewCorrTaskX1d(CorrelationMode mode, int xshape, int
            yshape, int zshape, double[] x, int xstride, int xoffset)
        {
            IntPtr taskD = new IntPtr();
            // A non-unit stride replaces xshape with ceil((length - xoffset) / xstride). For
            // example, length 10, offset 0 and stride 3 give 4, which covers indices 0, 3, 6 and
            // 9.
            if (xstride != 1)
                xshape = (int)(Math.Ceiling((x.GetLength(0) - xoffset) / (double)xstride));
            unsafe
            {
                // x is pinned only while the native creation call runs. An empty array, or an
                // out-of-range offset, throws IndexOutOfRangeException first.
                fixed (double* xPtr = &x[xoffset])
                {
                    ThrowForInfo(NMathNative.ConvCorrNative.NewCorrTaskX1d(ref taskD, (int)mode, xshape,
                        yshape, zshape, xPtr, xstride));
                }
            }
            // The stored XShape is the recomputed value whenever xstride is not 1.
            return new ConvCorrManager(taskD, xshape, yshape, zshape);
        }

        /// <summary>
        /// Runs a task from NewCorrTaskX1d. Only y and z are passed, because x was bound when the
        /// task was created.
        /// </summary>
        public void ExecuteCorrTaskX1Dd(IConvCorrManager task, double[] y, int ystride, int
            yoffset, double[] z, int zstride, int zoffset)
        {
            unsafe
            {
                // A negative stride moves the offset back by (YShape - 1) * |stride| to the
                // lowest-addressed element used. For example, offset 9, stride -3 and YShape 3
                // give 3, which covers indices 3, 6 and 9.
                if (ystride < 0)
                    yoffset -= (task.YShape - 1) * Math.Abs(ystride);
                // The output offset is adjusted in the same way using ZShape. A result below zero
                // makes the fixed statement throw IndexOutOfRangeException.
                if (zstride < 0)
                    zoffset -= (task.ZShape - 1) * Math.Abs(zstride);
                // y and z stay pinned for the whole native call, which writes its result into z.
                fixed (double* yPtr = &y[yoffset], zPtr = &z[zoffset])
                {
                    ThrowForInfo(NMathNative.ConvCorrNative.ExecuteCorrTaskX1Dd(task.TaskDescriptor,
                        yPtr, ystride, zPtr, zstride));
                }
            }
        }

        /// <summary>
        /// Creates a double-precision correlation task from the mode and shapes only, storing the
        /// shapes unchanged.
        /// </summary>
        public IConvCorrManager NewCorrTask1d(CorrelationMode mode, int xshape, int
            yshape, int zshape)
        {
            IntPtr taskD = new IntPtr();
            ThrowForInfo(NMathNative.ConvCorrNative.NewCorrTask1d(ref taskD, (int)mode, xshape, yshape,
                    zshape));
            return new ConvCorrManager(taskD, xshape, yshape, zshape);
        }

        /// <summary>
        /// Runs a task from NewCorrTask1d with inputs x and y and output z.
        /// </summary>
        public void ExecuteCorrTask1Dd(IConvCorrManager task, double[] x, int xstride, int
            xoffset, double[] y, int ystride, int yoffset, double[] z, int zstride, int
            zoffset)
        {
            unsafe
            {
                // Each offset is corrected independently with its own shape. Non-negative strides
                // leave offsets as passed.
                if (xstride < 0)
                    xoffset -= (task.XShape - 1) * Math.Abs(xstride);
                if (ystride < 0)
                    yoffset -= (task.YShape - 1) * Math.Abs(ystride);
                if (zstride < 0)
                    zoffset -= (task.ZShape - 1) * Math.Abs(zstride);

                // The three arrays are pinned together for the one native call.
                fixed (double* xPtr = &x[xoffset], yPtr = &y[yoffset], zPtr = &z[zoffset])
                {
                    ThrowForInfo(NMathNative.ConvCorrNative.ExecuteCorrTask1Dd(task.TaskDescriptor,
                        xPtr, xstride, yPtr, ystride, zPtr, zstride));
                }
            }
        }

        /// <summary>
        /// Single-precision counterpart of NewCorrTaskX1d. The ceiling is still computed in double
        /// arithmetic.
        /// </summary>
        public IConvCorrManager NewCorrTaskX1s(CorrelationMode mode, int xshape, int
            yshape, int zshape, float[] x, int xstride, int xoffset)
        {
            IntPtr taskD = new IntPtr();
            if (xstride != 1)
                xshape = (int)(Math.Ceiling((x.GetLength(0) - xoffset) / (double)xstride));
            unsafe
            {
                fixed (float* xPtr = &x[xoffset])
                {
                    ThrowForInfo(NMathNative.ConvCorrNative.NewCorrTaskX1s(ref taskD, (int)mode, xshape,
                        yshape, zshape, xPtr, xstride));
                }
            }
            return new ConvCorrManager(taskD, xshape, yshape, zshape);
        }

        /// <summary>
        /// Executes a task from NewCorrTaskX1s on float y and z.
        /// </summary>
        public void ExecuteCorrTaskX1Ds(IConvCorrManager task, float[] y, int ystride, int
            yoffset, float[] z, int zstride, int zoffset)
        {
            unsafe
            {
                if (ystride < 0)
                    yoffset -= (task.YShape - 1) * Math.Abs(ystride);
                if (zstride < 0)
                    zoffset -= (task.ZShape - 1) * Math.Abs(zstride);
                fixed (float* yPtr = &y[yoffset], zPtr = &z[zoffset])
                {
                    ThrowForInfo(NMathNative.ConvCorrNative.ExecuteCorrTaskX1Ds(task.TaskDescriptor,
                        yPtr, ystride, zPtr, zstride));
                }
            }
        }

        /// <summary>
        /// Single-precision counterpart of NewCorrTask1d.
        /// </summary>
        public IConvCorrManager NewCorrTask1s(CorrelationMode mode, int xshape, int
            yshape, int zshape)
        {
            IntPtr taskD = new IntPtr();
            ThrowForInfo(NMathNative.ConvCorrNative.NewCorrTask1s(ref taskD, (int)mode, xshape, yshape,
                    zshape));
            return new ConvCorrManager(taskD, xshape, yshape, zshape);
        }

        /// <summary>
        /// Executes a task from NewCorrTask1s, taking float x, y and z.
        /// </summary>
        public void ExecuteCorrTask1Ds(IConvCorrManager task, float[] x, int xstride, int
            xoffset, float[] y, int ystride, int yoffset, float[] z, int zstride, int
            zoffset)
        {
            unsafe
            {
                if (xstride < 0)
                    xoffset -= (task.XShape - 1) * Math.Abs(xstride);
                if (ystride < 0)
                    yoffset -= (task.YShape - 1) * Math.Abs(ystride);
                if (zstride < 0)
                    zoffset -= (task.ZShape - 1) * Math.Abs(zstride);

                fixed (float* xPtr = &x[xoffset], yPtr = &y[yoffset], zPtr = &z[zoffset])
                {
                    ThrowForInfo(NMathNative.ConvCorrNative.ExecuteCorrTask1Ds(task.TaskDescriptor,
                        xPtr, xstride, yPtr, ystride, zPtr, zstride));
                }
            }
        }

        /// <summary>
        /// Complex double counterpart of NewCorrTaskX1d.
        /// </summary>
        public IConvCorrManager NewCorrTaskX1z(CorrelationMode mode, int xshape, int
            yshape, int zshape, DoubleComplex[] x, int xstride, int xoffset)
        {
            IntPtr taskD = new IntPtr();
            if (xstride != 1)
                xshape = (int)(Math.Ceiling((x.GetLength(0) - xoffset) / (double)xstride));
            unsafe
            {
                fixed (DoubleComplex* xPtr = &x[xoffset])
                {
                    ThrowForInfo(NMathNative.ConvCorrNative.NewCorrTaskX1z(ref taskD, (int)mode, xshape, yshape,
                        zshape, xPtr, xstride));
                }
            }
            return new ConvCorrManager(taskD, xshape, yshape, zshape);
        }

        /// <summary>
        /// Executes a task from NewCorrTaskX1z on DoubleComplex y and z.
        /// </summary>
        public void ExecuteCorrTaskX1Dz(IConvCorrManager task, DoubleComplex[] y, int
            ystride, int yoffset, DoubleComplex[] z, int zstride, int zoffset)
        {
            unsafe
            {
                if (ystride < 0)
                    yoffset -= (task.YShape - 1) * Math.Abs(ystride);
                if (zstride < 0)
                    zoffset -= (task.ZShape - 1) * Math.Abs(zstride);
                fixed (DoubleComplex* yPtr = &y[yoffset], zPtr = &z[zoffset])
                {
                    ThrowForInfo(NMathNative.ConvCorrNative.ExecuteCorrTaskX1Dz(task.TaskDescriptor,
                        yPtr, ystride, zPtr, zstride));
                }
            }
        }

        /// <summary>
        /// Complex double counterpart of NewCorrTask1d. The status is kept in a local before it is
        /// checked, but it is handled the same way as in the other methods.
        /// </summary>
        public IConvCorrManager NewCorrTask1z(CorrelationMode mode, int xshape, int
            yshape, int zshape)
        {
            IntPtr taskD = new IntPtr();
            int returnCode = NMathNative.ConvCorrNative.NewCorrTask1z(ref taskD, (int)mode, xshape,
                yshape, zshape);
            ThrowForInfo(returnCode);
            return new ConvCorrManager(taskD, xshape, yshape, zshape);
        }

        /// <summary>
        /// Executes a task from NewCorrTask1z, taking DoubleComplex x, y and z.
        /// </summary>
        public void ExecuteCorrTask1Dz(IConvCorrManager task, DoubleComplex[] x, int
            xstride, int xoffset, DoubleComplex[] y, int ystride, int yoffset,
            DoubleComplex[] z, int zstride, int zoffset)
        {
            unsafe
            {
                if (xstride < 0)
                    xoffset -= (task.XShape - 1) * Math.Abs(xstride);
                if (ystride < 0)
                    yoffset -= (task.YShape - 1) * Math.Abs(ystride);
                if (zstride < 0)
                    zoffset -= (task.ZShape - 1) * Math.Abs(zstride);

                fixed (DoubleComplex* xPtr = &x[xoffset], yPtr = &y[yoffset], zPtr = &z[zoffset])
                {
                    ThrowForInfo(NMathNative.ConvCorrNative.ExecuteCorrTask1Dz(task.TaskDescriptor,
                        xPtr, xstride, yPtr, ystride, zPtr, zstride));
                }
            }
        }

        /// <summary>
        /// Complex single-precision counterpart of NewCorrTaskX1d. The status is checked inside the
        /// fixed block, so any exception is thrown while x is still pinned.
        /// </summary>
        public IConvCorrManager NewCorrTaskX1c(CorrelationMode mode, int xshape, int
            yshape, int zshape, FloatComplex[] x, int xstride, int xoffset)
        {
            IntPtr taskD = new IntPtr();
            if (xstride != 1)
                xshape = (int)(Math.Ceiling((x.GetLength(0) - xoffset) / (double)xstride));
            unsafe
            {
                fixed (FloatComplex* xPtr = &x[xoffset])
                {
                    int returnCode = NMathNative.ConvCorrNative.NewCorrTaskX1c(ref taskD, (int)mode,
                        xshape, yshape, zshape, xPtr, xstride);
                    ThrowForInfo(returnCode);
                }
            }
            return new ConvCorrManager(taskD, xshape, yshape, zshape);
        }

        /// <summary>
        /// Executes a task from NewCorrTaskX1c on FloatComplex y and z.
        /// </summary>
        public void ExecuteCorrTaskX1Dc(IConvCorrManager task, FloatComplex[] y, int
            ystride, int yoffset, FloatComplex[] z, int zstride, int zoffset)
        {
            unsafe
            {
                if (ystride < 0)
                    yoffset -= (task.YShape - 1) * Math.Abs(ystride);
                if (zstride < 0)
                    zoffset -= (task.ZShape - 1) * Math.Abs(zstride);
                fixed (FloatComplex* yPtr = &y[yoffset], zPtr = &z[zoffset])
                {
                    ThrowForInfo(NMathNative.ConvCorrNative.ExecuteCorrTaskX1Dc(task.TaskDescriptor,
                        yPtr, ystride, zPtr, zstride));
                }
            }
        }

        /// <summary>
        /// Complex single-precision counterpart of NewCorrTask1d.
        /// </summary>
        public IConvCorrManager NewCorrTask1c(CorrelationMode mode, int xshape, int
            yshape, int zshape)
        {
            IntPtr taskD = new IntPtr();
            int returnCode = NMathNative.ConvCorrNative.NewCorrTask1c(ref taskD, (int)mode, xshape,
                yshape, zshape);
            ThrowForInfo(returnCode);
            return new ConvCorrManager(taskD, xshape, yshape, zshape);
        }

        /// <summary>
        /// Executes a task from NewCorrTask1c, taking FloatComplex x, y and z.
        /// </summary>
        public void ExecuteCorrTask1Dc(IConvCorrManager task, FloatComplex[] x, int
            xstride, int xoffset, FloatComplex[] y, int ystride, int yoffset,
            FloatComplex[] z, int zstride, int zoffset)
        {
            unsafe
            {
                if (xstride < 0)
                    xoffset -= (task.XShape - 1) * Math.Abs(xstride);
                if (ystride < 0)
                    yoffset -= (task.YShape - 1) * Math.Abs(ystride);
                if (zstride < 0)
                    zoffset -= (task.ZShape - 1) * Math.Abs(zstride);

                fixed (FloatComplex* xPtr = &x[xoffset], yPtr = &y[yoffset], zPtr = &z[zoffset])
                {
                    ThrowForInfo(NMathNative.ConvCorrNative.ExecuteCorrTask1Dc(task.TaskDescriptor,
                        xPtr, xstride, yPtr, ystride, zPtr, zstride));
                }
            }
        }

        /// <summary>
        /// Releases the native task and returns its status code without throwing.
        /// </summary>
        public int CorrDeleteTask(IConvCorrManager task)
        {
            // A zero descriptor means no native task exists, so 0 is returned and the native
            // delete is not called.
            if (task.TaskDescriptor == IntPtr.Zero)
                return 0;

            // The descriptor is copied into a local because a property cannot be passed by ref.
            IntPtr taskDescriptor = task.TaskDescriptor;
            int returnCode = NMathNative.ConvCorrNative.CorrDeleteTask(ref taskDescriptor);

            return returnCode;
        }

        #endregion

        /// <summary>
        /// Turns a nonzero native status into an NMathException, formatting a different message
        /// template from the convolution wrapper's. The raw code is kept in the inner exception's
        /// text.
        /// </summary>
        private static void ThrowForInfo(int info)
        {
            if (info != 0)
            {
                Exception inner = new Exception(info.ToString());
                throw new NMathException(string.Format(NMathNative.ErrorMessages.Get(114),
                    info), inner);
            }
        }
    }
}
