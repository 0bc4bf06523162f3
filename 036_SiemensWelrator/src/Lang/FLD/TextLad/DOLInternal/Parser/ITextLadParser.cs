namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser
{
    /// <summary>
    /// Parses the text of a ladder network with the parts (instructions) it knows.
    /// </summary>
    public interface ITextLadParser
    {
    }
}
