using Siemens.Welrator.Safety.Interface.FailsafeDriverDevices.ModuleInformation;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Contains global module information for a failsafe module and corresponds to the
  /// data model defined in <see cref="IFailsafeModuleInformation"/>.
  /// </summary>
  public interface IFModuleInformation
  {
    /// <summary>
    /// Gets the channel mask IN.
    /// </summary>
    uint ChannelMaskIn { get; }

    /// <summary>
    /// Gets the channel mask OUT.
    /// </summary>
    uint ChannelMaskOut { get; }

    /// <summary>
    /// Gets the channel passivation.
    /// </summary>
    int ChannelPassivation { get; }

    /// <summary>
    /// Gets the channel passivation.
    /// </summary>
    int ChannelPassivationSupported { get; }

    /// <summary>
    /// Gets the failsafe parameter version mode (flat or nested).
    /// </summary>
    uint FParVersionMode { get; }

    /// <summary>
    /// Gets the logical adr.
    /// </summary>
    int LogicalAdr { get; }

    /// <summary>
    /// Gets the module CRC.
    /// </summary>
    int ModuleCRC { get; }

    /// <summary>
    /// Gets the module id.
    /// </summary>
    string ModuleId { get; }

    /// <summary>
    /// Gets the type of the module.
    /// </summary>
    int ModuleType { get; }

    /// <summary>
    /// Gets the monitoring time in ms.
    /// </summary>
    uint MonitoringTime { get; }

    /// <summary>
    /// Gets a value indicating whether the module uses operator acknoledgement.
    /// </summary>
    bool UsesOperatorAck { get; }

    /// <summary>
    /// Base addresses of the module's input and output areas.
    /// </summary>
    uint InputBaseAddress { get; }

    uint OutputBaseAddress { get; }
  }
}
