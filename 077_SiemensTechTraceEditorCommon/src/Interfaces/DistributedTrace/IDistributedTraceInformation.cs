namespace Siemens.TechTrace.Editor.Interfaces.DistributedTrace
{
    /// <summary>How a record takes part in a distributed trace: the trace's id, and the port and network interface its devices meet on.</summary>
    public interface IDistributedTraceInformation
    {
        string DistributedTraceId { get; set; }
        int DistributedTracePort { get; set; }
        string NetworkInterfaceAddress { get; set; }
    }
}
