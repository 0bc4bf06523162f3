using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.FeatureToggleInfo;

namespace Siemens.Welrator.Lang.FLD.Text.DOL.Parser
{
    /// <summary>
    /// The parser of the text form of one network language (LAD or FBD), made by
    /// <see cref="ParserFactory"/>.
    /// </summary>
    internal class TextFldParser : ITextFldParser
    {
        public TextFldParser(ITextFldFeatureHelper textFldFeatureHelper, ProgrammingLanguage language)
        {
            TextFldFeatureHelper = textFldFeatureHelper;
            Language = language;
        }

        public ITextFldFeatureHelper TextFldFeatureHelper { get; }

        public ProgrammingLanguage Language { get; }
    }
}
