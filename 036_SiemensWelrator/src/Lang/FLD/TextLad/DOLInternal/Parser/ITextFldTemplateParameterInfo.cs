namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser
{
    /// <summary>
    /// The text fld template parameter info, as its users call it.
    /// </summary>
    public interface ITextFldTemplateParameterInfo
    {
    }
}
