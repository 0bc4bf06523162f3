using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping
{
   /// <summary>
   /// ModuleAddressLogic for classic modules.
   /// </summary>
   internal class ClassicModuleAddressLogic : ModuleAddressLogicBase
   {
      #region Construction
      /// <summary>
      /// Create a moduladdress logic for classic modules.
      /// </summary>
      /// <param name="failsafeObjectFactory">The object factory.</param>
      /// <param name="addressService">The addressservice.</param>
      /// <param name="moduleInfoCollector">The moduleinfocollector.</param>
      public ClassicModuleAddressLogic(IFailsafeObjectFactory failsafeObjectFactory, IAddressService addressService, IModuleInfoCollector moduleInfoCollector)
      : base (failsafeObjectFactory, addressService, moduleInfoCollector)
      {
      }
      #endregion

      #region IModuleAddressLogic Members

      /// <summary>
      /// Checks if the given channel is activated or not.
      /// An activated channel, is a channel, which has a parameterblock.
      /// </summary>
      /// <param name="address">The address to check.</param>
      /// <param name="moduleInfo">Module parameters.</param>
      /// <returns>Returns true, always.</returns>
      public override bool IsActivatedChannel(IFailsafeAddress address, IFailsafeModuledataInfo moduleInfo)
      {
         // Classic modules have every channel counted as activated, so both arguments are ignored,
         // including null, and no parameter block is looked up.
         return true;
      }

      #endregion

      #region base overrides
      /// <summary>
      /// Checks if the given address is within the given module address range.
      /// </summary>
      /// <param name="address">The address to check.</param>
      /// <param name="moduledataInfo">Module address range.</param>
      /// <returns>Returns true, if the given address is within the given address range, otherwise false.</returns>
      protected override bool IsAddressInModuleAddressRange(IFailsafeAddress address, IFailsafeModuledataInfo moduledataInfo)
      {
         // A missing address or module info means "not in range" rather than an exception.
         if (moduledataInfo == null || address == null)
         {
            return false;
         }

         // The direct cast throws InvalidCastException for any other IFailsafeAddress
         // implementation; it lets the comparison below use the operators of FailsafeAddress.
         FailsafeAddress fsAddress = (FailsafeAddress)address;

         IFailsafeAddress startAddress = moduledataInfo.GetStartAddress(address.Range);
         // The start is looked up by range but the end only by the input flag, so every non-input
         // range uses the output end address.
         IFailsafeAddress endAddress = moduledataInfo.GetEndAddress(this.IsInput(address.Range));
         // Both bounds are inclusive, so the start and end addresses count as inside.
         return (fsAddress >= startAddress && fsAddress <= endAddress);
      }
      /// <summary>
      /// Create a moduledata info object for a specific cpu.
      /// </summary>
      /// <param name="cpu">The cpu.</param>
      /// <returns>Returns a new module data info object.</returns>
      public override IFailsafeModuledataInfo CreateFailsafeModuledataInfo(IFCpu cpu)
      {
         if (cpu == null)
         {
            throw new ArgumentNullException("cpu");
         }

         // The cpu must also be an IFObject, otherwise the cast throws.
         ModuleDataCreationInfo creationInfo = new ModuleDataCreationInfo(((IFObject)cpu).ExtractEncapsulatedCoreObject());
         return this.CreateModuleDataInfo(creationInfo);
      }
      /// <summary>
      /// Gets if the given range is an input range or not.
      /// </summary>
      /// <param name="range">The range to check.</param>
      /// <returns>Returns true, if the given range is an input, otherwise false.</returns>
      protected override bool IsInput(OperandRange range)
      {
         // Only Input counts; every other range is treated as output.
         return range == OperandRange.Input;
      }
      /// <summary>
      /// Creates a new moduledata info object.
      /// </summary>
      /// <param name="creationInfo">The module object.</param>
      /// <returns>Returns the new module data info object.</returns>
      protected override IFailsafeModuledataInfo CreateModuleDataInfo(ModuleDataCreationInfo creationInfo)
      {
         return new FailsafeClassicModuledataInfo(this.FailsafeObjectFactory, creationInfo.CoreObject);
      }
      #endregion
   }
}
