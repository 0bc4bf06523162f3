/*
 * Writes one feedback entry for a message id, marked as a download or an upload.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface ILoadManagerFeedbackSupport
    {
        void WriteFeedback(ILoadServiceData loadServiceData, string messageId, LoadContext context);
    }
}
