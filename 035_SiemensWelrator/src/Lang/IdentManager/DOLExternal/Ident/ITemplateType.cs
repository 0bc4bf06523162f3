namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// The template type, as its users call it.
    /// </summary>
    public interface ITemplateType
    {
    }
}
