namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// The operation a template parameter of a part stands for in a parsed text network.
    /// </summary>
    public interface ITemplateOperation
    {
        string Name { get; }

        string Value { get; }
    }
}
