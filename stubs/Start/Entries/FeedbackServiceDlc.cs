// Stands in for the framework's feedback service (the DLC Siemens.Automation.CommonServices.FeedbackService): the start
// shows no message list; its default context (a FeedbackLog) keeps the messages logged, for the jobs to print. It is a DLC
// of the project's context, as the framework's callers load it (by id, as an IDlc).
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Start.Entries
{
    [DlcServiceId("Siemens.Automation.CommonServices.FeedbackService")]
    public sealed class FeedbackServiceDlc : ServiceDlc, IFeedbackService
    {
        readonly HashSet<string> m_DoNotShowAgain = new HashSet<string>();

        public IFeedbackContext DefaultContext { get; } = new FeedbackLog();

        public IMessageCell CreateMessageCell(string feedbackServiceId, string messageId, MultiLanguageString title = null, MessageCellParameters parameters = null) =>
            new FeedbackLog.Message(new FeedbackId(feedbackServiceId, messageId), parameters?.Arguments ?? new object[0]) { Title = title };

        public IFeedbackContext CreateFeedbackContext(string name) => new FeedbackLog { Name = name };

        public void AddDoNotShowAgainEntry(FeedbackId id) => m_DoNotShowAgain.Add(id.ServiceId + "/" + id.MessageId);

        public bool GetDoNotShowAgainState(FeedbackId id) => m_DoNotShowAgain.Contains(id.ServiceId + "/" + id.MessageId);

        public void RemoveDoNotShowAgain(FeedbackId id) => m_DoNotShowAgain.Remove(id.ServiceId + "/" + id.MessageId);

        public IMessageBoxObject MessageBoxObject { get; set; }
    }
}
