namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// The usage kind, as its users build and read it.
    /// </summary>
    public class UsageKind
    {
    }
}
