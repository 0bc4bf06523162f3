// Stands in for the host framework's Siemens.Automation.CommonServices.PersistentLogging class LogEntryData, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.PersistentLogging
{
    public class LogEntryData
    {
        public LogEntryData()
        {
        }

        /// <summary>An entry of the kind (error, warning ...) with the text.</summary>
        public LogEntryData(Siemens.Automation.CommonServices.FeedbackService.NotificationType notificationType, Siemens.Automation.Basics.MultilingualText text)
        {
            NotificationType = notificationType;
            Text = text;
        }

        public Siemens.Automation.CommonServices.FeedbackService.NotificationType NotificationType { get; }

        public Siemens.Automation.Basics.MultilingualText Text { get; }
    }
}
