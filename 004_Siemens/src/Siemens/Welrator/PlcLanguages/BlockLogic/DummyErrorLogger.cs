/*
 * Implements IErrorLogger without doing anything. Every LogError overload, ChildErrorReport, Reset
 * and AddLocationNavigator returns at once, and nothing is recorded. The settable properties only
 * keep whatever is assigned to them; nothing in this class reads them.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public class DummyErrorLogger : IErrorLogger
    {
        /// <summary>
        /// Handlers passed to add are discarded, so SetError is never raised and remove has nothing
        /// to undo.
        /// </summary>
        public event Siemens.Welrator.PlcLanguages.PLInterface.ErrReportIncremental SetError
        {
            add
            {
            }
            remove
            {
            }
        }

        /// <summary>
        /// ErrorMessages and EventArgs are get-only auto-properties that are never assigned here,
        /// so both read as null.
        /// </summary>
        public Siemens.Welrator.PlcLanguages.PLInterface.LanguageEventArgs[] ErrorMessages { get; }

        public Siemens.Automation.CommonServices.DisplayStrategy ErrorDisplayStrategy { get; set; }

        public System.Collections.Generic.IList<Siemens.Welrator.PlcLanguages.PLInterface.LanguageEventArgs> EventArgs { get; }

        public Siemens.Automation.CommonServices.IFeedbackContext FeedbackContext { get; set; }

        public Siemens.Automation.CommonServices.IFeedbackContext GeneralFeedbackContext { get; set; }

        public string ServicId { get; set; }

        public void LogError(int uid, BlockLogicError blockLogicError, params object[] err_args)
        {
        }

        public void LogError(int uid, int err_num, params object[] err_args)
        {
        }

        public void LogError(string messageId, params object[] err_args)
        {
        }

        public void LogError(int uid, string messageId, params object[] err_args)
        {
        }

        public void ChildErrorReport(Siemens.Welrator.PlcLanguages.PLInterface.LanguageEventArgs e)
        {
        }

        public void LogError(Siemens.Welrator.PlcLanguages.PLInterface.ErrorInfo errorInfo)
        {
        }

        public void Reset()
        {
        }

        public void AddLocationNavigator(IBlock codeBlock, int netId)
        {
        }
    }
}
