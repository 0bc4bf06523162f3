namespace Siemens.TechTrace.Editor.Interfaces.DistributedTrace
{
    /// <summary>How a record takes part in a distributed trace: the trace's id, and the port and network interface its devices meet on.</summary>
    public interface IDistributedTraceInformation
    {
        System.Guid DistributedTraceId { get; set; }
        ushort DistributedTracePort { get; set; }
        ushort NetworkInterfaceAddress { get; set; }
    }
}
