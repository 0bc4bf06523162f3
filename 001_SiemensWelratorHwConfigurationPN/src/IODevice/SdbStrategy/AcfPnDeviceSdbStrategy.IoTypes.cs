namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.AcfExtensions;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
    using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.SubslotDataCreator;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy.Logging;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// ACF for SDB handling.
    /// In addition to the device and the standard stuff, we need to handle DAPs and modules, where
    /// virtual submodules can be partly included.
    /// Therefore the SDB BLOCK_PRMs:
    /// - Device Level PRM
    /// - Module Level PRM
    /// - Submodule Level PRM
    /// - IO Level PRM
    /// </summary>
    internal partial class AcfPnDeviceSdbStrategy : AcfBase, IPnDeviceSdbStrategy
                                           , IPnDeviceUploadStrategyScopeExtension
                                           , ISubslotDataCreatorHelper
    {
        /// <summary>
        /// Indicates whether the given module is an output module.
        /// </summary>
        /// <param name="cfgBase">Module in question</param>
        /// <returns>Returns true if the module is an output module</returns>
        internal static bool IsOutputAddress(IConfigObject cfgBase)
        {
            // A null module counts as not an output module, and so does a missing or unreadable
            // IoType attribute, because it falls back to 0.
            if ((cfgBase != null) && (cfgBase.AttributeAccess.GetAnyAttribute<int>(AttributeNamesPnIo.IoType, new AttributeAccessCode(), 0) == (int)AttributeValues.IoType.Output))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A module is mixed only when at least one submodule is Input and at least one is Output.
        /// An empty list is never mixed.
        /// </summary>
        private bool IsMixedModule(IList<IConfigBase> submodules)
        {
            return (this.IsContainsIoType(submodules, AttributeValues.IoType.Input) && this.IsContainsIoType(submodules, AttributeValues.IoType.Output));
        }

        private bool IsContainsIoType(IEnumerable<IConfigBase> objects, AttributeValues.IoType id)
        {
            foreach (IConfigBase config in objects)
            {
                // A submodule without the IoType attribute reads as 0 and only matches an IoType
                // whose value is 0.
                if ((int)id == config.AttributeAccess.GetAnyAttribute<int>(AttributeNamesPnIo.IoType, new AttributeAccessCode(), 0))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// The preference is read from the CPU/CP linked as Controller, not from the device.
        /// Without that link the answer is false and the case is logged.
        /// </summary>
        bool IsInputAddressPreferredAsDiagAddress()
        {
            // get attribute from containing CPU/CP
            IConfigObject headmodule = this.controllerInterfaceSubmodule.LinkAccess.GetLinkedObject((int)DeviceItemBaseData.Controller);
            if (headmodule == null)
            {
                AddressTableEventSource.Logger.InputAddressPreferredAsDiagAddress("controllerHeadmodule");
                return false;
            }
            var isRead = new AttributeAccessCode();
            var value = headmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNamesPnIo.PnInputAddressAsDiagAddress, isRead);
            // Both conditions must hold. A nonzero value from a failed read does not count, and
            // neither does a read that succeeds with 0.
            return value != 0 && isRead.IsOkay;
        }

        /// <summary>
        /// Returns false and logs when no S7 controller target can be found for the module, so the
        /// 4100 check only runs against a real CPU.
        /// </summary>
        bool CheckAddressRequiredFor4100CPU(ICoreObject module)
        {
            Debug.Assert(module != null);
            ICoreObject s7ControllerTarget = this.GetS7ControllerTarget(module);
            if (s7ControllerTarget == null)
            {
                AddressTableEventSource.Logger.CheckAddressRequiredFor4100CPU("s7ControllerTarget");
                return false;
            }
            return IsDiagnosticAddressRequiredFor4100CPU(s7ControllerTarget);
        }

        private ICoreObject GetS7ControllerTarget(ICoreObject module)
        {
            ICoreObject retValue = null;

            // The facade is loaded by name from the module's working context. If the load yields
            // some other type, the "as" cast leaves hwcon null.
            IHwcnBasicsFacade hwcon = GeneralUtilities.GetWorkingContext(module.Context).DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
            ICoreObject controller = NavigationUtilities.GetControllerOfDevice(module, hwcon);

            // When the module has no controller, the result stays null and the caller treats that
            // as "not required".
            if (controller != null)
            {
                retValue = NavigationUtilities.GetCpuOfModule(controller);
            }
            return retValue;
        }

        /// <summary>
        /// Numbers for input and output differ between these enums: CrReference uses 1/2, DataType
        /// uses 1/0, and IoIdentifier uses 0/1. Do not mix them up when encoding.
        /// </summary>
        // CrReference and DataItemTypes (same values) are declared in AcfPnDeviceSdbStrategy.AddressEntries.cs.
        private enum DataType
        {
            Input = 1,
            Output = 0,
        }

        /// <summary>
        /// Submodule types according to SDB ARConfigCommonStructs.8.7.6.3.c, 
        /// HwConfigPrm_V1.6 update_1.doc, ch 7.2.2 (...stationconfiguration\ioblocks\submodule\submoduletype): NO_DATA[0],IP_DATA[1],OP_DATA[2],IOP_DATA[3]
        /// </summary>
        private enum SubmoduleType
        {
            /// <summary>
            /// These values are written into the submodule type field, so they must stay 0 to 3 as
            /// listed in the summary.
            /// </summary>
            NoData = 0,
            InputData = 1,
            OutputData = 2,
            InputOutputData = 3
        }

        private enum IoIdentifier
        {
            Input = 0,
            Output = 1,
        }

        /// <summary>
        /// The length goes to a setter that changes the table entry in place through ref.
        /// </summary>
        private delegate void AddressSetter(ref AddressTableEntryStruct currentAddress, int lenght);
    }
}
