namespace Siemens.Welrator.AlarmServices.EventArgs
{
    /// <summary>The data of a change of an alarm object (an alarm class's name, acknowledgement or priority).</summary>
    public class AlarmEventArgs : System.EventArgs
    {
    }
}
