using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

/// <summary>
/// Represents the collection of diverse failsafe modules and the process image addresses used by the modules.
/// </summary>
public interface IDiverseModuleBitAddresses : IEnumerable<IDiverseFModule>
{
  /// <summary>
  /// Determines if a sequence of addresses interferes with the byte arrays occupied by FModules
  /// </summary>
  /// <param name="standardBitAddress">Specified address.</param>
  /// <param name="length">Length of the sequence.</param>
  /// <returns>Returns true if the sequence of addresses interferes with the byte arrays, false otherwise.</returns>
  bool IsOverLappingWithFModule(DiverseModuleBitAddress standardBitAddress, uint length);

  /// <summary>
  /// Provides information about a specific address.
  /// </summary>
  /// <param name="address">The specific address</param>
  /// <param name="info">The information about the address</param>
  /// <returns>Returns true if the information is for a specific diverse channel, false otherwise.</returns>
  bool TryGetInfo(DiverseModuleBitAddress address, out IDiverseModuleBitAddressInfo info);

  /// <summary>
  /// Builds the diverse FBlocks based on all FCPUs
  /// </summary>
  /// <returns>FBlocks with the proper diverse fchannel, which they use</returns>
  IEnumerable<IDiverseFModule> Diversify(IEnumerable<IFModule> fModules);
}
