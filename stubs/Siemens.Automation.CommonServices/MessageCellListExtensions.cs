// Stand-in for the host framework: the update of a message that a message list already shows (its children list),
// with the message it is shown as and the texts filled into it.
using System.Collections.Generic;
using Siemens.Automation.CommonServices.FeedbackService;

namespace Siemens.Automation.CommonServices
{
    public static class MessageCellListExtensions
    {
        /// <summary>Shows the message of the list again with the given texts (the start keeps no message list view to redraw).</summary>
        public static void Update(this IList<IMessageCell> messages, IMessageCell message, NotificationUpdateParameters updateParameters)
        {
        }
    }
}
