namespace Siemens.Welrator.Lang.Documents.DOL
{
    using System.Globalization;
    using System.Linq;
    using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
    using Siemens.Welrator.Lang.DBE;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// Sets the title and comment of an imported network on its compile unit. The document names them by their
    /// MLC id; the texts of each language come from the multilingual texts of the resource file beside the source.
    /// </summary>
    internal class NetworkTitleAndCommentHandler : INetworkTitleAndCommentHandler
    {
        private readonly ICompileUnit m_CompileUnit;
        private readonly DocumentFeedbackLogger m_FeedbackLogger;
        private readonly string m_ResourceFilepath;

        public NetworkTitleAndCommentHandler(ICompileUnit compileUnit, DocumentFeedbackLogger feedbackLogger, string resourceFilepath)
        {
            m_CompileUnit = compileUnit;
            m_FeedbackLogger = feedbackLogger;
            m_ResourceFilepath = resourceFilepath;
        }

        /// <summary>
        /// False (with the error logged) where an id is not in the resource file or names an unknown language; an
        /// empty id leaves the text as it is.
        /// </summary>
        public bool SetNetworkTitleAndComment(INetworkInformation networkInformation, MultiLingualTexts multiLingualTexts)
        {
            return SetTexts(networkInformation.Title, multiLingualTexts, (culture, text) => m_CompileUnit.SetTitle(culture, text))
                && SetTexts(networkInformation.Comment, multiLingualTexts, (culture, text) => m_CompileUnit.SetComment(culture, text));
        }

        private bool SetTexts(string mlcId, MultiLingualTexts multiLingualTexts, System.Action<CultureInfo, string> setText)
        {
            if (string.IsNullOrWhiteSpace(mlcId))
            {
                return true;
            }

            MultiLingualText texts = multiLingualTexts?.MultiLingualTextList.FirstOrDefault(text => text.Id == mlcId);
            if (texts == null)
            {
                m_FeedbackLogger.LogError(FeedbackIds.MlcIdNotFoundInResourceFile, new[] { mlcId, m_ResourceFilepath });
                return false;
            }

            foreach (var translation in texts.Translations)
            {
                CultureInfo culture;
                try
                {
                    culture = CultureInfo.GetCultureInfo(translation.Key);
                }
                catch (CultureNotFoundException)
                {
                    m_FeedbackLogger.LogError(FeedbackIds.CultureInfoNotFound, new[] { translation.Key });
                    return false;
                }
                setText(culture, translation.Value);
            }
            return true;
        }
    }
}
