namespace Siemens.Welrator.Safety.UI.SafetyModeTimer
{
    /// <summary>
    /// The timer of the deactivated safety mode changed: the remaining time as the texts of its hours,
    /// minutes and seconds (empty when no timer is configured), whether a timer is configured and
    /// whether it may be restarted.
    /// </summary>
    public class DeactivatedSafetyModeTimerChangedEventArgs : System.EventArgs
    {
        public DeactivatedSafetyModeTimerChangedEventArgs(string hours, string minutes, string seconds, bool isTimerConfigured, bool isRestartEnabled)
        {
            Hours = hours;
            Minutes = minutes;
            Seconds = seconds;
            IsTimerConfigured = isTimerConfigured;
            IsRestartEnabled = isRestartEnabled;
        }

        public string Hours { get; }

        public string Minutes { get; }

        public string Seconds { get; }

        public bool IsTimerConfigured { get; }

        public bool IsRestartEnabled { get; }
    }
}
