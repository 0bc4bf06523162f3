using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

/// <summary>
/// Represents a diverse failsafe channel.
/// </summary>
public interface IDiverseFChannel
{
  /// <summary>
  /// Gets the channel number of the diverse failsafe channel.
  /// </summary>
  uint ChannelNumber { get; }

  /// <summary>
  /// Gets a value indicating whether the diverse failsafe channel represents an input channel.
  /// </summary>
  bool ChannelIsInput { get; }

  /// <summary>
  /// Gets the profisafe data type of the diverse failsafe channel.
  /// </summary>
  ProfisafeDataType ProfisafeDataType { get; }

  /// <summary>
  /// Gets the parent of the diverse failsafe channel
  /// </summary>
  IDiverseFModule DiverseFModule { get; }

  /// <summary>
  /// Gets the byte indices in the process image to access the Values of a diverse FChannel.
  /// </summary>
  IEnumerable<uint> ByteIndicesForValuesInProfisafeArray { get; }

  /// <summary>
  /// Gets the byte index in the process image to access the Qualifiers of a diverse FChannel.
  /// </summary>
  uint ByteIndexForQualifiersInProfisafeArray { get; }

  /// <summary>
  /// Gets the bit index in the process image to access the Qualifiers of a diverse FChannel.
  /// </summary>
  uint BitIndexForQualifiersInProfisafeArray { get; }
}
