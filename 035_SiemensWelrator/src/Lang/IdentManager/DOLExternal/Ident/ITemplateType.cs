namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// The template type, as its users call it.
    /// </summary>
    public interface ITemplateType
    {
        string Name { get; }

        /// <summary>The data type, as written.</summary>
        string Value { get; }

        bool IsAuto { get; }
    }
}
