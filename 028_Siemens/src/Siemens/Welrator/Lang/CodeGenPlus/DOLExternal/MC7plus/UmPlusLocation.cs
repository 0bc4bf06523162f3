namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// The native code generator's memory locations; numbered as PlusLocation.
    /// </summary>
    public static class UmPlusLocation
    {
        public enum type
        {
        }
    }
}
