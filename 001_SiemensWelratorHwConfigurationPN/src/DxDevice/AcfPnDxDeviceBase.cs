/*
 * Adds a consistency check and an SLC input refresh action for device configurations, but only in
 * non-temporary contexts. The consistency check starts at the controller that is the parent of the
 * checked object. It finds the virtual device by station number and has a utility fill a fresh
 * parameter object with that device's gross and net input and output frame lengths. Each length
 * and each sum is compared with a limit read from a controller attribute, with a built-in default
 * when the attribute is absent. Each exceeded limit logs its own message against the controller
 * and sets Fail, so one run can report several problems, and a sync-role check runs last.
 */
using System;

using Siemens.Automation.ObjectFrame.MultiColumnBrowser;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.MultiColumnBrowser.ItemGeneration;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.CoreObjects;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;


using Siemens.Welrator.HwConfiguration.Itf.Basics;
using Siemens.Welrator.HwConfiguration.Itf.Basics.CoreTypes;
using Siemens.Welrator.HwConfiguration.Itf.Basics.OnlineProgressDialog;
using Siemens.Welrator.HwConfiguration.Itf.Basics.PlugIns;
using Siemens.Welrator.HwConfiguration.Itf.Basics.SmartConfigAccess;


using Siemens.Welrator.HwConfiguration.ActExp.PlugIns.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeGroups;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.CoreTypes;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.PlugIns;
using Siemens.Welrator.HwConfiguration.BusinessLogic.OnlineAccess;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PLCProcess;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;

using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.PnFrameGeneration;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SDBGeneration;

using Siemens.Welrator.HwConfiguration.PNFunctions.OnlineAccess.NortaVel;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.DiagnosticAddress;
using Siemens.Welrator.HwConfiguration.PNFunctions.PLCProcess;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.APIConfiguration;


