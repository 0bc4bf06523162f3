/*
 * Decides whether a device interface submodule that carries a shared module has a nonzero count of
 * IO controllers outside the project, and reports an error message when it does not. IsConsistent
 * only reads one attribute and never logs. CreateCCMessage logs and marks the error without
 * rechecking that attribute, so the two methods are independent and the caller decides when to
 * report.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Common.Check;
using Siemens.Welrator.HwConfiguration.Basics.CoreObject;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.ConsistencyCheck
{
    class ExternalIOControllerConsistencyChecker
    {
        #region Public API

        /// <summary>
        /// Returns true when there is nothing to check, that is, when there is no submodule or no
        /// shared module; only otherwise is the attribute read.
        /// </summary>
        public bool IsConsistent(ICheckConsistencyMethodData checkData, bool hasSharedModule, IConfigBase deviceInterfaceSubmodule)
        {
            if (checkData == null)
            {
                throw new ArgumentNullException("checkData");
            }

            if (deviceInterfaceSubmodule == null)
            {
                return true;
            }

            if (!hasSharedModule)
            {
                return true;
            }

            // A missing attribute falls back to 0, so a submodule without it counts as
            // inconsistent when it has a shared module.
            uint propValue = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoNumberOfAR", new AttributeAccessCode(), 0);

            return propValue != 0;
        }

        public void CreateCCMessage(ICheckConsistencyMethodData checkData, IConfigBase deviceInterfaceSubmodule)
        {
            if (checkData == null)
            {
                throw new ArgumentNullException("checkData");
            }

            if (deviceInterfaceSubmodule == null)
            {
                return;
            }

            //access the IoDevice this submodule belongs to, request sharedconnectionsource, extract name of the object, create locationnavigator

            ISharedAccessInfo sharedInfo = IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(deviceInterfaceSubmodule.CoreObject);

            string pageindex = "";
            // The single message parameter is the name of the submodule's parent object.
            object[] parameters = { AttributeUtilities.GetName(deviceInterfaceSubmodule.CoreObject.GetParent()) };

            // The page path depends on which integrated shared capable owner the submodule has; if
            // none of the three flags is set, pageindex stays empty and the navigator gets no page
            // path.
            if (sharedInfo.BelongsToIntegratedSharedCapableIODevice || sharedInfo.BelongsToIntegratedSharedCapableIDeviceDrive)
            {
                pageindex = string.Format("{0}.{1}.{2}", "AdvancedOptions", "sec_RealtimeSettingsHeader", "sec_IoCycleHeader");
            }
            else if (sharedInfo.BelongsToIntegratedSharedCapableIDevice)
            {
                pageindex = "PNOperatingModeMenu.sec_RealtimeSettingsHeader.sec_IoCycleHeader";
            }

            ILocationNavigator locationNavigator = GeneralUtilities.GetLocationNavigator((IConfigObject)deviceInterfaceSubmodule, "LogicalNet", pageindex, string.Empty, null);

            checkData.Log(deviceInterfaceSubmodule, "Hwcn-PnFunctions-SharedDeviceFeedback", "CC_IOControllersOutsideOfProjectIsZeroWithSharedModule", new MessageCellParameters(locationNavigator, parameters), "SharedIoAssignment");
            // Besides the logged message, the submodule's result is set to Error.
            checkData.SetReturnCode(deviceInterfaceSubmodule, ActionReturnCode.Error);
        }


        #endregion

    }
}
