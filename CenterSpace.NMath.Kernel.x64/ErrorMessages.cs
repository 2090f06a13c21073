namespace CenterSpace.NMath.Kernel.NMathNative
{
  /// <summary>
  /// The kernel's message table. Its texts are not part of this source: a lookup hands back the
  /// message's number as text.
  /// </summary>
  internal static class ErrorMessages
  {
    public static string Get( int id )
    {
      return id.ToString();
    }
  }
}
