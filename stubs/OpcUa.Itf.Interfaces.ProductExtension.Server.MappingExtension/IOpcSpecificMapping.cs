// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.ProductExtension.Server.MappingExtension interface IOpcSpecificMapping.
namespace OpcUa.Itf.Interfaces.ProductExtension.Server.MappingExtension
{
    public interface IOpcSpecificMapping
    {
        /// <summary>Whether the mapped data is evaluated locally (not connected to the controller).</summary>
        bool IsLocalDataRepresentation { get; }
    }
}
