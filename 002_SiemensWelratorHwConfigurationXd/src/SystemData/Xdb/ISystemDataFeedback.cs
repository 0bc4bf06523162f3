namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb
{
    /// <summary>
    /// Receives the messages of a system data (XDB) generation.
    /// </summary>
    public interface ISystemDataFeedback
    {
        /// <summary>Logs the message of the feedback service with its parameters.</summary>
        void LogEx(string feedbackServiceId, string messageId, object[] parameters);
    }
}
