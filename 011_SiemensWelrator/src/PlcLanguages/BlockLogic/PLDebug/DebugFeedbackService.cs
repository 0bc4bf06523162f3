/*
 * Turns debug-job results from the TIS layer, OMS completion codes and OAM error numbers into
 * feedback messages logged through an injected feedback context. LogTisResult checks results that
 * are specific to the job type first, then sends OMS and OAM errors on to LogOmsError and
 * LogOamError, and anything unmatched to LogInternalError. LogOmsError first tries a job-specific
 * mapping of the code's application-specific part, then falls back to decoding the code's bit
 * fields in LogGenericOMSpError. Many paths end in LogError, which sets or clears the context's
 * title before logging, so each LogError call rewrites that title. A zero code or TIS_OK gives
 * null.
 */
using OMSP = Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.CommonServices;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
	/// <summary>
	/// Each method returns the message cell it logged, or null when there was nothing to report.
	/// </summary>
	internal class DebugFeedbackService : IDebugFeedbackService
	{
		/// <summary>
		/// Receives every log call and title change; it is set once in the constructor.
		/// </summary>
		private IFeedbackContext m_feedbackContext;

		public DebugFeedbackService(IFeedbackContext feedbackContext)
		{
			m_feedbackContext = feedbackContext;
		}

		public IMessageCell LogTisResult(TisResult tisResult, long errorCode = 0, TisJobType jobType = TisJobType.NONE, params string[] parameters)
		{
			// Job-specific results are checked first, so these messages take priority over the
			// generic mapping further down.
			switch (jobType)
			{
			case TisJobType.WATCH_JOB:
				switch (tisResult)
				{
				case TisResult.TIS_NO_DATA_AREA_FOUND:
					return LogError("BL_DEBUG_WATCHJOB_ABORTED_BLOCK", DisplayStrategy.ShowFeedback, null, parameters);
				case TisResult.TIS_SIGNATURE_NOT_FOUND:
				case TisResult.TIS_SIGNATURE_NOT_UNIQUE:
					return LogError("BL_DEBUG_WATCHJOB_ABORTED_SIGNATURE", DisplayStrategy.ShowFeedback, null, parameters);
				case TisResult.WATCHJOB_ERROR_WATCHDOG:
					return LogError("BL_DEBUG_WATCHJOB_ABORTED_WATCHDOG", DisplayStrategy.ShowProblemView, null, parameters);
				case TisResult.WATCHJOB_ERROR_WATCHDOG_DYN_SIGNATURE:
					return LogError("BL_DEBUG_WATCHJOB_ABORTED_WATCHDOG_DYN", DisplayStrategy.ShowProblemView, null, parameters);
				case TisResult.TIS_NO_MEASURING_RESULTS_AVAILABLE:
					// An empty watched area is logged with DisplayStrategy.None and without the
					// caller's parameters.
					return LogError("NT_BL_DEBUG_WATCHED_AREA_EMPTY", DisplayStrategy.None);
				}
				break;
			case TisJobType.TRACE_START:
				if (tisResult == TisResult.TRACEJOB_ERROR_OUT_OF_MEMORY)
				{
					return LogError("BL_DEBUG_TRACE_ABORTED_OUT_OF_MEM", DisplayStrategy.ShowProblemView);
				}
				break;
			}
			// Reached for unmatched results of any job type, and for every result when jobType is
			// NONE.
			if (tisResult == TisResult.TIS_OK)
			{
				return null;
			}
			if (tisResult == TisResult.OMS_ERROR)
			{
				return LogOmsError(errorCode, jobType, parameters);
			}
			if (tisResult == TisResult.OAM_ERROR)
			{
				return LogOamError((int)errorCode);
			}
			// Relies on the declared order of TisResult: any value between these two bounds gets
			// the generic aborted message with the caller's parameters.
			if (tisResult >= TisResult.TIS_NO_DATA_AREA_FOUND && tisResult <= TisResult.TIS_SIGNATURE_NOT_UNIQUE)
			{
				return LogError("BL_DEBUG_JOB_ABORTED", DisplayStrategy.ShowFeedback, null, parameters);
			}
			// The fallback message includes both the numeric value and the enum name of the
			// result.
			return LogInternalError(((int)tisResult).ToString() + " " + tisResult.ToString());
		}

		public IMessageCell LogOmsError(long omsCompleteCode, TisJobType jobType = TisJobType.NONE, params string[] parameters)
		{
			if (omsCompleteCode == 0)
			{
				return null;
			}
			OmsError omsError = new OmsError(omsCompleteCode);
			// A null result from the job-specific mapping, meaning no match, falls through to the
			// generic decoder.
			if (omsError.ErrorSource == 7)
			{
				IMessageCell messageCell = LogTisSpecificOMSpError(jobType, omsError.AppSpecificError, parameters);
				if (messageCell != null)
				{
					return messageCell;
				}
			}
			return LogGenericOMSpError(omsCompleteCode);
		}

		public IMessageCell LogOamError(int oamError)
		{
			if (oamError == 0)
			{
				return null;
			}
			IMessageCell messageCell;
			DisplayStrategy displayStrategy;
			// Codes 53345 to 53351 and 53418 get the resources message in the problem view; every
			// other nonzero code gets the generic OAM message.
			if ((oamError >= 53345 && oamError <= 53351) || oamError == 53418)
			{
				displayStrategy = DisplayStrategy.ShowProblemView;
				messageCell = LogError("BL_DEBUG_INSUFFICIENT_RESOURCES", displayStrategy, "BL_DEBUG_INSUFFICIENT_RESOURCES_TITLE");
			}
			else
			{
				displayStrategy = DisplayStrategy.ShowFeedback;
				messageCell = LogError("BL_DEBUG_OAM_ERROR", displayStrategy);
			}
			// A second cell is logged under message set "140", keyed by the decimal code and given
			// the first cell. If that gives null, an internal-error cell with the code in hex,
			// such as 0xD061 for 53345, is logged instead. The method returns the first cell
			// either way.
			IMessageCell messageCell2 = m_feedbackContext.Log("140", oamError.ToString(), displayStrategy, null, null, messageCell);
			if (messageCell2 == null)
			{
				messageCell2 = m_feedbackContext.Log("FeedbackBlocklogic", "BL_INT_ERROR", displayStrategy, new MessageCellParameters(null, string.Format("0x{0:X}", oamError)), null, messageCell);
			}
			return messageCell;
		}

		private IMessageCell LogTisSpecificOMSpError(TisJobType jobType, int omsSpecificError, params string[] parameters)
		{
			// The job type picks a specific message first. Any code it does not match falls into
			// the shared switch below, so 32780 gives a special message for BREAKPOINT_CONTINUE
			// and the resources message for every other job type.
			switch (jobType)
			{
			case TisJobType.BREAKPOINT_INSTALL:
				switch (omsSpecificError)
				{
				case 32791:
					return LogError("BL_BREAKPOINT_CPUOCCUPIED", DisplayStrategy.ShowProblemView, "BL_BREAKPOINT_CPUOCCUPIED_TITLE");
				case 32793:
					return LogError("BL_BREAKPOINT_INSTALLERROR_DOWNLOAD_ACTIVE", DisplayStrategy.ShowProblemView, "BL_BREAKPOINT_INSTALLERROR_TITLE");
				case 32794:
					return LogError("BL_BREAKPOINT_INSTALLERROR_RUN_REDUNDANT", DisplayStrategy.ShowProblemView, "BL_BREAKPOINT_INSTALLERROR_TITLE");
				case 32800:
					return LogError("BL_BREAKPOINT_INSTALLERROR_WRONG_SESSION", DisplayStrategy.ShowProblemView, "BL_BREAKPOINT_INSTALLERROR_TITLE");
				case 32781:
					return LogError("BL_BREAKPOINT_LIMITREACHED", DisplayStrategy.ShowProblemView, "BL_BREAKPOINT_LIMITREACHED_TITLE");
				}
				break;
			case TisJobType.BREAKPOINT_CONTINUE:
				if (omsSpecificError == 32800)
				{
					return LogError("BL_BREAKPOINT_CONTINUE_ERROR_WRONG_SESSION", DisplayStrategy.ShowProblemViewInSimOnly, "BL_BREAKPOINT_CONTINUE_ERROR_TITLE");
				}
				if (omsSpecificError == 32780)
				{
					return LogError("BL_BREAKPOINT_CONTINUE_ERROR_INSUFFICIENT_RESOURCES", DisplayStrategy.ShowProblemViewInSimOnly, "BL_BREAKPOINT_CONTINUE_ERROR_TITLE");
				}
				break;
			case TisJobType.FORCE_INSTALL:
				if (omsSpecificError == 32781)
				{
					return LogError("BL_DEBUG_FORCE_INSTALL_OCCUPIED", DisplayStrategy.ShowProblemViewInSimOnly);
				}
				break;
			case TisJobType.TRACE_START:
				if (omsSpecificError == 33029)
				{
					return LogError("BL_DEBUG_TRACEJOB_IS_DEFECT", DisplayStrategy.ShowProblemView, null, parameters);
				}
				if (omsSpecificError == 32795)
				{
					return LogError("BL_DEBUG_TRACE_PORT_IN_USE", DisplayStrategy.ShowProblemView, null, parameters);
				}
				break;
			case TisJobType.WATCH_JOB:
				switch (omsSpecificError)
				{
				case 33027:
					return LogError("BL_DEBUG_WATCHJOB_ABORTED_BLOCK", DisplayStrategy.OpenLastEditor, null, parameters);
				case 33028:
					return LogError("BL_DEBUG_WATCHJOB_ABORTED_SIGNATURE", DisplayStrategy.OpenLastEditor, null, parameters);
				case 32791:
					return LogError("BL_DEBUG_BLOCK_ALREADY_WATCHED", DisplayStrategy.ShowProblemViewInSimOnly);
				}
				break;
			}
			switch (omsSpecificError)
			{
			case 32779:
			case 32780:
			case 32781:
			case 32782:
			case 32783:
				return LogError("BL_DEBUG_INSUFFICIENT_RESOURCES", DisplayStrategy.ShowProblemView, "BL_DEBUG_INSUFFICIENT_RESOURCES_TITLE");
			case 33024:
				return LogError("BL_DEBUG_JOB_CANNOT_BE_INSTALLED_IN_SYNCUP", DisplayStrategy.OpenLastEditor);
			case 32788:
				return LogError("BL_DEBUG_NO_HWCONFIG", DisplayStrategy.OpenLastEditor);
			case 33027:
			case 33028:
				return LogError("BL_DEBUG_JOB_ABORTED", DisplayStrategy.ShowFeedback);
			default:
				// Null tells LogOmsError to fall back to LogGenericOMSpError.
				return null;
			}
		}

		private IMessageCell LogGenericOMSpError(long omsCompleteCode)
		{
			if (omsCompleteCode == 0)
			{
				return null;
			}
			// The cast keeps the low 32 bits. Category is bits 32 to 39 and subsystem is bits 40
			// to 46. For example, category 1 with low bits 32769 gives combinedCode (1 << 16) |
			// 32769 = 98305.
			int code = (int)omsCompleteCode;
			int category = (int)((omsCompleteCode >> 32) & 0xFF);
			int subsystem = (int)((omsCompleteCode >> 40) & 0x7F);
			int combinedCode = (category << 16) | (code & 0xFFFFFF);
			if (category == 1 && code == 32769 && combinedCode == 98305)
			{
				return m_feedbackContext.Log("FeedbackBlocklogic", "BL_DEBUG_ENABLEPQ_ERROR_S71200", DisplayStrategy.OpenLastEditor);
			}
			// These checks compare only the low 16 bits of the code, so the upper bits of the low
			// word are ignored here.
			if (category == 0 && ((code & 0xFFFF) == 65403 || (code & 0xFFFF) == 65305))
			{
				return m_feedbackContext.Log("FeedbackBlocklogic", "BL_STORE_INACTIVE", DisplayStrategy.OpenLastEditor);
			}
			if (category == 0 && (code & 0xFFFF) == 65023 && subsystem == 81)
			{
				return m_feedbackContext.Log("FeedbackBlocklogic", "BL_DEBUG_TRY_AGAIN", DisplayStrategy.OpenLastEditor);
			}
			if (category == 32 && subsystem == 70)
			{
				return m_feedbackContext.Log("FeedbackBlocklogic", "BL_MEMORYCARD_WRITE_PROTECTED", DisplayStrategy.ShowFeedback);
			}
			if (category == 32 && subsystem == 71)
			{
				return m_feedbackContext.Log("FeedbackBlocklogic", "BL_MEMORYCARD_FULL", DisplayStrategy.ShowFeedback);
			}
			// Subsystem 45 with category 0 logs a hex internal error, then a "141" message with
			// the fixed key "229376", and returns that second cell.
			if (category == 0 && subsystem == 45)
			{
				DisplayStrategy displayStrategy = DisplayStrategy.ShowFeedback;
				IMessageCell messageCell = m_feedbackContext.Log("FeedbackBlocklogic", "BL_INT_ERROR", displayStrategy, new MessageCellParameters(null, $"0x{omsCompleteCode:X}"));
				IMessageCell messageCell2 = m_feedbackContext.Log("141", "229376", displayStrategy, null, null, messageCell);
				return messageCell2;
			}
			// Subsystems 16, 17 and 21 are reported as a lost connection. The check runs only
			// after the category-specific cases above have not matched.
			switch (subsystem)
			{
			case 17:
			case 21:
			case 16:
				return m_feedbackContext.Log("FeedbackBlocklogic", "BL_DEBUG_CONN_LOSS", DisplayStrategy.OpenLastEditor);
			}
			IMessageCell messageCell3 = LogInternalError($"0x{omsCompleteCode:X}");
			// First looks up combinedCode in message set "141". If that gives null, it logs key
			// "999999" and then the generic OMS message, passing each new cell to the next call.
			IMessageCell messageCell4 = m_feedbackContext.Log("141", combinedCode.ToString(), DisplayStrategy.ShowFeedback, null, null, messageCell3);
			if (messageCell4 == null)
			{
				messageCell4 = m_feedbackContext.Log("141", "999999", DisplayStrategy.ShowFeedback, null, null, messageCell3);
				// ORing with -65536 sets the upper 16 bits to ones, so a low word of 0x1234
				// becomes 0xFFFF1234 before it is cast to the OMS error code enum.
				messageCell4 = m_feedbackContext.Log("FeedbackBlocklogic", "BL_DEBUG_OMS_ERROR", DisplayStrategy.ShowFeedback, new MessageCellParameters(null, $"0x{omsCompleteCode:X}", (OMSP.ErrorCode)(code | -65536)), null, messageCell4);
			}
			return messageCell4;
		}

		public IMessageCell LogInternalError(string internalError)
		{
			return m_feedbackContext.Log("FeedbackBlocklogic", "BL_INT_ERROR", DisplayStrategy.ShowFeedback, new MessageCellParameters(null, internalError));
		}

		public IMessageCell LogError(string messageId, DisplayStrategy displayStrategy = DisplayStrategy.None, string titleId = null, params string[] messageCellParameters)
		{
			// Clearing the title when there is none keeps a title set by an earlier LogError call
			// from carrying over to this message.
			if (!string.IsNullOrEmpty(titleId))
			{
				m_feedbackContext.SetTitle(titleId, typeof(FeedbackBlocklogic));
			}
			else
			{
				m_feedbackContext.TitleMultiLanguageString = new Siemens.Automation.Basics.MultiLanguageString(string.Empty);
			}
			// Array covariance lets the string array be handed on as an object array, so its
			// elements go through as separate cell parameters.
			object[] cellParameters = messageCellParameters;
			return m_feedbackContext.Log("FeedbackBlocklogic", messageId, displayStrategy, new MessageCellParameters(null, cellParameters));
		}
	}
}
