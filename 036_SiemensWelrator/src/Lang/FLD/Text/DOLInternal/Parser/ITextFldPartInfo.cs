namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser
{
    /// <summary>
    /// The instructions (parts) that the text network parser knows, with their pins.
    /// </summary>
    public interface ITextFldPartInfo
    {
    }
}
