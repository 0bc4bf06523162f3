/*
 * Reports the outcome of a watch/force table import or export to the user, with fixed import or
 * export wording chosen by the flag given at construction. LogSuccess and LogError build the text
 * and pass it to LogMessage. LogMessage either shows a modal message box or logs a message cell
 * through the feedback context.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange
{
	using System;
	using Siemens.Automation.Basics;
	using Siemens.Automation.CommonServices;
	using Siemens.Automation.UI.Controls;

	class VatDataExchangeFeedback : IVatDataExchangeFeedback
	{
		private const string ExportSuccessMessage = "Watch/Force table(s) has been exported successfully!";
		private const string ExportErrorPrefix = "Exporting watch/force table(s) has failed!  ";

		private const string ImportSuccessMessage = "Watch/force table file(s) has been imported successfully!";
		private const string ImportErrorPrefix = "Importing watch/force table(s) has failed!  ";

		/// <summary>
		/// When true, every message goes to a message box instead of the feedback context, success
		/// messages as well as errors.
		/// </summary>
		private bool m_showMsgDialogOnError;
		private IFeedbackContext m_feedbackContext;
		private bool m_isImport;

		public VatDataExchangeFeedback(IFeedbackContext feedbackContext, bool showMsgDialogOnError, bool isImport)
		{
			if (feedbackContext == null)
			{
				throw new ArgumentNullException("feedbackContext");
			}

			m_feedbackContext = feedbackContext;
			m_showMsgDialogOnError = showMsgDialogOnError;
			m_isImport = isImport;
		}

		public void LogSuccess()
		{
			string msg = null;
			if (m_isImport)
			{
				msg = ImportSuccessMessage;
			}
			else
			{
				msg = ExportSuccessMessage;
			}

			LogMessage(msg, MessageClass.Info);
		}

		/// <summary>
		/// The caller's text is appended after a prefix that already ends in two spaces as
		/// separator. Null is rejected, and an empty string leaves just the prefix.
		/// </summary>
		public void LogError(string infoMessage)
		{
			if (infoMessage == null)
			{
				throw new ArgumentNullException("infoMessage");
			}

			string msg = null;
			if (m_isImport)
			{
				msg = ImportErrorPrefix + infoMessage;
			}
			else
			{
				msg = ExportErrorPrefix + infoMessage;
			}

			LogMessage(msg, MessageClass.Error);
		}

		private void LogMessage(string message, MessageClass messageClass)
		{
			if (m_showMsgDialogOnError)
			{
				// MessageBox is now a class in Siemens_Automation library
				MessageBox.Show(message);
			}
			else
			{
				// The string converts implicitly to a MultiLanguageString, and the message class
				// passed in decides whether the entry is logged as info or as error.
				MultiLanguageString multiLanguageInfoMessage = message;
				IMessageCell messageCell = m_feedbackContext.LogDirect(
					messageClass, 4711, 101,
					multiLanguageInfoMessage, null, false, null);

				// The delayed flush runs only when the context returns a cell.
				if (messageCell != null)
				{
					messageCell.FlushDelayed(m_feedbackContext, DisplayStrategy.PopUpClosingFeedback);
				}
			}
		}
	}
}
