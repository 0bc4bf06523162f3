namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// The call parameter info, as its users call it.
    /// </summary>
    public interface ICallParameterInfo
    {
        string Name { get; }

        /// <summary>The data type, as written.</summary>
        string Type { get; }

        Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects.Section Section { get; }
    }
}
