namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser
{
    /// <summary>
    /// Parses the text of a ladder network with the parts (instructions) it knows.
    /// </summary>
    public interface ITextLadParser
    {
        /// <summary>Reads the networks of the text; a fault in the text gives a message, not a network.</summary>
        ITextLadParseResult ParseTextLadContent(string content);
    }
}
