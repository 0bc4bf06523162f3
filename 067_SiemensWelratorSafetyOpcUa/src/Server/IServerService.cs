using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI;
using Siemens.Welrator.Safety.OpcUa.Server.Compile;
using Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
  /// <summary>
  /// Entry point of the safety OPC UA server part for creating, updating and removing providers and
  /// their checks.
  /// </summary>
  public interface IServerService
  {
    IFOpcUaProvider CreateProvider(IFCpu fCpu, IProviderData providerData);
    void RemoveSafety(IFCpu fCpu);
    void RemoveProviders(IEnumerable<IFOpcUaProvider> providers);
    /// <summary>
    /// Only the providers passed as valid keep their system blocks.
    /// </summary>
    void RemoveSystemBlocks(IFCpu fCpu, IEnumerable<IFOpcUaProvider> validProviders);
    void UpdateUdtUsage(IFOpcUaProvider provider);
    /// <summary>
    /// The compile ids passed in select which compile runs are active for this controller.
    /// </summary>
    IOpcUaServerCompileExtension GetCompileExtension(string controllerId, HashSet<string> activeCompileIds);

    /// <summary>
    /// Access to the consistency checks for use in the frame work folder as long binding as symbols might not be
    /// loaded. When using the generic for F-specific installation a late binding is possible.
    /// </summary>
    ISafetyServerConsistencyCheck CreateConsistencyCheck(string controllerId);
    /// <summary>
    /// Overload for callers that already hold the F-CPU object rather than its controller id.
    /// </summary>
    ISafetyServerConsistencyCheck CreateConsistencyCheck(IFCpu fCpu);

    IUiFactory UiFactory { get; }

    ICommandProcessor CommandProcessor { get; }

    IFailsafeObjectFactory FailsafeObjectFactory { get; }
  }
}
