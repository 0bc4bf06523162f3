namespace Siemens.TechTrace.Editor.Interfaces.Strategy._Enums
{
    /// <summary>The online state of a trace device.</summary>
    public enum TraceDeviceOnlineState
    {
        Offline,
        TryOnline,
        Online,
        ConnectionLost
    }
}
