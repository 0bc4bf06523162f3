namespace Siemens.TechTrace.Editor.Model
{
    /// <summary>The attributes of a long-term trace job that takes part in a distributed trace.</summary>
    public interface ILttDistributedTraceData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        System.Guid LttDistributedTraceId { get; set; }
    }
}
