namespace Siemens.TechTrace.Editor.Interfaces.Presentation
{
    /// <summary>What the x-axis of a trace shows.</summary>
    public enum XAxisMode
    {
        Index,
        AbsoluteTime,
        Difference,
        Cycle,
        Relative,
        SystemTime
    }
}
