/*
 * Picks the message list that feedback should go into. It walks a chain of attached IECPL feedback
 * contexts to the first parent message cell and returns that cell's children, or else the
 * context's active list.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Compare
{
    internal static class FeedbackExtensions
    {
        internal static IMessageList GetInnerMessageList(this IFeedbackContext feedbackContext)
        {
            var parentMessage = feedbackContext.GetParentMessage();
            return parentMessage != null ? parentMessage.ChildrenMessage : feedbackContext.ActiveMessageList;
        }

        internal static IMessageCell GetParentMessage(this IFeedbackContext feedbackContext)
        {
            // A context of any other type has no parent cell, so null is returned and
            // GetInnerMessageList falls back to ActiveMessageList.
            if (feedbackContext is IIecplFeedbackContext actContext)
            {
                var messageCell = actContext.ParentMessageCell;
                if (messageCell != null)
                    return messageCell;
                if (actContext.AttachedFeedbackContext != null)
                    return GetParentMessage(actContext.AttachedFeedbackContext);
            }
            return null;
        }
    }
}
