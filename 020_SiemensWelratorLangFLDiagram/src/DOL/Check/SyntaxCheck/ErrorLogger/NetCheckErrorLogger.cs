using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Symbols.DOLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.ErrorLogger
{
	/// <summary>
	/// Wraps an IErrorLogger for net checks, adding duplicate suppression and dropping the
	/// bad-to-full switch message while a language conversion runs.
	/// </summary>
	internal sealed class NetCheckErrorLogger : INetCheckErrorLogger
	{
		private readonly bool m_IsLanguageConvert;

		public NetCheckErrorLogger(IErrorLogger errorLogger, bool isLanguageConvert)
		{
			if(errorLogger == null) { throw new ArgumentNullException("errorLogger"); }
			ErrorLogger = errorLogger;
			m_IsLanguageConvert = isLanguageConvert;
		}

		public IErrorLogger ErrorLogger { get; }

		public bool IsMessageAlreadyLogged(int uid, BlockLogicError messageNr, string helpId = null)
		{
			// A null logger or a null message array also enters this branch, since null compares
			// unequal to 0; the foreach then fails on a null array.
			if(ErrorLogger?.ErrorMessages?.Length != 0)
			{
				foreach(LanguageEventArgs le in ErrorLogger.ErrorMessages)
				{
					// A uid of -1 matches messages of every element.
					if(le.UId == uid || uid == -1)
					{
						// An entry without a message counts as already logged, so nothing is added
						// next to it.
						if(le.Message == null) { return true; }

						// A messageNr of 0 never matches, so callers that only pass a help id are
						// compared by id alone.
						if(messageNr != 0 && le.Message.MessageNumber == (int)messageNr) { return true; }

						if(!String.IsNullOrWhiteSpace(helpId))
						{
							if(String.Equals(le.Message?.Id?.MessageId, helpId, StringComparison.InvariantCultureIgnoreCase))
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		public bool ErrorLogContainsError()
		{
			Boolean bRet = false;
			LanguageEventArgs[] pErrors = ErrorLogger?.ErrorMessages;
			if(pErrors != null)
			{
				foreach(LanguageEventArgs pErr in pErrors)
				{
					if(pErr != null)
					{
						if(pErr.Message != null)
						{
							// we accept everything but warnings and information messages as errors
							// errors/warnings/informations only
							MessageClass mc = pErr.Message.CollectFeedbackMessageClass;
							// Warnings and information messages leave bRet false, and scanning
							// continues.
							switch(mc)
							{
								case MessageClass.Undefined:
								case MessageClass.Internal:
								case MessageClass.Error:
								case MessageClass.Feasibility:
									bRet = true;
									break;
							}
							// stop as early as possible
							if(bRet) { break; }
						}
						else
						{
							// no message means something went wrong, we assume an error
							if(pErr.Message == null)
							{
								bRet = true;
								break;
							}
						}
					}
				}
			}
			return bRet;
		}

		public IMessageCell GetErrorMessage(bool isOperandValid)
		{
			if(isOperandValid)
			{
				return ErrorLogger?.ErrorMessages?.FirstOrDefault()?.Message;
			}
			else
			{
				// With an invalid operand, information messages are skipped so the first real
				// problem is returned; with a valid one, the very first entry is returned whatever
				// its class.
				return (
					ErrorLogger?.ErrorMessages?
						.Where(a => a != null && a.Message != null)
						.Select(a => a.Message)
						.Where(a => a.FeedbackMessageClass != MessageClass.Information)
						.FirstOrDefault()
					);
			}
		}

		public void AddParserErrorMessage(IMessageCell message, int uid)
		{
			LanguageEventArgs parserMessage = new LanguageEventArgs
			{
				Message = message,
				UId = uid
			};
			ErrorLogger.ChildErrorReport(parserMessage);
		}

		public void AddLocationNavigator(ICompileUnit compileUnit)
		{
			if(compileUnit != null)
			{
				ErrorLogger?.AddLocationNavigator(compileUnit.Parent, compileUnit.RefID);
			}
		}

		public void ClearMessageFromErrorLogger(int iStartIndex)
		{
			IErrorLogger errLogger = ErrorLogger;
			if(errLogger != null)
			{
				// Remove the messages beginning at the given iStartIndex
				for(int index = iStartIndex; index < errLogger.ErrorMessages.Length; index++)
				{
					IMessageCell message = errLogger.ErrorMessages[index].Message;
					errLogger.FeedbackContext.ActiveMessageList.Remove(message);
				}
				// Only a start index of 0 resets the whole logger; for other indices the earlier
				// entries stay in ErrorMessages.
				if(iStartIndex == 0)
				{
					errLogger.Reset();
				}
			}
		}

		public void GenerateError(ErrorInfo errorInfo)
		{
			// An ErrorInfo with neither a help id nor an error number carries nothing to report
			// and is dropped.
			if((errorInfo.HelpId == null) && (errorInfo.BlockLogicError == 0))
			{
				return;
			}

			// It is normal working behavior for language converter not to 
			// propagate the language extension(external) errors to UI so as 
			// to avoid misinformation for user because the network is being switched in BRIVOBEX from
			// bad block to full block. So we skip the propagation of the error 
			// if language is getting converted. 
			if(m_IsLanguageConvert && (errorInfo.BlockLogicError == BlockLogicError.SwitchBetweenBadAndFullCheckContentLogged))
			{
				return;
			}

			// Only log message, if it is not already logged (contained in ErrorLogger.ErrorMessages).
			// This is important to not log the same message more than once, e.g. in
			// following scenario: 1) Compile Block, 2) Change & Convert N, 3) Change used operand.
			// Message "BRIVOBEX updated to block interface change." or "MCP updated to block interface change."
			// could be generated twice in this scneario, without repeating the causing error.
			if(!IsMessageAlreadyLogged(errorInfo.UId, errorInfo.BlockLogicError, errorInfo.HelpId))
			{
				ErrorLogger?.LogError(errorInfo);
			}
		}

		public void GenerateError(IList<ErrorInfo> errorInfoList)
		{
			if(errorInfoList != null)
			{
				foreach(ErrorInfo errorInfo in errorInfoList)
				{
					GenerateError(errorInfo);
				}
			}
		}

		public void GenerateError(int uid, BlockLogicError errNr, params object[] errParam)
		{
			ErrorInfo errorInfo = new ErrorInfo(uid, errNr, errParam);
			GenerateError(errorInfo);
		}

		public bool CheckForUidErrorMessage(int uid)
		{
			if(ErrorLogger != null && ErrorLogger.ErrorMessages.Length > 0)
			{
				foreach(LanguageEventArgs le in ErrorLogger.ErrorMessages)
				{
					// An entry without a message carries no number or class and is skipped.
					if(le.Message == null) { continue; }
					int messageNr = le.Message.MessageNumber;
					MessageClass messageClass = le.Message.CollectFeedbackMessageClass;

					// The bad/full switch and the two energy messages do not count as errors of
					// the element.
					if(le.UId == uid &&
					   messageNr != (int)BlockLogicError.SwitchBetweenBadAndFullCheckContentLogged &&
					   messageNr != (int)EditorErrorsInside.EnergyWired &&
					   messageNr != (int)EditorErrorsInside.EnergyFromOutside &&
					   messageClass == MessageClass.Error)
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
