/*
 * Sends block-interface messages to the default context of the feedback service found in a working
 * context. The static Log overloads look the service up on every call and log with the
 * list-and-log strategy. An instance stores one working context and wraps the same call, and
 * LogMessageBox shows a message box with an optional temporary title.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.Definitions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
	sealed class BlockInterfaceFeedback
	{
		readonly IWorkingContext m_WorkingContext;

		public static IMessageCell Log(IWorkingContext workingContext, string messageId, IMessageCell parentCell = null)
		{
			return Log(workingContext, messageId, null, parentCell);
		}

		public static IMessageCell Log(IWorkingContext workingContext, string messageId, string[] args, IMessageCell parentCell = null)
		{
			// A null message id logs nothing and returns null; a null args array is passed on
			// unchanged.
			if (messageId == null) return null;

			var fs = WorkingContextExtensionFacade.Instance.GetCommonService<IFeedbackService>(workingContext);
			return fs.DefaultContext.Log("FeedbackResource", messageId, DisplayStrategy.ListAndLog,
			                             new MessageCellParameters(null, args), parentCell: parentCell);
		}

		public BlockInterfaceFeedback(IWorkingContext workingContext)
		{
			if (workingContext == null)
				throw new ArgumentNullException("workingContext");
			m_WorkingContext = workingContext;
		}

		/// <summary>
		/// Resolves the service again on each access; nothing is cached.
		/// </summary>
		IFeedbackContext Feedback
		{
			get
			{
				var fs = WorkingContextExtensionFacade.Instance.GetCommonService<IFeedbackService>(m_WorkingContext);
				return fs.DefaultContext;
			}
		}

		public IMessageCell LogMessage(string messageId, string[] args = null, IMessageCell parentCell = null)
		{
			return Log(m_WorkingContext, messageId, args, parentCell);
		}

		public IMessageCell LogMessageBox(string messageId, string title)
		{
			if (messageId == null) return null;
			// The previous title is put back after logging, so a given title applies to this one
			// box only; a null or empty title leaves the current title in place.
			var oldTitle = Feedback.TitleMultiLanguageString;
			if (!String.IsNullOrEmpty(title))
			{
				Feedback.TitleMultiLanguageString = new MultiLanguageString(title, "Siemens.Simatic.Lang.BlockInterface", "Siemens.Simatic.Lang.BlockInterface.Resources.Feedback");
			}
			var result = Feedback.Log("FeedbackResource", messageId, DisplayStrategy.MessageBox);
			Feedback.TitleMultiLanguageString = oldTitle;
			return result;
		}
	}
}
