// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.PublicDomainObjects interface IOpcUaMapping: the
// mapping of an OPC UA node to what it stands for in the controller.
namespace OpcUa.Itf.Interfaces.PublicDomainObjects
{
    public interface IOpcUaMapping
    {
        /// <summary>The mapping as text (e.g. the symbolic tag the node stands for).</summary>
        string Value { get; }
    }
}
