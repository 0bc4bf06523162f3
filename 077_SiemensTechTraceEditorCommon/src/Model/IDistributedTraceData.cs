namespace Siemens.TechTrace.Editor.Model
{
    /// <summary>The attributes of a trace job that takes part in a distributed trace.</summary>
    public interface IDistributedTraceData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        System.Guid DistributedTraceId { get; set; }
        ushort Port { get; set; }
    }
}
