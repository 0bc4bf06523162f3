/*
 * Logs debug errors from several sources and returns the message cell for each one.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.TisServer;
using TisJobType = Siemens.Welrator.PlcLanguages.TisServer.TisJobType;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    public interface IDebugFeedbackService
    {
        /// <summary>
        /// The error code defaults to 0 and the job type to Undef, so callers can pass just the
        /// result.
        /// </summary>
        IMessageCell LogTisResult(TisResult tisResult, long errorCode = 0, TisJobType jobType = TisJobType.Undef, params string[] parameters);
        IMessageCell LogOmsError(long omsCompleteCode, TisJobType jobType = TisJobType.Undef, params string[] parameters);
        IMessageCell LogOamError(int oamError);
        IMessageCell LogInternalError(string internalError);
        /// <summary>
        /// If no title ID is given, null is passed and the summary-preferred display strategy is
        /// used.
        /// </summary>
        IMessageCell LogError(string messageId, DisplayStrategy displayStrategy = DisplayStrategy.preferSummary, string titleId = null, params string[] messageCellParameters);
    }
}
