namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.FeatureToggleInfo
{
    /// <summary>
    /// The text fld parser, as its users call it.
    /// </summary>
    public interface ITextFldParser
    {
        /// <summary>Reads the networks of a LAD text; a fault in the text gives a message, not a network.</summary>
        ITextFldParseResult ParseTextLadContent(string content);

        /// <summary>Reads the networks of an FBD text, written in the same rung form.</summary>
        ITextFldParseResult ParseTextFbdContent(string content);
    }
}
