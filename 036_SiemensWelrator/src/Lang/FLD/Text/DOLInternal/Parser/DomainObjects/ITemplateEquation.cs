namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// An equation between template parameters of a part in a parsed text network.
    /// </summary>
    public interface ITemplateEquation
    {
        bool Valid { get; }

        string Equation { get; }
    }
}
