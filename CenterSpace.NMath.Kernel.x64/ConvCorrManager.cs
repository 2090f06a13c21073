using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Kernel
{
  /// <summary>
  /// A native convolution or correlation task and the shapes it was created with.
  /// </summary>
  public class ConvCorrManager : IConvCorrManager
  {
    private readonly IntPtr taskDescriptor;
    private readonly int xShape, yShape, zShape;

    public ConvCorrManager( IntPtr taskDescriptor, int xShape, int yShape, int zShape )
    {
      this.taskDescriptor = taskDescriptor;
      this.xShape = xShape;
      this.yShape = yShape;
      this.zShape = zShape;
    }

    public IntPtr TaskDescriptor { get { return taskDescriptor; } }
    public int XShape { get { return xShape; } }
    public int YShape { get { return yShape; } }
    public int ZShape { get { return zShape; } }
  }
}
