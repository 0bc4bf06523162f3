using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling
{
  /// <summary>
  /// Provides additional information for Fail safe module addresses.
  /// </summary>
  internal class PeripherAddressInfo : IPeripherAddressInfo
  {
    private IFModuleAddressLogic m_AddressLogic;

        /// <summary>
        /// Gets the address logic.
        /// </summary>
        /// <value>
        /// The address logic.
        /// </value>
        private IFModuleAddressLogic AddressLogic
        {
            // The address logic is read from the module on first use and kept, so later changes to
            // FModule.AddressLogic are not seen.
            get { return m_AddressLogic ?? (m_AddressLogic = FModule.AddressLogic); }
        }

        /// <summary>
        /// Gets the f module.
        /// </summary>
        /// <value>
        /// The f module.
        /// </value>
        public IFModule FModule { get; }

                                  /// <summary>
                                  /// Start and end addresses are cached per operand area for the
                                  /// life of this instance, and a null result is cached as well.
                                  /// </summary>
                                  private readonly IDictionary<OperandRange, IFailsafeAddress> m_StartAddresses = 
                                    new Dictionary<OperandRange, IFailsafeAddress>();
                                  private readonly IDictionary<OperandRange, IFailsafeAddress> m_EndAddresses = 
                                    new Dictionary<OperandRange, IFailsafeAddress>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PeripherAddressInfo"/> class.
        /// </summary>
        /// <param name="fModule">The f module.</param>
        internal PeripherAddressInfo(IFModule fModule)
        {
            FModule = fModule;
        }

        /// <summary>
        /// Gets a value indicating whether the specified address is contained in the address range.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns>True if the address lies between start and end address of its operand range.</returns>
        public bool IsInAddressRange(IFailsafeAddress address)
    {
      if (address == null)
      {
        throw new System.ArgumentNullException("address");
      }
      OperandRange addressOperandRange = address.Range;
      // The cast needs a concrete FailsafeAddress, because the < and > operators are defined on
      // that type; any other implementation throws InvalidCastException.
      FailsafeAddress addressUnsafe = (FailsafeAddress) address;
      IFailsafeAddress startAddress = GetStartAddress(addressOperandRange);
      // The start check comes first, so the end address is looked up only for addresses at or
      // after the start.
      if (addressUnsafe < startAddress)
      {
            return false;
      }
      // The end address is cached under the operand area alone; the start address given on the
      // first call decides the cached end for all later calls.
      IFailsafeAddress endAddress = GetEndAddress(addressOperandRange, startAddress);
      if (addressUnsafe > endAddress)
      {
        return false;
      }
      return true;
    }

        /// <summary>
        /// Gets the start address.
        /// </summary>
        /// <param name="operandRange">The operand range.</param>
        /// <returns>The cached or newly determined start address.</returns>
        private IFailsafeAddress GetStartAddress(OperandRange operandRange)
    {
      IFailsafeAddress failsafeAddress1;
      if (!m_StartAddresses.TryGetValue(operandRange, out failsafeAddress1))
      {
        IFailsafeAddress startAddress = AddressLogic.GetStartAddress(operandRange);
        // Add throws on a duplicate key, so cache filling assumes no reentrant or concurrent calls
        // for the same area.
        m_StartAddresses.Add(operandRange, startAddress);
              return startAddress;
        }
      return failsafeAddress1;
    }

        /// <summary>
        /// Gets the end address.
        /// </summary>
        /// <param name="operandRange">The operand range.</param>
        /// <param name="startAddress">The start address.</param>
        /// <returns>The cached or newly determined end address.</returns>
        private IFailsafeAddress GetEndAddress(OperandRange operandRange, IFailsafeAddress startAddress)
    {
      IFailsafeAddress failsafeAddress;
      if (!m_EndAddresses.TryGetValue(operandRange, out failsafeAddress))
      {
        // The end lookup depends on the start address, so it is passed along rather than read
        // again.
        IFailsafeAddress endAddress = AddressLogic.GetEndAddress(operandRange, startAddress);
        m_EndAddresses.Add(operandRange, endAddress);
              return endAddress;
        }
      return failsafeAddress;
    }
  }
}
