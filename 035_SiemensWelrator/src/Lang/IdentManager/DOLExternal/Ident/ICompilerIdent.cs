namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// The compiler ident, as its users call it.
    /// </summary>
    public interface ICompilerIdent
    {
    }
}
