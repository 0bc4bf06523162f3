namespace Siemens.TechTrace.Editor.Model
{
    public interface IDistributedTraceData
    {
        string DistributedTraceId { get; set; }
        int Port { get; set; }
    }
}
