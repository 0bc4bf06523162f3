/*
 * Holds string keys for feedback messages; the same two names also appear as values of
 * TextLadMessageId.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger
{
    /// <summary>
    /// IDs for Feedback Messages.
    /// </summary>
    internal static class FeedbackIds
    {
        public const string MlcIdNotFoundInResourceFile = "MlcIdNotFoundInResourceFileMessage";
        public const string CultureInfoNotFound = "CultureInfoNotFoundForTheProvidedLangMessage";
    }
}
