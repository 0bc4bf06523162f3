using OpcUa.Itf.Interfaces.ProductExtension.Server.MappingExtension;

namespace Siemens.Welrator.Safety.OpcUa.Server.SafetySpecificMapping
{
  /// <summary>
  /// External interface of the safety extension for OPC UA mapping. Provides all OPC UA compatible asset objects.
  /// </summary>
  public interface IMappingExtension
  {
    /// <summary>
    /// The serializer writes safety mapping data and the parser reads it back.
    /// </summary>
    IOpcMappingSerializer GetMappingSerializer();
    IOpcMappingParser GetMappingParser();
  }
}
