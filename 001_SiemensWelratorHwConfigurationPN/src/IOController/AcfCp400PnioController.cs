/*
 * Decides whether a PROFINET IO controller on a CP400 CPU may create a master system, and keeps
 * the CPU's PnIoOperatingMode attribute in step with the controller role. CanCreateMastersystem
 * asks the parent CP, through a generic method call, whether the CPU fits an interface submodule.
 * GenericMethodDisconnectFromMastersystem runs the base disconnect and then lowers the CPU's
 * operating mode. MethodConsistencyCheck reports an error when a controller linked to a master
 * system sits on a CPU whose mode is not Controller. Outside check mode, the disconnect wraps its
 * work in an action cache that is activated and then deactivated.
 */
using System;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.PNFunctions.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Methods = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using AttributeNames = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeNames;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController
{
    /// <summary>
    /// AcfControllerBase-derived class for CP400 CPUs.
    /// </summary>
    [AcfAttribute("AcfCp400PnioController", 10, 5, 0, 0)]
    public class AcfCp400PnioController : AcfPnIOControllerBase
    {
        /// <summary>
        /// To be used by AcF dll-Loader (ConfigObjectHostInserter.cs)
        /// </summary>
        /// <param name="acfInfo"></param>
        public AcfCp400PnioController(IAcfInfo acfInfo) : base(acfInfo) { }

        /// <summary>
        /// Additional checks for PN controllers 
        /// </summary>
        /// <param name="controller">CSub</param>
        /// <returns></returns>
        public override bool CanCreateMastersystem(IConfigObject controller)
        {
            // A null controller is a caller error and throws instead of returning false.
            if (controller == null) { throw new ArgumentNullException("controller"); }
            // Check if the CPU is appropriate for this type of controller
            IMethodData checkForAppropriateCPU = controller.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            checkForAppropriateCPU.Name = Methods.CheckForAppropriateCPU.Name;
            // The purpose argument tells the CPU-side method that the request concerns an
            // interface submodule.
            checkForAppropriateCPU.Arguments[Methods.CheckForAppropriateCPU.PurposeKeys.Purpose] =
                    Methods.CheckForAppropriateCPU.PurposeValues.InterfaceSubModule;

            // Creation is refused only when CallMethod succeeds and its ReturnValue is false. If
            // the call returns false, ReturnValue is never read and creation is allowed.
            if (
                // Check if real this method exist
                NavigationUtilities.GetCPFromSubDeviceItem(controller).BaseActions.CallMethod(checkForAppropriateCPU) && 
                !(bool)checkForAppropriateCPU.ReturnValue)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Disconnects the controller from its mastersystem and resets the IO operating mode of the CPU
        /// when the method is not called in check mode.
        /// </summary>
        /// <param name="data">Methoddata of the disconnect method.</param>
        protected override void GenericMethodDisconnectFromMastersystem(IMethodData data)
        {
            if (data == null)
            {
                return;
            }

            // In check mode the method only runs the base disconnect, with no action cache and no
            // attribute changes.
            bool check = Common.Utility.GetParameter<bool>(data, "Check");
            // use the action cache when the method is called not in check mode
            const bool useActionCacheIsTrue = false;
            // The value stays false in check mode, so the deactivation call below is never reached
            // with a cache that was not activated.
            bool currentUseActionCache = useActionCacheIsTrue;
            if (!check)
            {
                // The returned value is handed back to DeactivateActionCache, so that call can
                // restore the cache state found before this method.
                currentUseActionCache = GeneralUtilities.ActivateActionCache(data.ConfigObject.HwcnBasicsFacade.WorkingContext);
            }

            // The base disconnect runs before the operating mode changes, so the mode is adjusted
            // only after the controller has left its master system.
            base.GenericMethodDisconnectFromMastersystem(data);
            if (!check)
            {
                // The CPU is the controller's Parent link.
                IConfigBase cpu = ((IConfigObject)data.ConfigObject).LinkAccess.GetLinkedObject((int)DeviceItemData.Parent);
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                // A missing attribute reads as Controller, so a CPU without the attribute is set
                // to None. The mapping is Controller to None and ControllerWithIODevice to
                // IODevice. Any other value is left unchanged.
                AttributeValues.PnIoOperatingMode operatingMode =
                    (AttributeValues.PnIoOperatingMode)(int)(((IConfigObject)cpu).AttributeAccess.GetAnyAttribute<uint>(
                    AttributeNames.PnIoOperatingMode, attributeAccessCode,
                    (uint)AttributeValues.PnIoOperatingMode.Controller));

                // the CPU is no longer an IO controller
                if (operatingMode == AttributeValues.PnIoOperatingMode.Controller)
                {
                    ((IConfigObject)cpu).AttributeAccess.SetAnyAttribute<uint>(
                        AttributeNames.PnIoOperatingMode, (uint)AttributeValues.PnIoOperatingMode.None);
                }
                else if (operatingMode == AttributeValues.PnIoOperatingMode.ControllerWithIODevice)
                {
                    ((IConfigObject)cpu).AttributeAccess.SetAnyAttribute<uint>(
                        AttributeNames.PnIoOperatingMode, (uint)AttributeValues.PnIoOperatingMode.IODevice);
                }
                // Deactivation comes after the attribute writes, so those writes go through the
                // cache.
                GeneralUtilities.DeactivateActionCache(data.ConfigObject.HwcnBasicsFacade.WorkingContext, currentUseActionCache);
            }
        }

        protected override void MethodConsistencyCheck(IMethodData methodData)
        {
            if (methodData == null) { return; }
            // With AdditionalMessages set, the method returns before the base check as well, so
            // neither check produces messages.
            if (methodData.ConfigObject.OperationalMode.HasFlag(HwcnBasicsFacade.OperationalModeFlags.AdditionalMessages)) { return; }

            IConfigObject configObject = methodData.ConfigObject;
            // The base check runs first, and this method only adds the operating-mode error on top
            // of it.
            base.MethodConsistencyCheck(methodData);

            // Only a controller linked to a master system needs its CPU in Controller mode.
            if (configObject.LinkAccess.GetLinkedObject((int)DeviceItemData.MasterToMastersystem) != null)
            {
                // This cast requires consistency-check calls to pass ICheckConsistencyMethodData.
                ICheckConsistencyMethodData concMethodData = (ICheckConsistencyMethodData)methodData;

                IConfigBase cpu = configObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Parent);

                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                // A missing attribute defaults to Controller and so raises no error. For example,
                // a CPU in ControllerWithIODevice mode (not equal to Controller) is reported.
                if (((IConfigObject)cpu).AttributeAccess.GetAnyAttribute<uint>(
                    AttributeNames.PnIoOperatingMode, attributeAccessCode,
                    (uint)AttributeValues.PnIoOperatingMode.Controller) != (uint)AttributeValues.PnIoOperatingMode.Controller)
                {
                    // The CPU's name is the only message parameter.
                    string[] messageParams = new string[] { AttributeUtilities.GetName((IConfigObject)cpu) };
                    concMethodData.Log(cpu, "PnFunctionsInterfaceSubmodulesFeedback", "CC_OPERATION_MODE_NOT_CONTROLLER",
                                              new MessageCellParameters(null, messageParams), null);
                    // The Error return code is set on the CPU, the same object the message is
                    // logged against.
                    concMethodData.SetReturnCode(cpu, ActionReturnCode.Error);
                }
            }
        }
    }
}
