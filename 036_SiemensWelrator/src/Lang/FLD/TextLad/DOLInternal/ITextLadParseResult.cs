namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal
{
    /// <summary>
    /// The result of parsing the text of ladder networks: the networks and the messages.
    /// </summary>
    public interface ITextLadParseResult
    {
    }
}
