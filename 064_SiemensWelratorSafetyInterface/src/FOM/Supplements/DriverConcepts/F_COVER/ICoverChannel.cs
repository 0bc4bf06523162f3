using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

/// <summary>
/// Cover channel represents a regular fail-safe channel, which is owned by cover module.
/// </summary>
public interface ICoverChannel : ICoverHardwareEntity
{
  /// <summary>
  /// The regular fail-safe channel which is mapped by <see cref="ICoverChannel" />.
  /// </summary>
  IFChannelCore Channel { get; }

  /// <summary>
  /// The cover module to which this <see cref="ICoverChannel" /> belongs to.
  /// </summary>
  ICoverModule CoverModule { get; }

  /// <summary>
  /// Provides whether this <see cref="ICoverChannel" /> has any channel driver schema at all.
  /// </summary>
  bool HasSchema { get; }

  /// <summary>
  /// The channel driver schema for this cover channel.
  /// </summary>
  IChannelDriverSchema Schema { get; }

  /// <summary>
  /// The channel driver instance for this cover channel.
  /// </summary>
  /// <remarks>If a channel driver schema exists, a corresponding instance exists too.</remarks>
  ICoverChannelInstance Instance { get; }

  /// <summary>
  /// The instance of the cover of the <see cref="ICoverModule" /> containing the channel driver instance.
  /// </summary>
  IDriverCoverInstance CoverInstance { get; }

  /// <summary>
  /// Gets channel number of <see cref="Direction" />.
  /// </summary>
  uint ChannelNumberOfMyDirection
  {
    // Only the get accessor is declared, so implementations supply the channel number in this
    // channel's own direction, as ICoverChannelCriteria.ChannelNumberOfMyDirection does.
    get;
  }

  /// <summary>
  /// Criteria about this channel independent of the schema used.
  /// </summary>
  ICoverChannelCriteria CoverChannelCriteria
  {
    // The criteria are independent of the schema, so they can be read even when HasSchema is false
    // and Schema or Instance are not available.
    get;
  }
}
