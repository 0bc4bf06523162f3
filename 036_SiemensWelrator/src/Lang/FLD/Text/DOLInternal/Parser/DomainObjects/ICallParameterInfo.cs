namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A parameter of a call in a parsed text network.
    /// </summary>
    public interface ICallParameterInfo
    {
        string Name { get; }

        /// <summary>The data type, as written.</summary>
        string Type { get; }

        Section Section { get; }
    }
}
