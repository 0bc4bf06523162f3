namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>A trace job that reactivates itself on the device after each recording.</summary>
    public interface ITraceDeviceJobReactivate
    {
        bool ReactivateMode { get; set; }
    }
}
