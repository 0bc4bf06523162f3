namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// The safety mode of the program changed: whether it can be deactivated now.
    /// </summary>
    public class SafetyModeChangedEventArgs : System.EventArgs
    {
        public SafetyModeChangedEventArgs(bool canDeactivateSafetyMode)
        {
            CanDeactivateSafetyMode = canDeactivateSafetyMode;
        }

        public bool CanDeactivateSafetyMode { get; }
    }
}