using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ComNotification;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice
{
    /// <summary>
    /// Per-configuration hook: InitAcf registers the actions on the manager's base action table and
    /// PrepareRemove takes them off again under the same temporary-context condition.
    /// </summary>
    [Acf("AcfPnDxDeviceBase", 12, 0, 0, 0)]
    public class AcfPnDxDeviceBase : AcfSingletonBase
    {
        #region MemberVars
        /// <summary>
        /// Fallback limits used when the controller lacks the matching attribute; the net limits
        /// reuse these same defaults.
        /// </summary>
        private const int m_DefaultPnMaxDeviceInputDataLength = 1440;
        private const int m_DefaultPnMaxDeviceOutputDataLength = 1440;
        /// <summary>
        /// Default total limit, equal to the two 1440 defaults added together.
        /// </summary>
        private const int m_DefaultPnMaxDeviceDataLength = 2880;
        #endregion

        #region Constructor
        public AcfPnDxDeviceBase(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }
        #endregion

        #region IAcf Members
        /// <summary>
        /// Throws on a null manager before anything else runs. In a temporary context only the base
        /// initialization happens and no actions are registered.
        /// </summary>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }
            base.InitAcf(mgr);
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
                return;

            this.InitActions(mgr);
        }

        /// <summary>
        /// Skips unregistering in temporary contexts, which mirrors InitAcf, where nothing was
        /// registered.
        /// </summary>
        public override void PrepareRemove(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }
            base.PrepareRemove(mgr);

            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
                return;

            this.CloseActions(mgr);
        }
        #endregion

        #region Private Methods

        #region ActionHandling

        /// <summary>
        /// Registers all actions and subactions (if any)
        /// </summary>
        private void InitActions(IConfigObject mgr)
        {
            IBaseActions baseActions = mgr.BaseActions;
            baseActions.RegisterMethod("RefreshSLCInputData", new MethodCallback(DxDeviceFrame.RefreshSLCInputDataDxDevice));
            // Multicast registration: this handler is added to the shared "CheckConsistency"
            // method rather than owning it. CloseActions passes the same name, 5000 and handler
            // when it unregisters.
            baseActions.RegisterMulticastMethod("CheckConsistency", 5000, GenericMethod_ConsistencyCheck);
        }

        /// <summary>
        /// Unregisters all actions and subactions (if any)
        /// </summary>
        private void CloseActions(IConfigObject mgr)
        {
            IBaseActions baseActions = mgr.BaseActions;
            baseActions.UnregisterMethod("GetDeviceItem");
            baseActions.UnregisterMethod("RefreshSLCInputData");
            baseActions.UnregisterMulticastMethod("CheckConsistency", 5000, GenericMethod_ConsistencyCheck);
        }
        #endregion

        /// <summary>
        /// Check Controller Submodules for:
        /// - process image (max frame data length of plc)
        /// </summary>
        private void GenericMethod_ConsistencyCheck(IMethodData methodData)
        {
             //  HWCN-33917, For bulk creation requests we don't want checks to perform
            if ((methodData.ConfigObject.OperationalMode & OperationalModes.BulkCreation) !=  0)
            {
                // Skipping here means no frame or sync-role message is logged and the return code
                // is left untouched.
                return;
            }

            // The checked object is the device, and the controller whose limits apply is its
            // parent through LinkAccess.
            IConfigBase device = methodData.ConfigObject;
            IConfigBase controller = device.LinkAccess.ParentObject;

            // the virtual device has the frame objects
             int virtualDevicePnStationNumber = PnDxUtility.GetVirtualDevicePnStationNumber(device);
            // A new parameter object is made for each check, so the lengths compared below come
            // only from this call.
            ParamObjectRefreshSlcInput paramObjectRefreshSlcInput = ParamObjectRefreshSlcInput.CreateParamObjectRefreshSlcInput(true, controller.HwcnBasicsFacade);
            ICoreObject virtualDevice = PnDxUtility.GetVirtualDeviceFromStationNumber(virtualDevicePnStationNumber, controller.CoreObject);
            // Fills the parameter object's gross and net frame lengths for the virtual device; the
            // limits below are compared against these values.
            Utility.GetFrameLengthsOfVirtualDxDevice(device.HwcnBasicsFacade.GetConfigObject(virtualDevice),
                paramObjectRefreshSlcInput, false);

            ICheckConsistencyMethodData checkData = (ICheckConsistencyMethodData)methodData;
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            attributeAccessCode.Reset();
            // The third argument is the fallback when the attribute can't be read. The access code
            // is reset before each read so one read's status doesn't affect the next.
            int maxPnDeviceInputLength = controller.AttributeAccess.GetAnyAttribute<int>("PnIoMaxDeviceInputDataLength", attributeAccessCode, m_DefaultPnMaxDeviceInputDataLength);
            attributeAccessCode.Reset();
            int maxPnDeviceOutputLength = controller.AttributeAccess.GetAnyAttribute<int>("PnIoMaxDeviceOutputDataLength", attributeAccessCode, m_DefaultPnMaxDeviceOutputDataLength);
            attributeAccessCode.Reset();
            int maxPnDeviceLength = controller.AttributeAccess.GetAnyAttribute<int>("PnIoMaxDeviceDataLength", attributeAccessCode, m_DefaultPnMaxDeviceDataLength);
            attributeAccessCode.Reset();

            // Gross messages carry both the used length and the limit. For example, input 1500
            // against 1440 logs 1500 and 1440 and sets Fail.
            if (paramObjectRefreshSlcInput.InputGrossFrameLength > maxPnDeviceInputLength)
            {
                checkData.Log(controller, "PnFunctionsInterfaceSubmodulesFeedback", "CC_INPUT_GROSS_FRAME_LENGTH_EXCEEDED",
                    new MessageCellParameters(null, paramObjectRefreshSlcInput.InputGrossFrameLength, maxPnDeviceInputLength),
                    "AdvancedOptions");

                checkData.SetReturnCode(controller, ActionReturnCode.Fail);
            }
            if (paramObjectRefreshSlcInput.OutputGrossFrameLength > maxPnDeviceOutputLength)
            {
                checkData.Log(controller, "PnFunctionsInterfaceSubmodulesFeedback", "CC_OUTPUT_GROSS_FRAME_LENGTH_EXCEEDED",
                    new MessageCellParameters(null, paramObjectRefreshSlcInput.OutputGrossFrameLength, maxPnDeviceOutputLength),
                    "AdvancedOptions");

                checkData.SetReturnCode(controller, ActionReturnCode.Fail);
            }
            // The total is checked on its own. With input 1000 and output 1000, neither side
            // exceeds 1440, and the sum 2000 is under 2880, so this passes. Input 1400 and output
            // 1500 would fail both the output check and this one.
            if (paramObjectRefreshSlcInput.InputGrossFrameLength + paramObjectRefreshSlcInput.OutputGrossFrameLength > maxPnDeviceLength)
            {
                checkData.Log(controller, "PnFunctionsInterfaceSubmodulesFeedback", "CC_TOTAL_GROSS_FRAME_LENGTH_EXCEEDED",
                    new MessageCellParameters(null, paramObjectRefreshSlcInput.InputGrossFrameLength + paramObjectRefreshSlcInput.OutputGrossFrameLength, maxPnDeviceLength),
                    "AdvancedOptions");

                checkData.SetReturnCode(controller, ActionReturnCode.Fail);
            }

            attributeAccessCode.Reset();
            int maxPnDeviceInputNettoLength = controller.AttributeAccess.GetAnyAttribute<int>("PnIoMaxDeviceInputNettoDataLength", attributeAccessCode, m_DefaultPnMaxDeviceInputDataLength);
            attributeAccessCode.Reset();
            int maxPnDeviceOutputNettoLength = controller.AttributeAccess.GetAnyAttribute<int>("PnIoMaxDeviceOutputNettoDataLength", attributeAccessCode, m_DefaultPnMaxDeviceOutputDataLength);
            attributeAccessCode.Reset();
            int maxPnDeviceTotalNettoLength = controller.AttributeAccess.GetAnyAttribute<int>("PnIoMaxDeviceNettoDataLength", attributeAccessCode, m_DefaultPnMaxDeviceDataLength);
            // The sum is held as a long before it is compared with the total net limit.
            long totalUsedNettoLength = paramObjectRefreshSlcInput.InputNetFrameLength + paramObjectRefreshSlcInput.OutputNetFrameLength;

            if (paramObjectRefreshSlcInput.InputNetFrameLength > maxPnDeviceInputNettoLength)
            {
                // Net messages carry only the overshoot, not the used length and limit. For
                // example, net input 1500 with limit 1440 logs 60.
                checkData.Log(controller, "PnFunctionsInterfaceSubmodulesFeedback", "CC_INPUT_NET_FRAME_LENGTH_EXCEEDED",
                    new MessageCellParameters(null, paramObjectRefreshSlcInput.InputNetFrameLength - maxPnDeviceInputNettoLength),
                    "AdvancedOptions");

                checkData.SetReturnCode(controller, ActionReturnCode.Fail);
            }
            if (paramObjectRefreshSlcInput.OutputNetFrameLength > maxPnDeviceOutputNettoLength)
            {
                checkData.Log(controller, "PnFunctionsInterfaceSubmodulesFeedback", "CC_OUTPUT_NET_FRAME_LENGTH_EXCEEDED",
                        new MessageCellParameters(null, paramObjectRefreshSlcInput.OutputNetFrameLength - maxPnDeviceOutputNettoLength),
                        "AdvancedOptions");

                checkData.SetReturnCode(controller, ActionReturnCode.Fail);
            }
            if (totalUsedNettoLength > maxPnDeviceTotalNettoLength)
            {
                checkData.Log(controller, "PnFunctionsInterfaceSubmodulesFeedback", "CC_TOTAL_NET_FRAME_LENGTH_EXCEEDED",
                        new MessageCellParameters(null, totalUsedNettoLength - maxPnDeviceTotalNettoLength),
                        "AdvancedOptions");

                checkData.SetReturnCode(controller, ActionReturnCode.Fail);
            }

            // Runs whether or not the frame checks failed, so its message adds to any logged
            // above.
            CheckConsistencyDxDeviceDecentralPdevSynchronizationRole(checkData);
        }

        /// <summary>
        /// Reports a problem only when all of these hold: the controller exists, it operates as an
        /// IODevice, it has a virtual device, it is a decentral PDEV, and the adjusted sync role is
        /// anything other than None. Otherwise it logs nothing and leaves the return code alone.
        /// </summary>
        private void CheckConsistencyDxDeviceDecentralPdevSynchronizationRole(ICheckConsistencyMethodData checkData)
        {
            IConfigBase controller = checkData.ConfigObject.LinkAccess.ParentObject;
            if (controller != null && AttributeUtilities.GetOperatingMode(controller) == PnIoOperatingMode.IODevice)
            {
                if (PnDxUtility.GetVirtualDevice(controller.CoreObject) != null && PnDxUtility.IsDecentralPDEV(controller))
                {
                    if (PnAttributeUtility.GetAdjustedSyncRole(checkData.ConfigObject) != PnIrtSyncRole.None)
                    {
                        checkData.Log(controller, "PnFunctionsInterfaceSubmodulesFeedback",
                                      "CC_IDEVICE_DISTRIBUTED_PDEV_NO_IRTCLASS_OPERATION",
                                      new MessageCellParameters(null, (object[])null),
                                      "AdvancedOptions");
                        // Fail is set on the controller, the same object all the frame-length
                        // messages are logged against.
                        checkData.SetReturnCode(controller, ActionReturnCode.Fail);
                    }
                }
            }
        }
        #endregion
    }
}
