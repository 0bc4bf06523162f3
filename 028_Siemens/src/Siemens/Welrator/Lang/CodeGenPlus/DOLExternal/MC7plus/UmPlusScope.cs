namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// The native code generator's scope codes; numbered as PlusScope.
    /// </summary>
    public enum UmPlusScope
    {
    }
}
