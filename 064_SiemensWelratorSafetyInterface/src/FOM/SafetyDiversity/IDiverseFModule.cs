using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;  

namespace Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

/// <summary>
/// Represents a diverse failsafe module.
/// </summary>
public interface IDiverseFModule
{
  /// <summary>
  /// Gets the channel passivation value of the diverse failsafe module.
  /// </summary>
  int ChannelPassivationSetting { get; }

  /// <summary>
  /// Gets the module qualifier value of the diverse failsafe module.
  /// </summary>
  bool HasQualifiers { get; }

  /// <summary>
  /// Gets the module crc, which is calculated based on module type and footprint version.
  /// </summary>
  uint ModuleCrc { get; }

  /// <summary>
  /// Gets a value indicating whether the diverse failsafe module supports the additional crc value via seed crc.
  /// </summary>
  bool FCrcSeedSupported { get; }

  /// <summary>
  /// Gets a value indicating whether the diverse failsafe module represents at least one input channel.
  /// </summary>
  bool HasInputChannels { get; }

  /// <summary>
  /// Gets a value indicating whether the diverse failsafe module represents at least one output channel.
  /// </summary>
  bool HasOutputChannels { get; }

  /// <summary>
  /// Gets a value indicating whether the diverse failsafe module supports or uses profisafe version v2.6 with XP.
  /// </summary>
  bool UseXp123 { get; }

  /// <summary>
  /// Gets a value indicating whether the diverse failsafe module supports or uses the diagnostic base identifier v2.6.
  /// </summary>
  bool UseBaseId { get; }

  /// <summary>
  /// Gets the list of diverse failsafe channels related to the diverse failsafe module.
  /// </summary>
  IEnumerable<IDiverseFChannel> DiverseFChannels { get; }

  /// <summary>
  /// Gets the corresponding non diverse failsafe module of the diverse failsafe module clone.
  /// </summary>
  IFModule NonDiverseFModule { get; }

  /// <summary>
  /// Gets the crc7 of all safety relevant data of the diverse failsafe module.
  /// </summary>
  uint Crc7 { get; }

  /// <summary>
  /// Gets the iput start address of the diverse failsafe module.
  /// </summary>
  uint InputStartAddress { get; }

  /// <summary>
  /// Gets the input end address of the diverse failsafe module.
  /// </summary>
  uint InputEndAddress { get; }

  /// <summary>
  /// Gets the output start address of the diverse failsafe module.
  /// </summary>
  uint OutputStartAddress { get; }

  /// <summary>
  /// Gets the output end address of the diverse failsafe module.
  /// </summary>
  uint OutputEndAddress { get; }

  /// <summary>
  /// Gets a value indicating whether the diverse failsafe module could be created in libraryProxy.
  /// </summary>
  bool IsDefect { get; }
}
