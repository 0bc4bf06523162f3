namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>The online state of the device a strategy serves.</summary>
    public interface ITraceDeviceStrategyOnlineState
    {
        Siemens.TechTrace.Editor.Interfaces.Strategy._Enums.TraceDeviceOnlineState OnlineState { get; }
        event System.EventHandler OnlineStateChanged;
    }
}
