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

        /// <summary>An entry of the kind with the text, written under the user's name.</summary>
        public LogEntryData(Siemens.Automation.CommonServices.FeedbackService.NotificationType notificationType, Siemens.Automation.Basics.MultilingualText text, string userName)
            : this(notificationType, text)
        {
            UserName = userName;
        }

        public string UserName { get; }

        /// <summary>The entry this one is written under; null for a top entry.</summary>
        public ILogEntry ParentEntry { get; set; }

        /// <summary>Where the entry leads to in the program; null for none.</summary>
        public Siemens.Automation.CommonServices.ILocationNavigator LocationNavigator { get; set; }

        public Siemens.Automation.CommonServices.FeedbackService.NotificationType NotificationType { get; }

        public Siemens.Automation.Basics.MultilingualText Text { get; }
    }
}
