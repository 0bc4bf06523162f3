namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>Where the properties of a device logic are shown: the tab and node of the property view.</summary>
    public interface ITraceDeviceLogicInfo
    {
        string PvcTabId { get; }
        string PvcNodeId { get; }
    }
}
