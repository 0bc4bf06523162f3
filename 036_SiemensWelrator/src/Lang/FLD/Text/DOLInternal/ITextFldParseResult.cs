namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal
{
    /// <summary>
    /// The text fld parse result, as its users call it.
    /// </summary>
    public interface ITextFldParseResult
    {
    }
}
