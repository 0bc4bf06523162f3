namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects.Verification
{
    /// <summary>
    /// An equation between template parameters of a part in a parsed text ladder network.
    /// </summary>
    public interface ITemplateEquation
    {
        bool Valid { get; }

        string Equation { get; }
    }
}
