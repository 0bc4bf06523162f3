namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A jump label of a parsed text ladder network.
    /// </summary>
    public interface ILabel
    {
        string Name { get; }
    }
}
