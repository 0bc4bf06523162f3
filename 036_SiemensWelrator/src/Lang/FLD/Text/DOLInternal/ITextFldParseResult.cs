namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal
{
    /// <summary>
    /// The text fld parse result, as its users call it.
    /// </summary>
    public interface ITextFldParseResult
    {
        /// <summary>The parser's messages; the networks are imported only where there is none.</summary>
        System.Collections.Generic.IEnumerable<Siemens.Welrator.Lang.FLD.Text.DOLInternal.Feedback.ITextFldMessage> Messages { get; }

        System.Collections.Generic.IEnumerable<Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects.ITextFldNetwork> TextFldNetworks { get; }
    }
}
