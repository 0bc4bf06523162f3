namespace Siemens.TechTrace.Editor.Interfaces.Strategy._Enums
{
    /// <summary>The result of an operation of a trace device on several objects.</summary>
    public enum TraceDeviceResult
    {
        Successful,
        Unsuccessful,
        Cancel
    }
}
