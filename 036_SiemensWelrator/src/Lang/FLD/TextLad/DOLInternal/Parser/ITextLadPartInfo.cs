namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser
{
    /// <summary>
    /// The text lad part info, as its users call it.
    /// </summary>
    public interface ITextLadPartInfo
    {
    }
}
