/*
 * Logs a feedback message for a load under the "FeedbackFLoadService" key. The message is attached
 * to the message cell of the load connection's offline target and uses a fixed display strategy,
 * with no parameters and no location navigator.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class LoadManagerFeedbackSupport : ILoadManagerFeedbackSupport
    {
        private const DisplayStrategy FeedbackDisplayStrategy = (DisplayStrategy)5;

        public void WriteFeedback(ILoadServiceData loadServiceData, string messageId, LoadContext context)
        {
            IMessagePathFactory messagePathFactory = loadServiceData.MessagePathFactory;
            IMessageCell cell = messagePathFactory.GetMessageCell((IBrowsable)loadServiceData.LoadConnection.OfflineTarget);
            messagePathFactory.FeedbackContext.Log("FeedbackFLoadService", messageId, FeedbackDisplayStrategy,
                new MessageCellParameters((ILocationNavigator)null, string.Empty, true, null), (string[])null, cell);
        }
    }
}
