using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Server.ConsistencyCheckExtension;

namespace Siemens.Welrator.Safety.OpcUa.Server.Integration
{
  /// <summary>
  /// F-specific extensions that the OPC UA server uses during compilation and consistency checking.
  /// </summary>
  public interface IOpcServerExtension
  {
    /// <summary>
    /// Gets F-specific extensions for OPC UA server compilation.
    /// </summary>
    IOpcUaServerCompileExtension GetCompileExtension(string controllerId);

    /// <summary>
    /// Gets F-specific extensions for OPC UA server consistency check.
    /// </summary>
    IOpcUaServerConsistencyCheckExtension GetConsistencyCheckExtension(string controllerId);
  }
}
