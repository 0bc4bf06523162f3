namespace Siemens.Welrator.AlarmServices.Constants
{
    /// <summary>The names of the system's alarm classes: the one whose alarms are acknowledged, then the one whose are not.</summary>
    public static class AlarmClassConstants
    {
        public static readonly string[] Names = { "Acknowledgement", "No Acknowledgement" };
    }
}
