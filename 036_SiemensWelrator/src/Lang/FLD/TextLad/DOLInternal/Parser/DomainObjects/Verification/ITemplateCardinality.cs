namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects.Verification
{
    /// <summary>
    /// The cardinality (number of pins) a template parameter of a part has in a parsed text ladder network.
    /// </summary>
    public interface ITemplateCardinality
    {
        string Name { get; }

        int Cardinality { get; }
    }
}
