namespace Siemens.TechTrace.Editor.Interfaces.Base.Core
{
    /// <summary>How far the events of a record were read from the device.</summary>
    public enum EventState
    {
        Inactive,
        Reading,
        Completed,
        Cancelled,
        Error
    }
}
