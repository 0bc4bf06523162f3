using System;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Provides methods and properties to access CFC SW unit signature sub channels.
  /// </summary>
  public interface IFSubChannels
  {
    /// <summary>Gets the number of subchannel identifiers wit range [0 .. SubChannelCount-1]</summary>
    uint SubChannelCount { get; }

    /// <summary>
    /// Determines whether a specified sub channel identifier is activated.
    /// </summary>
    /// <param name="subchannel">subChannelIdentifier within range [0 .. SubChannelCount-1] </param>
    /// <returns>True if subChannelIdentifier is activated; otherwise false.</returns>
    bool SubChannelIsActivated(uint subchannel);

    /// <summary>
    /// Determines whether the sub channel identifier of a specified bit address is activated
    /// </summary>
    /// <param name="bitAddress">The bit address.</param>
    /// <returns>True if the sub channel identifier of the byte address is activated.</returns>
    bool SubChannelOfBitAddressIsActivated(uint bitAddress);

    /// <summary>
    /// Gets the sub channel identifier of a specified bit address
    /// </summary>
    /// <param name="bitAddress">The bit channel.</param>
    /// <returns>The sub channel identifier of the bit address.</returns>
    /// <exception cref="System.ArgumentException"></exception>
    /// <exception cref="System.InvalidOperationException"></exception>
    byte SubChannelOfBitAddress(uint bitAddress);

    /// <summary>
    /// Determines whether all sub channels are activated
    /// </summary>
    /// <returns>True if all sub channels are activated.</returns>
    bool AllSubChannelsAreActivated {get;}

    /// <summary>
    /// Determines whether any sub channels are activated.
    /// </summary>
    /// <returns>True if any sub channels are activated.</returns>
    bool AnySubChannelsIsActivated { get; }
  }
}
