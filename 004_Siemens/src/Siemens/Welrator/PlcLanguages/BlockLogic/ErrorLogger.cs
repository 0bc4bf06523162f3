using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Public.RawApi;
using Siemens.Automation.RawApi.ProjectTreeAccess;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Hwcn.ProjectTreeAccess;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Common.Interfaces.Asserts;
using Siemens.Welrator.Lang.CrossReference.DOL;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProDiagSv.DOL;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.PLTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Internal.Analysis;
using Siemens.Welrator.PlcLanguages.BlockLogic.Interfaces;
using Siemens.Welrator.PlcLanguages.Common.Interfaces;
using Siemens.Welrator.PlcLanguages.CrossReference.Interfaces;
using Siemens.Welrator.PlcLanguages.Dol.Impl;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.ProDiag.Handling;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling.Syntax;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.ParamMapping;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Automation.UserProjectManagement.BL.UserProject;
using IBlock = Siemens.Welrator.PlcLanguages.BlockLogic.IBlock;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>Error logger for FL.</summary>
	public class ErrorLogger : IErrorLogger
	{
		/// <summary>
		/// Holds every message logged or reported by a child logger, in arrival order;
		/// RemoveLastMessage and AddLocationNavigator depend on this order.
		/// </summary>
		private readonly List<LanguageEventArgs> m_MessageList = new List<LanguageEventArgs>();
		private IFeedbackContext m_FeedbackContext;
		private DisplayStrategy m_DisplayStrategy = DisplayStrategy.AllowMultiple;

		#region IErrorLogger Members

		/// <summary>Service ID for the FL compiler errors.</summary>
		private string m_ServiceId;

        /// <summary>Gets or sets the serviceID string.</summary>
        /// <value>
        /// The serviceID string.
        /// </value>
        public string ServicId
        {
            get
            {
                return m_ServiceId;
            }
            set
            {
                m_ServiceId = value;
            }
        }

		/// <summary>The errors field of the error logger</summary>
        public LanguageEventArgs[] ErrorMessages
        {
            // Returns a snapshot copy, so later logging does not change an array already handed
            // out.
            get { return m_MessageList.ToArray(); }
        }

		/// <summary>
		/// Unlike ErrorMessages, this exposes the live list, so callers can change what the logger
		/// holds.
		/// </summary>
		public IList<LanguageEventArgs> EventArgs
        {
            get { return m_MessageList; }
        }

        /// <summary>General feedback context for errors not related to a concrete network position</summary>
        private IFeedbackContext m_GeneralFeedbackContext;

        /// <summary>
        /// Gets and sets the general feedback context.
        /// </summary>
        public IFeedbackContext GeneralFeedbackContext
        {
            get
            {
                return m_GeneralFeedbackContext;
            }
            set
            {
                m_GeneralFeedbackContext = value;
            }
        }

		#endregion IErrorLogger Members

		/// <summary>Create an errorLogger for FL</summary>
		public ErrorLogger()
		{}

		/// <summary>
		/// Get or set the feedback context
		/// </summary>
		public IFeedbackContext FeedbackContext
		{
			get
			{
				return m_FeedbackContext;
			}
			set
			{
				m_FeedbackContext = value;
			}
		}

		/// <summary>
		/// The parent descendent for the error logger
		/// </summary>
		public event ErrReportIncremental SetError;


		/// <summary>
		/// Gets or sets the error display strategy.
		/// </summary>
		/// <value>
		/// The error display strategy.
		/// </value>
		public DisplayStrategy ErrorDisplayStrategy
		{
			get
			{
				return m_DisplayStrategy;
			}
			set
			{
				m_DisplayStrategy = value;
			}
		}

		/// <summary>
		/// Sets one errorMessage without unique element number
		/// </summary>
		public void LogError(int uid, BlockLogicError blockLogicError, params object[] err_args)
		{
			LogError(new ErrorInfo(uid, blockLogicError, err_args));
		}

		public void LogError(string messageId, params object[] err_args)
		{
			// Without reference on element.
			LogError(-1, messageId, err_args);
		}


		/// <summary>
		/// Sets one errorMessage 
		/// </summary>
		public void LogError(int uid, string messageId, params object[] err_args)
		{

			// With no feedback context the message is dropped entirely: it is not stored and
			// SetError is not raised.
			if (m_FeedbackContext != null)
			{
                // Nulls must be replaced before escaping, because EscapeStrings only rewrites
                // string arguments and would leave nulls as they are.
                ReplaceNullWithEmptyString(err_args);
				// Both helpers change err_args in place, so the caller's params array ends up
				// holding the rewritten values.
				EscapeStrings(err_args);

				MessageCellParameters locParameter = new MessageCellParameters(null, err_args);

				// The display strategy comes from the logger's setting, while LogGeneral lets each
				// call choose its own.
				IMessageCell currentMessage = m_FeedbackContext.Log(ServicId, messageId, ErrorDisplayStrategy, locParameter);//Pass null for locationNavigator, It will be set by compiler framework after log()

				var languageEventArgs = new LanguageEventArgs();
				languageEventArgs.ErrDesc = LanguageError.FlError;
				// A uid of -1 marks a message with no element reference, as passed by the overload
				// without a uid.
				languageEventArgs.UId = uid;
				languageEventArgs.Message = currentMessage;
				m_MessageList.Add(languageEventArgs);

				if (SetError != null)
				{
					SetError.Invoke(languageEventArgs);
				}
			}
		}

        /// <summary>
        /// Handle the error info
        /// </summary>
        /// <param name="errorInfo"></param>
        public void LogError(ErrorInfo errorInfo)
        {
            LogError(errorInfo.UId, errorInfo.HelpId, errorInfo.Params);
        }

        /// <summary>
        /// Logs a parser error by its number, with the message ids the parser's own logger uses:
        /// numbers below 4096 as BL_PARSE_ and the number plus 4096 in hex, the others as their block
        /// logic error; numbers without a message are dropped. The line number stands for the element.
        /// </summary>
        public void LogError(int yy_err_num, int lineNumber, params object[] yy_err_args)
        {
            string messageId;
            if (yy_err_num < 4096)
            {
                messageId = "BL_PARSE_" + (yy_err_num + 4096).ToString("X");
            }
            else if (!BlockLogicErrorConverter.TryGetString((BlockLogicError)yy_err_num, out messageId))
            {
                return;
            }
            LogError(lineNumber, messageId, yy_err_args);
        }

		/// <summary>
		/// Log general (not related to any network position) FL error message.
		/// </summary>
		/// <param name="messageId">Message id.</param>
		/// <param name="displayStrategy">Feedback display strategy.</param>
		/// <param name="err_args">Message parameters</param>
		public void LogGeneral(string messageId, DisplayStrategy displayStrategy, params object[] err_args)
		{
			// Works like LogError but uses the general context; UId keeps its default because the
			// message is not tied to any element.
			if (GeneralFeedbackContext != null)
            {
                ReplaceNullWithEmptyString(err_args);
				EscapeStrings(err_args);

                MessageCellParameters locParameter = new MessageCellParameters(null, err_args);

				IMessageCell currentMessage = GeneralFeedbackContext.Log(ServicId, messageId, displayStrategy, locParameter);//Pass null for locationNavigator, It will be set by compiler framework after log()
				
				var languageEventArgs = new LanguageEventArgs();
				languageEventArgs.ErrDesc = LanguageError.FlError;
				languageEventArgs.Message = currentMessage;
				m_MessageList.Add(languageEventArgs);

				if (SetError != null)
				{
					SetError.Invoke(languageEventArgs);
				}
			}
		}

		/// <summary>
		/// Displays an error report from a nested invocation (e.g. during the parent invocation.)
		/// </summary>
		/// <param name="e">The event args describing the error.</param>
		public void ChildErrorReport(LanguageEventArgs e)
		{
			// The event is raised before the message is stored, which is the reverse of the order
			// used in LogError.
			if (SetError != null)
			{
				SetError(e);
			}
			m_MessageList.Add(e);
		}

		/// <summary>
		/// Reset the las added message.
		/// </summary>
		public void RemoveLastMessage()
		{
			// Throws on an empty list. It assumes the last entry in this list and the last active
			// feedback message belong to the same logged error.
			m_MessageList.RemoveAt(m_MessageList.Count - 1);
			if (m_FeedbackContext != null)
			{
				// This is skipped when there is no feedback context, which is the only case where
				// the two lists may hold different counts.
				m_FeedbackContext.ActiveMessageList.RemoveAt(m_FeedbackContext.ActiveMessageList.Count - 1);
			}
		}

		/// <summary>
		/// Escapes occurences of unprintable characters
		/// </summary>
		/// <param name="errArgs"></param>
		public static void EscapeStrings(object[] errArgs)
		{
			if (errArgs == null)
			{
				return;
			}

			// A first pass checks whether any argument holds a control, unassigned or surrogate
			// character; if none does, the arguments are left exactly as passed.
			bool OkToIgnore = true;

			UnicodeCategory[] charTypesVolatile = { UnicodeCategory.Control,
													  UnicodeCategory.OtherNotAssigned,
													  UnicodeCategory.Surrogate
												  };

			for (int iArg = 0; iArg < errArgs.Length; iArg++)
			{
				if (errArgs[iArg] is string)
				{
					foreach (char ch in ((string)errArgs[iArg]).ToCharArray())
					{
						// A single matching character in any argument is enough for every string
						// argument to be escaped in the second pass.
						if (charTypesVolatile.Contains(char.GetUnicodeCategory(ch)))
						{
							OkToIgnore = false;
							break;
						}
					}
				}
			}

			if (OkToIgnore)
			{
				return;
			}

			for (int iArg = 0; iArg < errArgs.Length; iArg++)
			{
				if (errArgs[iArg] is string)
				{

					string sEscaped = StringUtilities.GetEscapedString(errArgs[iArg] as string);

					// remove quotes 
					sEscaped = sEscaped.Substring(1, sEscaped.Length - 2);

					errArgs[iArg] = sEscaped;
				}
			}
		}

        /// <summary>
        /// Replace the null varible to string with string Empty
        /// </summary>
        /// <param name="errArgs"></param>
        public static void ReplaceNullWithEmptyString(object[] errArgs)
        {
            if (errArgs == null)
            {
                return;
            }

            for (int iArg = 0; iArg < errArgs.Length; iArg++)
            {
                if (errArgs[iArg] == null)
                {
                    errArgs[iArg] = string.Empty;
                }
            }
        }

		#region TypeExpand excluded feedback methods

		/// <summary>
		/// Create the locationNavigator for the given message.
		/// </summary>
		/// <param name="currentMessage"></param>
		/// <param name="codeBlock"></param>
		/// <param name="netId"></param>
		/// <param name="uId"></param>
		/// <param name="sortId"></param>
		protected virtual void AddLocationNavigatorForMessage(IMessageCell currentMessage, IBlock codeBlock, int netId, int uId, int sortId)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}

			if (currentMessage == null)
			{
				throw new ArgumentNullException("currentMessage");
			}

			currentMessage.LocationNavigator = StandardLocationNavigator.Create(codeBlock, netId, uId, sortId);
		}

		public void AddLocationNavigator(IBlock codeBlock, int netId)
		{
			// sortId never changes, so every message gets the same sort position, 1.
			int sortId = 1;
			foreach (LanguageEventArgs languageEventArgs in m_MessageList)
			{
				IMessageCell currentMessage = languageEventArgs.Message;
				if (currentMessage != null)
				{
					// Applies the same block and network to every collected message, including
					// those logged earlier for other positions.
					AddLocationNavigatorForMessage(currentMessage, codeBlock, netId, languageEventArgs.UId, sortId);
				}
			}
		}
		#endregion TypeExpand excluded feedback methods

        public void Reset()
        {
            // Clears only the local list; messages already logged to the feedback contexts stay
            // there.
            m_MessageList.Clear();
        }
    }
}
