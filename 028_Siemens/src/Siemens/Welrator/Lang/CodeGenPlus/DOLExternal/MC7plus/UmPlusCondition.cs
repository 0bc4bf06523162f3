namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// The native code generator's condition codes; numbered as PlusCondition.
    /// </summary>
    public enum UmPlusCondition
    {
    }
}
