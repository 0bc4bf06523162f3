// Stand-in for the host framework: the update of a message that a message list already shows (its children list),
// with the message it is shown as and the texts filled into it.
using System.Collections.Generic;
using Siemens.Automation.CommonServices.FeedbackService;

namespace Siemens.Automation.CommonServices
{
    public static class MessageCellListExtensions
    {
        /// <summary>Nothing to redraw here: the start keeps no message list view, and its messages take their text
        /// from their own parameters.</summary>
        public static void Update(this IList<IMessageCell> messages, IMessageCell message, NotificationUpdateParameters updateParameters)
        {
        }
    }
}
