namespace Siemens.TechTrace.Editor.Model
{
    public interface ILttDistributedTraceData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        System.Guid LttDistributedTraceId { get; set; }
    }
}
