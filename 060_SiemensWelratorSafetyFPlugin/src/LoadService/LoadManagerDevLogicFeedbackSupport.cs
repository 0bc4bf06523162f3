/*
 * Wraps the standard load-manager feedback with extra messages meant for developers. WriteFeedback
 * checks the message ID against a fixed list. On a match it logs every developer message
 * registered for the current load context to the message cell of the offline target. In every case
 * it then passes the call on to a new LoadManagerFeedbackSupport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.LoadService;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Safety.FPlugin.LoadService
{
    /// <summary>
    /// Load manager feedback support to set feedback for the developers.
    /// </summary>
    internal class LoadManagerDevLogicFeedbackSupport : AbstractDlc, ILoadManagerFeedbackSupport
    {
        /// <summary>
        /// The constructor is private, so no code outside this class can create an instance with
        /// new.
        /// </summary>
        private LoadManagerDevLogicFeedbackSupport()
        { }

        /// <summary>
        /// Write feedback.
        /// </summary>
        /// <param name="loadServiceData">Container with information about load.</param>
        /// <param name="messageId">ID of the message.</param>
        /// <param name="context">Load context.</param>
        public void WriteFeedback(ILoadServiceData loadServiceData, string messageId, LoadContext context)
        {
            // Uses an exact, case-sensitive comparison; a null messageId never matches.
            if (WriteAdditionalFeedbackOnTheseMessages.Any(t => t.Equals(messageId)))
            {
                WriteContextSpecificFeedback(loadServiceData, context);
            }

            // The standard feedback runs for every message ID, after any developer messages.
            new LoadManagerFeedbackSupport().WriteFeedback(loadServiceData, messageId, context);
        }

        private void WriteContextSpecificFeedback(ILoadServiceData loadServiceData, LoadContext context)
        {
            var messagePathFactory = loadServiceData.MessagePathFactory;
            var path = messagePathFactory.GetMessageCell(loadServiceData.LoadConnection.OfflineTarget);
            // For example, an Upload context logs "S7FDEV_WARN_READ_THE_UPLOAD_MANUAL", while any
            // other context matches no entry and logs nothing.
            foreach (var messagePath in DeveloperFeedback.Where(t => t.Item1.Equals(context)))
            {
                var messageId = messagePath.Item2;
                messagePathFactory
                    .FeedbackContext
                    .Log("FPluginFeedbackService", messageId, DisplayStrategy.UseLargeNavigator, new MessageCellParameters(null, string.Empty, true, null), null, path);
            }
        }

        /// <summary>
        /// An iterator property, so each read produces the sequence anew; each tuple pairs a load
        /// context with the message ID to log for it.
        /// </summary>
        private static IEnumerable<Tuple<LoadContext, string>> DeveloperFeedback
        {
            get
            {
                yield return new Tuple<LoadContext, string>(LoadContext.Upload, "S7FDEV_WARN_READ_THE_UPLOAD_MANUAL");
            }
        }

        private static IEnumerable<string> WriteAdditionalFeedbackOnTheseMessages
        {
            get
            {
                yield return "S7FLS_SUC_UPLOAD_ERROR";
            }
        }
    }
}
