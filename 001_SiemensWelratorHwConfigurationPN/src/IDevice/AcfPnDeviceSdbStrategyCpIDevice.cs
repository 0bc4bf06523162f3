/*
 * An SDB strategy for an I-Device on a CP, registered through the Acf attribute and built on the
 * CPU strategy, that changes three things: how the MMC-free exchange capability is decided, which
 * submodules get address entries, and when logical address blocks are written.
 * CreateAddressEntries gets its submodules from GetSubmodulesInternal and hands each one to the
 * inherited CreateModuleSubmoduleAddressEntries. CreateRelatedEntries passes only subslots other
 * than 1 to the base class. CreateLogicalAddressBlocks runs only after the inherited Addresses
 * list has entries.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategyForDiagnosis;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;

using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{

    /// <summary>
    /// PN ACF for IDevice on CP 
    /// </summary>
    [Acf("AcfPnDeviceSdbStrategyCpIDevice",10,5)]
    internal class AcfPnDeviceSdbStrategyCpIDevice : AcfPnDeviceSdbStrategyCpu
    {
        #region constructors

        public AcfPnDeviceSdbStrategyCpIDevice(IAcfInfo acfInfo)
            : base(acfInfo)
        {

        }

        #endregion constructors
        /// <summary>
        /// The answer comes from up to four checks in a fixed order: an explicit false for
        /// PnExchangeWithoutMmcSupported, a zero PnIoExchangeWithoutMMC, the CP-level helper result
        /// unless the boolean flag read below is set, and finally the port-level helper result.
        /// </summary>
        public override bool IsExchangeWithoutMMCSupported()
        {
            AttributeAccessCode newMMCSupportedCode = new AttributeAccessCode();
            bool isNewMMCSupported = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnExchangeWithoutMmcSupported, newMMCSupportedCode, false);
            // IsOkay is what makes this first check count: an attribute that cannot be read does
            // not block, and the method goes on to the later checks.
            if (newMMCSupportedCode.IsOkay)
            {
                if (isNewMMCSupported == false) return false;
                // otherwise check the Device MMC Capability as before
            }

            // Convert.ToBoolean on a uint is true for any non-zero value, so an unset attribute
            // (default 0) returns false here, while 1 or 3 lets the check continue.
            uint ioxsControllerAndDeviceSupportMMC = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnIoExchangeWithoutMMC, newMMCSupportedCode.GetNew(), 0); // default is zero to reflect that not set is mmc relevant
            if (!Convert.ToBoolean(ioxsControllerAndDeviceSupportMMC)) return false;

            bool isFixingOfMMCIssueActive = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.FixOfRQ1757691, newMMCSupportedCode, false);

            var sdbStrategyHelper = new SdbStrategyHelper();
            // With the flag unset, a CP helper result of true or false is final; only a null
            // result falls through to the port check.
            if (!isFixingOfMMCIssueActive)
            {
                bool? resultCp = sdbStrategyHelper.IsExchangeWithoutMMCSupportedCp(interfaceSubmodule);
                if (resultCp.HasValue)
                    return resultCp.Value;
            }

            bool? resultPorts = sdbStrategyHelper.IsExchangeWithoutMMCSupportedPorts(interfaceSubmodule, controllerInterfaceSubmodule);
            // A null port result counts as not supported.
            return (resultPorts.HasValue && resultPorts.Value);
        }

        /// <summary>
        /// Virtual I-Device submodules come first, sorted by position number, then the PDEV
        /// submodules, added only when PnPdevParametrizationDecentral is above zero; the list is
        /// empty when neither source applies.
        /// </summary>
        protected override IList<IConfigBase> GetSubmodulesInternal(IConfigBase module)
        {
            var submodules = new List<IConfigBase>();

            IConfigBase virtualIDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, false);
            if (virtualIDevice != null)
                submodules.AddRange(VirtualObjectsUtility.GetVirtualSubmodulesSorted(virtualIDevice, AttributeNames.PositionNumber));
            if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnPdevParametrizationDecentral, new AttributeAccessCode(), 0) > 0)
                submodules.AddRange(IDeviceUtility.GetPnPDEVSubmodulesSortedOfIDeviceModule(interfaceSubmodule));
            return submodules;
        }

        protected override void CreateAddressEntries(IConfigObject module, bool vgaGenerationForIOXSDisabled, bool preConditionForInputAddressIsTheFirstInAddressTable)
        {
            // Read before the loop because it feeds the fallback condition below, which must see
            // the module's own addresses.
            bool isModuleWithAddress = SdbUtility.HasModuleInOutOrDiagAddress(module);
            IList<IConfigBase> submodules = GetSubmodulesInternal(module);
            foreach (IConfigBase submodule in submodules)
            {
                CreateModuleSubmoduleAddressEntries(module, submodule, vgaGenerationForIOXSDisabled, preConditionForInputAddressIsTheFirstInAddressTable);
            }
            // generation of an empty submodule will create a submodule with value zero
            if (submodules.Count == 0 && !isModuleWithAddress && !IsSharedSubmoduleExist(module.ConfigObject.CoreObject))
            {
                // A null submodule makes the base create a single module-level entry, so a module
                // with no submodules, no own addresses and no shared submodule still appears.
                CreateModuleSubmoduleAddressEntries(module, null, vgaGenerationForIOXSDisabled, preConditionForInputAddressIsTheFirstInAddressTable);
            }
        }

        /// <summary>
        /// create the related address entries that are necessary for the unplugged device
        /// </summary>
        /// <param name="module"></param>
        /// <param name="slotNumber"></param>
        /// <param name="subslotNumber"></param>
        /// <param name="inputPnFrameData"></param>
        /// <param name="outputPnFrameData"></param>
        /// <param name="inputIocrApi"></param>
        /// <param name="outputIocrApi"></param>
        public override void CreateRelatedEntries(IConfigBase module, int slotNumber, int subslotNumber, IPnFrameData inputPnFrameData, IPnFrameData outputPnFrameData, IOCRAPISubblockStruct inputIocrApi, IOCRAPISubblockStruct outputIocrApi, bool bAPDUController)
        {
            // no address entries for module subslot
            if (subslotNumber != 1)
            {
                // Subslot 2, for example, is handled by the base class; subslot 1 produces no
                // entries at all.
                base.CreateRelatedEntries(module, slotNumber, subslotNumber, inputPnFrameData, outputPnFrameData, inputIocrApi, outputIocrApi, bAPDUController);
            }
        }
        /// <summary>
        /// Returns false and writes nothing when no addresses were collected; otherwise the MAP
        /// entry is written before the station proxy entry, and module must be an IConfigObject for
        /// the casts to succeed.
        /// </summary>
        protected override bool CreateLogicalAddressBlocks(object module, bool preConditionForInputAddressIsTheFirstInAddressTable)
        {
            if (Addresses.Count == 0) return false;
            CreateMAPAddressEntry((IConfigObject)module, preConditionForInputAddressIsTheFirstInAddressTable);
            CreateStationProxyAddressEntry((IConfigObject)module);
            return true;
        }
    }
}
