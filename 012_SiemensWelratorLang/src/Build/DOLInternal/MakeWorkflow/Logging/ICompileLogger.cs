namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging
{
    /// <summary>
    /// Logs the compile messages of one block below the block's entry in the make's message list.
    /// </summary>
    public interface ICompileLogger : Siemens.Automation.CommonServices.IFeedbackContext
    {
        /// <summary>
        /// Logs the final result of the block's compile.
        /// </summary>
        void LogResult(string messageId, object[] parameters = null);

        /// <summary>
        /// Logs a message of the given service below the block's entry.
        /// </summary>
        void LogMessage(string serviceId, string messageId, params object[] parameters);
    }
}
