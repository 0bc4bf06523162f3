namespace Siemens.Welrator.Safety.UI
{
    public class SafetyModeChangedEventArgs : System.EventArgs
    {
    }
}
