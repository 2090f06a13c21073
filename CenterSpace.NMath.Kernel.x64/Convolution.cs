/*
 * Wraps a native convolution library so that managed arrays of double, float, DoubleComplex and
 * FloatComplex can be convolved. Each element type has two paths. An X task pins and hands over
 * the x array when the task is created, and its execute call later takes only y and z. A plain
 * task takes only the modes and shapes, and its execute call takes all three arrays. Every create
 * method returns a ConvCorrManager that carries the native descriptor and the three shapes, and
 * the execute methods read those shapes back to adjust offsets for negative strides. Nonzero
 * native status codes become exceptions through ThrowForInfo.
 */
using System;
using CenterSpace.NMath.Kernel;
using Codes;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Kernel
{
    public class Convolution : KernelBase, IConvolutionKernel
    {
        public Convolution()
        {
        }

        #region IConvolutionKernel Members

        /// <summary>
        /// Creates a double-precision task whose x input is given now. Only y and z are supplied
        /// later, through ExecuteX1DConvTask. If the native call fails, ThrowForInfo throws and no
        /// manager is returned.
        /// </summary>
        public IConvCorrManager NewConvTaskX1d(ConvolutionMode mode, int xshape, int
            yshape, int zshape, double[] x, int xstride, int xoffset)
        {
            IntPtr taskD = new IntPtr();
            // For a non-unit stride, the caller's xshape is replaced by the number of strided
            // elements from xoffset to the array end. For example, length 10, offset 1 and stride
            // 3 give ceil(9/3) = 3, which covers indices 1, 4 and 7.
            if (xstride != 1)
                xshape = (int)(Math.Ceiling((x.GetLength(0) - xoffset) / (double)xstride));
            unsafe
            {
                // The array is pinned only for the length of the creation call. An empty array, or
                // an offset outside it, throws IndexOutOfRangeException here before any native
                // call.
                fixed (double* xPtr = &x[xoffset])
                {
                    ThrowForInfo(NMathNative.ConvCorrNative.NewConvTaskX1d(ref taskD, (int)mode, xshape,
                            yshape, zshape, xPtr, xstride));
                }
            }
            // The manager stores the possibly recomputed xshape, so the task's XShape can differ
            // from the value the caller passed.
            return new ConvCorrManager(taskD, xshape, yshape, zshape);
        }

        /// <summary>
        /// Runs a task made by NewConvTaskX1d, supplying y as the second input and z as the output
        /// buffer.
        /// </summary>
        public void ExecuteX1DConvTask(IConvCorrManager task, double[] y, int ystride, int
            yoffset, double[] z, int zstride, int zoffset)
        {
            unsafe
            {
                // With a negative stride, the offset is moved back to the lowest-addressed of the
                // YShape elements, so the pinned pointer sits at the start of the touched span.
                // For example, offset 7, stride -2 and YShape 4 give 7 - 3*2 = 1, which covers
                // indices 1, 3, 5 and 7.
                if (ystride < 0)
                    yoffset -= (task.YShape - 1) * Math.Abs(ystride);
                // The same adjustment uses ZShape for the output. If the adjusted offset is
                // negative, the indexing in the fixed statement throws IndexOutOfRangeException.
                if (zstride < 0)
                    zoffset -= (task.ZShape - 1) * Math.Abs(zstride);
                // Both arrays stay pinned until the native execute call returns, so the native
                // code can write z through zPtr.
                fixed (double* yPtr = &y[yoffset], zPtr = &z[zoffset])
                {
                    ThrowForInfo(NMathNative.ConvCorrNative.ExecuteX1DConvTask(task.TaskDescriptor, yPtr,
                            ystride, zPtr, zstride));
                }
            }
        }

        /// <summary>
        /// Creates a double-precision task from the mode and shapes alone. No array is involved
        /// until Execute1DConvTask runs, and the shapes passed here are stored unchanged in the
        /// manager.
        /// </summary>
        public IConvCorrManager NewConvTask1d(ConvolutionMode mode, int xshape, int
            yshape,
            int zshape)
        {
            IntPtr taskD = new IntPtr();
            ThrowForInfo(NMathNative.ConvCorrNative.NewConvTask1d(ref taskD, (int)mode, xshape, yshape,
                zshape));
            return new ConvCorrManager(taskD, xshape, yshape, zshape);
        }

        /// <summary>
        /// Runs a task made by NewConvTask1d, taking both inputs x and y along with the output z.
        /// </summary>
        public void Execute1DConvTask(IConvCorrManager task, double[] x, int xstride, int
            xoffset, double[] y, int ystride, int yoffset, double[] z, int zstride, int
            zoffset)
        {
            unsafe
            {
                // Each of the three offsets is adjusted on its own, using the matching shape from
                // the task. A stride of zero or more leaves the offset unchanged.
                if (xstride < 0)
                    xoffset -= (task.XShape - 1) * Math.Abs(xstride);
                if (ystride < 0)
                    yoffset -= (task.YShape - 1) * Math.Abs(ystride);
                if (zstride < 0)
                    zoffset -= (task.ZShape - 1) * Math.Abs(zstride);

                // All three pointers are pinned together for the single native call, and any
                // out-of-range offset throws before the call is made.
                fixed (double* xPtr = &x[xoffset], yPtr = &y[yoffset], zPtr = &z[zoffset])
                {
                    ThrowForInfo(NMathNative.ConvCorrNative.Execute1DConvTask(task.TaskDescriptor,
                        xPtr, xstride, yPtr, ystride, zPtr, zstride));
                }
            }
        }

        /// <summary>
        /// Complex double counterpart of NewConvTaskX1d, with the same stride-based recomputation
        /// of xshape and the same pinning of x during creation.
        /// </summary>
        public IConvCorrManager NewConvTaskX1z(ConvolutionMode mode, int xshape, int
            yshape, int zshape, DoubleComplex[] x, int xstride, int xoffset)
        {
            IntPtr taskD = new IntPtr();
            if (xstride != 1)
                xshape = (int)(Math.Ceiling((x.GetLength(0) - xoffset) / (double)xstride));
            unsafe
            {
                fixed (DoubleComplex* xPtr = &x[xoffset])
                {
                    ThrowForInfo(NMathNative.ConvCorrNative.NewConvTaskX1z(ref taskD, (int)mode, xshape,
                        yshape, zshape, xPtr, xstride));
                }
            }
            return new ConvCorrManager(taskD, xshape, yshape, zshape);
        }

        /// <summary>
        /// Executes a task from NewConvTaskX1z on DoubleComplex y and z, applying the same
        /// negative-stride offset adjustment.
        /// </summary>
        public void ExecuteX1DConvTaskz(IConvCorrManager task, DoubleComplex[] y, int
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
                    ThrowForInfo(NMathNative.ConvCorrNative.ExecuteX1DConvTaskz(task.TaskDescriptor, yPtr,
                        ystride, zPtr, zstride));
                }
            }
        }

        /// <summary>
        /// Complex double counterpart of NewConvTask1d, using shapes only.
        /// </summary>
        public IConvCorrManager NewConvTask1z(ConvolutionMode mode, int xshape, int
            yshape, int zshape)
        {
            IntPtr taskD = new IntPtr();
            ThrowForInfo(NMathNative.ConvCorrNative.NewConvTask1z(ref taskD, (int)mode, xshape, yshape,
                    zshape));
            return new ConvCorrManager(taskD, xshape, yshape, zshape);
        }

        /// <summary>
        /// Executes a task from NewConvTask1z, adjusting the x, y and z offsets for negative
        /// strides before pinning.
        /// </summary>
        public void Execute1DConvTaskz(IConvCorrManager task, DoubleComplex[] x, int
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
                    ThrowForInfo(NMathNative.ConvCorrNative.Execute1DConvTaskz(task.TaskDescriptor,
                        xPtr, xstride, yPtr, ystride, zPtr, zstride));
                }
            }
        }

        /// <summary>
        /// Single-precision counterpart of NewConvTaskX1d. The recomputed xshape is still divided
        /// in double arithmetic so the ceiling is exact.
        /// </summary>
        public IConvCorrManager NewConvTaskX1s(ConvolutionMode mode, int xshape, int
            yshape, int zshape, float[] x, int xstride, int xoffset)
        {
            IntPtr taskD = new IntPtr();
            if (xstride != 1)
                xshape = (int)(Math.Ceiling((x.GetLength(0) - xoffset) / (double)xstride));
            unsafe
            {
                fixed (float* xPtr = &x[xoffset])
                {
                    ThrowForInfo(NMathNative.ConvCorrNative.NewConvTaskX1s(ref taskD, (int)mode, xshape,
                            yshape, zshape, xPtr, xstride));
                }
            }
            return new ConvCorrManager(taskD, xshape, yshape, zshape);
        }

        /// <summary>
        /// Executes a task from NewConvTaskX1s on float y and z.
        /// </summary>
        public void sExecuteX1DConvTask(IConvCorrManager task, float[] y, int ystride, int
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
                    ThrowForInfo(NMathNative.ConvCorrNative.sExecuteX1DConvTask(task.TaskDescriptor, yPtr,
                        ystride, zPtr, zstride));
                }
            }
        }

        /// <summary>
        /// Single-precision counterpart of NewConvTask1d.
        /// </summary>
        public IConvCorrManager NewConvTask1s(ConvolutionMode mode, int xshape, int
            yshape,
            int zshape)
        {
            IntPtr taskD = new IntPtr();
            ThrowForInfo(NMathNative.ConvCorrNative.NewConvTask1s(ref taskD, (int)mode, xshape, yshape,
                zshape));
            return new ConvCorrManager(taskD, xshape, yshape, zshape);
        }

        /// <summary>
        /// Executes a task from NewConvTask1s, taking float x, y and z.
        /// </summary>
        public void sExecute1DConvTask(IConvCorrManager task, float[] x, int xstride, int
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
                    ThrowForInfo(NMathNative.ConvCorrNative.sExecute1DConvTask(task.TaskDescriptor,
                        xPtr, xstride, yPtr, ystride, zPtr, zstride));
                }
            }
        }

        /// <summary>
        /// Complex single-precision counterpart of NewConvTaskX1d.
        /// </summary>
        public IConvCorrManager NewConvTaskX1c(ConvolutionMode mode, int xshape, int
            yshape, int zshape, FloatComplex[] x, int xstride, int xoffset)
        {
            IntPtr taskD = new IntPtr();
            if (xstride != 1)
                xshape = (int)(Math.Ceiling((x.GetLength(0) - xoffset) / (double)xstride));
            unsafe
            {
                fixed (FloatComplex* xPtr = &x[xoffset])
                {
                    ThrowForInfo(NMathNative.ConvCorrNative.NewConvTaskX1c(ref taskD, (int)mode, xshape,
                        yshape, zshape, xPtr, xstride));
                }
            }
            return new ConvCorrManager(taskD, xshape, yshape, zshape);
        }

        /// <summary>
        /// Executes a task from NewConvTaskX1c on FloatComplex y and z.
        /// </summary>
        public void sExecuteX1DConvTaskc(IConvCorrManager task, FloatComplex[] y, int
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
                    ThrowForInfo(NMathNative.ConvCorrNative.sExecuteX1DConvTaskc(task.TaskDescriptor, yPtr,
                        ystride, zPtr, zstride));
                }
            }
        }

        /// <summary>
        /// Complex single-precision counterpart of NewConvTask1d.
        /// </summary>
        public IConvCorrManager NewConvTask1c(ConvolutionMode mode, int xshape, int
            yshape, int zshape)
        {
            IntPtr taskD = new IntPtr();
            ThrowForInfo(NMathNative.ConvCorrNative.NewConvTask1c(ref taskD, (int)mode, xshape, yshape,
                    zshape));
            return new ConvCorrManager(taskD, xshape, yshape, zshape);
        }

        /// <summary>
        /// Executes a task from NewConvTask1c, taking FloatComplex x, y and z.
        /// </summary>
        public void sExecute1DConvTaskc(IConvCorrManager task, FloatComplex[] x, int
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
                    ThrowForInfo(NMathNative.ConvCorrNative.sExecute1DConvTaskc(task.TaskDescriptor,
                        xPtr, xstride, yPtr, ystride, zPtr, zstride));
                }
            }
        }


        /// <summary>
        /// Releases the native task. The native status code is returned to the caller rather than
        /// passed to ThrowForInfo. The descriptor is copied into a local first because a property
        /// cannot be passed by ref.
        /// </summary>
        public int ConvDeleteTask(IConvCorrManager task)
        {
            IntPtr descriptor = task.TaskDescriptor;
            return NMathNative.ConvCorrNative.ConvDeleteTask(ref descriptor);
        }

        /// <summary>
        /// Acts on the descriptor of an existing task, so it needs a manager from one of the
        /// NewConv methods. It passes precision value 2.
        /// </summary>
        public void SetPrecisionHigh(IConvCorrManager task)
        {
            NMathNative.ConvCorrNative.SetPrecision(task.TaskDescriptor, 2);
        }

        /// <summary>
        /// Same as SetPrecisionHigh, but passes precision value 1.
        /// </summary>
        public void SetPrecisionLow(IConvCorrManager task)
        {
            int returnCode = NMathNative.ConvCorrNative.SetPrecision(task.TaskDescriptor, 1);
        }

        #endregion

        /// <summary>
        /// Turns a nonzero native status into an NMathException. The message template is formatted
        /// with the code, and the raw code is kept as the text of the inner exception. A status of
        /// zero returns silently.
        /// </summary>
        private static void ThrowForInfo(int info)
        {
            if (info != 0)
            {
                Exception inner = new Exception(info.ToString());
                throw new NMathException(string.Format(NMathNative.ErrorMessages.Get(1),
                    info), inner);
            }
        }
    }
}
