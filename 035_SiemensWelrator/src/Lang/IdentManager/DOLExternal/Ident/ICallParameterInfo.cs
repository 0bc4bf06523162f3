namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// The call parameter info, as its users call it.
    /// </summary>
    public interface ICallParameterInfo
    {
    }
}
