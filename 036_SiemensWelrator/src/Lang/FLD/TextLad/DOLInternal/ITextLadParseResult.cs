namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal
{
    /// <summary>
    /// The result of parsing the text of ladder networks: the networks and the messages.
    /// </summary>
    public interface ITextLadParseResult
    {
        /// <summary>The parser's messages; the networks are imported only where there is none.</summary>
        System.Collections.Generic.IEnumerable<Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Feedback.ITextLadMessage> Messages { get; }

        System.Collections.Generic.IEnumerable<Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects.ITextLadNetwork> TextLadNetworks { get; }
    }
}
