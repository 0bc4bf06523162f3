/*
 * Turns measurement-related failures into feedback messages. Connection, download-token,
 * legitimation and not-found errors each log one fixed message key through the feedback context.
 * Only the not-found message also passes DisplayStrategy.AlwaysShow. OMS errors are sorted by
 * their generic error code: code 70 is logged as the legitimation message, and every other code
 * goes to the debug feedback service tagged as a GetMeasurements job.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug.TraceMeasurements
{
	internal class MeasurementFeedbackService : IMeasurementFeedbackService
	{
		private readonly IDebugFeedbackService m_realDebugFeedbackService;
		private readonly IFeedbackContext m_realFeedbackContext;

		/// <summary>
		/// Both services are required; a null argument throws ArgumentNullException, so the log
		/// methods never meet null fields.
		/// </summary>
		public MeasurementFeedbackService(IDebugFeedbackService realDebugFeedbackService, IFeedbackContext realFeedbackContext)
		{
			if (realDebugFeedbackService == null)
			{
				throw new ArgumentNullException("realDebugFeedbackService");
			}

			if (realFeedbackContext == null)
			{
				throw new ArgumentNullException("realFeedbackContext");
			}

			m_realDebugFeedbackService = realDebugFeedbackService;
			m_realFeedbackContext = realFeedbackContext;
		}

		public IMessageCell LogConnectionError()
		{
			return m_realFeedbackContext.Log("FeedbackBlocklogic", "BL_DEBUG_MEASUREMENT_DELETION_CONNECTION_FAILURE");
		}

		public IMessageCell LogDownloadTokenError()
		{
			return m_realFeedbackContext.Log("FeedbackBlocklogic", "BL_DEBUG_MEASUREMENT_DELETION_NOT_DOWNLOAD_TOKEN");
		}

		public IMessageCell LogLegitimationError()
		{
			return m_realFeedbackContext.Log("FeedbackBlocklogic", "BL_DEBUG_MEASUREMENT_DELETION_LEGITIMATION_FAILURE");
		}

		public IMessageCell LogMeasurementNotFoundError()
		{
			return m_realFeedbackContext.Log("FeedbackBlocklogic", "BL_DEBUG_MEASUREMENT_NOT_FOUND", DisplayStrategy.AlwaysShow);
		}

		/// <summary>
		/// OmsError splits the complete code, and only its generic part picks the branch. For
		/// example, a code whose generic part is 70 returns LogLegitimationError's message cell.
		/// </summary>
		public IMessageCell LogOmsError(Int64 omsCompleteCode)
		{
			OmsError error = new OmsError(omsCompleteCode);
			if (error.GenericErrorCode == 70)
			{
				return LogLegitimationError();
			}
			else
			{
				return m_realDebugFeedbackService.LogOmsError(omsCompleteCode, TisJobType.GetMeasurements);
			}
		}
	}
}
