namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// The cardinality (number of pins) a template parameter of a part has in a parsed text network.
    /// </summary>
    public interface ITemplateCardinality
    {
        string Name { get; }

        int Cardinality { get; }
    }
}
