namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// Keeps the keys of the code generator.
    /// </summary>
    public interface IKeyKeeper
    {
    }
}
