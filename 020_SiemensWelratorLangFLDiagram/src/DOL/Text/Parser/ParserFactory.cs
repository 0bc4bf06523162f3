using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.FeatureToggleInfo;

namespace Siemens.Welrator.Lang.FLD.Text.DOL.Parser
{
    /// <summary>
    /// Creates the parsers of the text form of LAD and FBD networks; each parser gets the feature
    /// helper of the compile unit it reads for.
    /// </summary>
    internal class ParserFactory
    {
        private readonly ITextFldFeatureHelper m_TextFldFeatureHelper;

        public ParserFactory(ITextFldFeatureHelper textFldFeatureHelper)
        {
            if (textFldFeatureHelper == null)
            {
                throw new ArgumentNullException(nameof(textFldFeatureHelper));
            }
            m_TextFldFeatureHelper = textFldFeatureHelper;
        }

        public ITextFldParser CreateTextLadParser()
        {
            return new TextFldParser(m_TextFldFeatureHelper, ProgrammingLanguage.LAD);
        }

        public ITextFldParser CreateTextFbdParser()
        {
            return new TextFldParser(m_TextFldFeatureHelper, ProgrammingLanguage.FBD);
        }
    }
}
