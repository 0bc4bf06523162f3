namespace Siemens.TechTrace.Editor.Model
{
    public interface ILttDistributedTraceData
    {
        string LttDistributedTraceId { get; set; }
    }
}
