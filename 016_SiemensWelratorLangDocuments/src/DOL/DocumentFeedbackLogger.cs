/*
 * Wraps a feedback context so document import messages are logged under the FeedbackDocuments
 * category, and counts errors and warnings. Errors and warnings that carry a non-zero source line
 * number are held in a list. They reach the context, sorted by line, only when
 * LogAllMessagesFromDefFile is called. Messages with line zero and all informational messages are
 * logged at once. The counters go up when a message is recorded, not when it is displayed.
 */
using Siemens.Automation.CommonServices;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.Documents.DOL
{
    internal class DocumentFeedbackLogger
    {
        #region Instance members

        public IFeedbackContext m_FeedbackContext { get; }

        public int TotalNumberOfErrorsLogged { get; private set; }

        public int TotalNumberOfWarningsLogged { get; private set; }

		///<summary>
        /// Store all messages from .def file and then sort them based on ascending order of their line number , then display them.
		///</summary>
		public List<(string, string[], int)> AllMessagesFromDefFile { get; }
		
		#endregion

		#region Constructor
		public DocumentFeedbackLogger(IFeedbackContext feedbackContext)
		{
			m_FeedbackContext = feedbackContext;
			m_FeedbackContext.InitActiveMessageList();
			TotalNumberOfErrorsLogged = 0;
            TotalNumberOfWarningsLogged = 0;
			AllMessagesFromDefFile = new List<(string, string[], int)>();
        }
		#endregion

		#region Logging methods

		#region Public APIs
		/// <summary>
		/// Every parser message counts as an error, whatever its severity, and is deferred when it
		/// has a line number.
		/// </summary>
		public void LogParserErrorMessage(DocumentMessage documentMessage)
        {
            LogError("SyntaxErrorMessage", new[] {documentMessage.Message}, documentMessage.LineNumber);
        }
		public void LogError(string messageId, string[] parameters = null, int lineNumber = 0)
		{
			StoreMessageOrLogMessage(messageId, parameters, lineNumber);
			TotalNumberOfErrorsLogged++;
		}

		public void LogError(string messageId, IEnumerable<string> parameters, int lineNumber = 0)
		{
			LogError(messageId, parameters?.ToArray(), lineNumber);
		}

		public void LogWarning(string messageId, string[] parameters, int lineNumber = 0)
		{
			StoreMessageOrLogMessage(messageId, parameters, lineNumber);
			TotalNumberOfWarningsLogged++;
		}

		// Store all messages from .def file and then sort them accoording to ascending order of their line number , then display them.
		public void LogAllMessagesFromDefFile()
		{
			AllMessagesFromDefFile.Sort((message1, message2) => message1.Item3.CompareTo(message2.Item3));
			AllMessagesFromDefFile.ForEach(message => this.LogMessage(message.Item1, message.Item2, message.Item3));
			AllMessagesFromDefFile.Clear();
		}

		public void LogInformation(string messageId, string[] parameters, int lineNumber = 0)
		{
            LogMessage(messageId, parameters, lineNumber);
		}

		public void LogBlockInterfaceError(ICompileMessage blockInterfaceError)
		{
			// Skips deferral and the FeedbackDocuments category, because the message adds itself
			// to the context directly. It still counts as an error.
			blockInterfaceError.AddTo(m_FeedbackContext);
			TotalNumberOfErrorsLogged++;
		}
		#endregion

		#region Private logging helpers
		private void StoreMessageOrLogMessage(string messageId, string[] parameters, int lineNumber)
		{
			if (lineNumber != 0)
			{
				// Sorting is only required for error messages from document's source file.
				AllMessagesFromDefFile.Add((messageId, parameters, lineNumber));
			}
			else
			{
				LogMessage(messageId, parameters, lineNumber);
			}
		}

		private void LogMessage(string messageId, string[] parameters, int lineNumber)
		{
			// Line zero gives a navigator whose location text is empty.
			var locationNavigator = new DocumentLocationNavigator(lineNumber);
			MessageCellParameters messageCellParameters = new MessageCellParameters(locationNavigator, parameters);
			m_FeedbackContext.Log("FeedbackDocuments", messageId, DisplayStrategy.Synchronous, messageCellParameters, null);
		}
		#endregion

		#endregion
	}
}
