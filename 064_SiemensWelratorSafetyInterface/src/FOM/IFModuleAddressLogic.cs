using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Used to query a module for address range related information
  /// </summary>
  public interface IFModuleAddressLogic
  {
    /// <summary>
    /// Gets the first valid address of the module for a given address range.
    /// </summary>
    IFailsafeAddress GetStartAddress(OperandRange range);

    /// <summary>
    /// Gets the first invalid address of the module for a given address range.
    /// For Fdi addresses subsequently the first valid address of the next module is calculated.
    /// </summary>
    IFailsafeAddress GetEndAddress(OperandRange range);

    /// <summary>
    /// Gets the first invalid address of the module for a given address range.
    /// For Fdi addresses the calculation is subsequently based on the given base offset.
    /// </summary>
    /// <param name="range">The range</param>
    /// <param name="baseOffset">The base offset to consider</param>
    /// <returns>Returns the first invalid address of the module for the given address range.</returns>
    IFailsafeAddress GetEndAddress(OperandRange range, IFailsafeAddress baseOffset);

    /// <summary>
    /// Gets a value indicating if there is a fail-safe channel available at the given address.
    /// </summary>
    /// <param name="address">The address to query, i.e. the input/output address of the fail-safe channel.</param>
    /// <param name="range">The address range. P/Q for local peripheral access, E/A for address translation by the user.</param>
    /// <param name="channelType">One of the supported failsafe driver channel types.</param>
    /// <param name="channelStartAddress">The first valid address of the corresponding failsafe driver channel type.</param>
    /// <returns><c>true</c> if a channel is available at the given address, otherwise <c>false</c>.</returns>
    bool GetChannelAtAddr(IFailsafeAddress address, OperandRange range, out FailsafeDriverChannelType channelType, out IFailsafeAddress channelStartAddress);

    /// <summary>
    /// Calculates the corresponding bit in the channel mask for a given DO or DI address
    /// </summary>
    /// <param name="address">The address to calculate the channelMaskBit number for</param>
    /// <param name="isInput">Address is in input or output area</param>
    /// <param name="channelMaskBitNr">The resulting channelMaskBit number</param>
    /// <returns>Flag if address is really a valid DI or DO address, meaning a supported CPU channel (directly on the CPU or on a local expansion card) or DI 16x24VDC module. Meaningless return value (false) if the DI 16x24VDC has no channel mask assigned</returns>
    bool GetChannelMaskBitNrForAddress(IFailsafeAddress address, bool isInput, out int channelMaskBitNr);

    /// <summary>
    /// Checks whether a bit is set in the InputChannel mask
    /// </summary>
    /// <returns>true if the bit is set, false otherwise</returns>
    bool IsBitSetInChannelMaskIn(int bitNr);

    /// <summary>
    /// Checks whether a bit is set in the OutputChannel mask
    /// </summary>
    /// <returns>true if the bit is set, false otherwise</returns>
    bool IsBitSetInChannelMaskOut(int bitNr);
  }
}
