/*
 * Holds the string constant for a feedback service identifier and a warning message key, grouped
 * under Id and Message.
 */
namespace Siemens.Welrator.Safety.FPlugin
{
    internal static class Feedback
    {
        internal static class Id
        {
            public const string FPluginFeedbackService = "FPluginFeedbackService";
        }

        internal static class Message
        {
            public const string S7FDEV_WARN_READ_THE_UPLOAD_MANUAL = "S7FDEV_WARN_READ_THE_UPLOAD_MANUAL";
        }
    }
}
