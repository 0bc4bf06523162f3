namespace Siemens.Welrator.Safety.UI.SafetyModeTimer
{
    public class DeactivatedSafetyModeTimerChangedEventArgs : System.EventArgs
    {
    }
}
