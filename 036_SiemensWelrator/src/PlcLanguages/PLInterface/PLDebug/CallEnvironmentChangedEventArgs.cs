namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// Tells the breakpoint support that the call environment of an editor changed.
    /// </summary>
    public class CallEnvironmentChangedEventArgs : System.EventArgs
    {
    }
}
