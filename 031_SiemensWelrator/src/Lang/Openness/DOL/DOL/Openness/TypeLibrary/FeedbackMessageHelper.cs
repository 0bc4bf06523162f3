/*
 * Turns the active message list of a feedback context into one transfer result that carries a
 * pass/fail state and one text line per message. GetFeedbackMessages walks the message cells.
 * GetMessageListViewText builds each line from the cell's location text and its message text.
 * AppendSeparatedText joins those two pieces with ": ".
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library.Support;

using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Siemens.Welrator.Lang.Openness.DOL.DOL.Openness.TypeLibrary
{
    /// <summary>
    /// Retrieves the FeedbackMessages from the feedback context.
    /// </summary>
    static class FeedbackMessageHelper
    {
        /// <summary>
        /// The result starts as Successful with an empty list, so a null context or a null message
        /// list returns Successful with no messages.
        /// </summary>
        internal static BaseTransferResult GetFeedbackMessages(IFeedbackContext feedbackContext)
        {
            BaseTransferResult result = new BaseTransferResult()
            {
                Messages = new List<string>(),
                State = TransferResultState.Successful,
            };

            if (feedbackContext != null && feedbackContext.ActiveMessageList != null)
            {
                foreach (IMessageCell messageCell in feedbackContext.ActiveMessageList)
                {
                    // Each cell overwrites State, so after the loop State reflects only the last
                    // cell. Info and Debug count as success and any other class counts as failure,
                    // so a failing cell followed by an Info cell ends Successful.
                    if (messageCell.FeedbackMessageClass == MessageClass.Info || messageCell.FeedbackMessageClass == MessageClass.Debug)
                    {
                        result.State = TransferResultState.Successful;
                    }
                    else
                    {
                        result.State = TransferResultState.Failed;
                    }

                    string messageText = GetMessageListViewText(messageCell);
                    // A cell with neither location nor text produces an empty string and adds no
                    // line, although it has already set State above.
                    if (!string.IsNullOrEmpty(messageText) && result.Messages != null)
                    {
                        result.Messages.Add(messageText);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The location text, rendered with the invariant culture, comes first and the cell text
        /// second. For example, location "Block_1" and text "Missing tag" give "Block_1: Missing
        /// tag".
        /// </summary>
        private static string GetMessageListViewText(IMessageCell item)
        {
            StringBuilder stringObject = new StringBuilder();
            Siemens.Automation.Basics.MultiLanguageString locText = GetLocationText(item);
            if (locText != null)
            {
                AppendSeparatedText(stringObject, locText.ToString(CultureInfo.InvariantCulture));
            }

            if (item.Text != null)
            {
                AppendSeparatedText(stringObject, (string)item.Text);
            }

            return stringObject.ToString();
        }

        private static Siemens.Automation.Basics.MultiLanguageString GetLocationText(IMessageCell item)
        {
            return item.LocationNavigator?.LocationText;
        }

        private static void AppendSeparatedText(StringBuilder stringBuilderObject, string add)
        {
            if (string.IsNullOrEmpty(add))
            {
                return;
            }

            // The separator goes only between pieces and is never doubled. Nothing is added before
            // the first piece, and nothing is added when the text so far already ends with ": ".
            // Null or empty pieces are skipped entirely.
            if (stringBuilderObject.Length > 0 && !stringBuilderObject.ToString().EndsWith(": ", System.StringComparison.Ordinal))
            {
                stringBuilderObject.Append(": ");
            }

#pragma warning disable WITH012 // There might be problems with linebreaks
            stringBuilderObject.Append(add);
#pragma warning restore WITH012 // There might be problems with linebreaks
        }
    }
}
