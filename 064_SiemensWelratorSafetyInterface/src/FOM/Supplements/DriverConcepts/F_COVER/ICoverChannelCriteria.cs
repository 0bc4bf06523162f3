using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

/// <summary>
/// Interface for the storage container of a cover criteria of a channel.
/// </summary>
public interface ICoverChannelCriteria : IEquatable<ICoverChannelCriteria>
{
  /// <summary>
  /// The <see cref="DataType" /> of the channel.
  /// </summary>
  ProfisafeDataType DataType { get; }

  /// <summary>
  /// The <see cref="Direction" /> the channel is in.
  /// </summary>
  Direction Direction { get; }

  /// <summary>
  /// The channel number of the channel in its direction.
  /// </summary>
  uint ChannelNumberOfMyDirection { get; }

  /// <summary>
  /// The number of the bits occupied by the channel in the Profisafe data.
  /// </summary> 
  uint BitLength { get; }

  /// <summary>
  /// The number of sub channels of the channel.
  /// </summary>
  uint SubChannelCount { get; }

  /// <summary>
  /// Cover criteria which can be derived from channel, module and input or output.
  /// </summary>
  ICoverCriteria CoverCriteria { get; }

  /// <summary>
  /// If a q analog convert driver is needed to convert the "Q-Integrated" DataType 
  /// into the "Q-Analog" DataType
  /// </summary>
  bool QAnalogConvertNeeded { get; }
}
