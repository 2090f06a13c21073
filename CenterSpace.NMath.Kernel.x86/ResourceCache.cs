namespace CenterSpace.NMath.Kernel
{
    /// <summary>
    /// The kernel's string table. Its texts are not part of this source: a lookup hands back the
    /// key it was given.
    /// </summary>
    internal static class ResourceCache
    {
        public static string GetResourceString(string key)
        {
            return key;
        }
    }
}
