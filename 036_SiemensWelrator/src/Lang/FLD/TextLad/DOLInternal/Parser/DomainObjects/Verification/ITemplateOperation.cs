namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects.Verification
{
    /// <summary>
    /// The operation a template parameter of a part stands for in a parsed text ladder network.
    /// </summary>
    public interface ITemplateOperation
    {
        string Name { get; }

        string Value { get; }
    }
}
