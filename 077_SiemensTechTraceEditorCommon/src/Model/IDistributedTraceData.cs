namespace Siemens.TechTrace.Editor.Model
{
    public interface IDistributedTraceData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        System.Guid DistributedTraceId { get; set; }
        ushort Port { get; set; }
    }
}
