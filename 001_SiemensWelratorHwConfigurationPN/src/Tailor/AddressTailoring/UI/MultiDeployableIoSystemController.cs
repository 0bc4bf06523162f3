/*
 * Checks the controller-side prerequisites for address tailoring on an IO controller's PN
 * interface and reports each failure against that interface. CheckConsistency wraps the interface
 * in a disposable typed model object and reads its Ethernet node. It then runs independent checks:
 * the PROFINET device name must come from another method (with an I-device exception), the IP
 * address must come from another method, and device replacement without exchange medium and
 * overwriting of the device name must be allowed. The last two messages also carry a navigator to
 * the interface options section, which GetIterfaceSectionLocationNavigator builds.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.AddressTailoring.Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.AddressTailoring.UI
{
    internal class MultiDeployableIoSystemController : IAddressTailoringConsistency
    {
        private IConfigBase m_IOSystem;
        private IConfigBase m_IOControllerInterface;

        public MultiDeployableIoSystemController(IConfigObject ioSystem, IConfigObject ioControllerInerface)
        {
            m_IOSystem = (IConfigBase)ioSystem;
            m_IOControllerInterface = (IConfigBase)ioControllerInerface;
        }

        /// <summary>
        /// To check the consistency if the MultiDeployableIoSystem block is used.
        /// </summary>
        public void CheckConsistency(Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData consistencyFeedbackMethodData, string feedbackServiceId)
        {
            // The typed model object is disposed at the end of the using block, so every check
            // runs inside it.
            using (ITypedModelObjectPNInterface ioControllerTyped = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(m_IOControllerInterface.CoreObject, m_IOControllerInterface.HwcnBasicsFacade))
            {
                var ioControllerInterface = ioControllerTyped.NodeIE;
                // Without an Ethernet node, no check runs and nothing is logged.
                if (ioControllerInterface == null)
                    return;

                var interfaceContainer = ioControllerTyped.InterfaceContainer;
                // The interface container name and the interface name are the message parameters
                // for every error logged below.
                object[] parameters = { interfaceContainer.Name, ioControllerTyped.Name};

                // I-devices get a special case for Basic operating mode; all other cases use the
                // plain device-name rule.
                if (ioControllerInterface != null && AttributeUtilities.IsIDevice((IConfigObject)m_IOControllerInterface))
                {
                    if (ioControllerTyped.PnIoOperatingMode == PnIoOperatingMode.Basic)
                    {
                        // In Basic mode, an I-device assigned to an IO system passes; otherwise it
                        // fails when the device name is not set via another path. Example: Basic
                        // mode, no IO system and PnPnNoSViaOtherPath false gives the error, while
                        // the same device assigned to an IO system gives none.
                        if (NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(m_IOControllerInterface.CoreObject) == null && ioControllerInterface.PnPnNoSViaOtherPath == false)
                        {
                            // Every failed check sets Invalid on the controller interface and logs
                            // its own message, so one call can log several messages.
                            consistencyFeedbackMethodData.SetReturnCode(this.m_IOControllerInterface, Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ActionReturnCode.Invalid);
                            consistencyFeedbackMethodData.Log(this.m_IOControllerInterface, feedbackServiceId, "CC_ADDRESSTAILOR_IOC_PROFINET_DEVICENAME_USING_DIFFERENT_METHOD", new Automation.CommonServices.MessageCellParameters(parameters: parameters), "sec_InterfaceOptionsHeader");
                        } 
                    } 
                    else if (ioControllerInterface.PnPnNoSViaOtherPath == false) 
                    {
                        consistencyFeedbackMethodData.SetReturnCode(this.m_IOControllerInterface, Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ActionReturnCode.Invalid);
                        consistencyFeedbackMethodData.Log(this.m_IOControllerInterface, feedbackServiceId, "CC_ADDRESSTAILOR_IOC_PROFINET_DEVICENAME_USING_DIFFERENT_METHOD", new Automation.CommonServices.MessageCellParameters(parameters: parameters), "sec_InterfaceOptionsHeader");
                    }
                } 
                else
                {
                    // Interfaces that are not I-devices follow the same rule as I-devices outside
                    // Basic mode.
                    if (ioControllerInterface.PnPnNoSViaOtherPath == false)
                    {
                        consistencyFeedbackMethodData.SetReturnCode(this.m_IOControllerInterface, Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ActionReturnCode.Invalid);
                        consistencyFeedbackMethodData.Log(this.m_IOControllerInterface, feedbackServiceId, "CC_ADDRESSTAILOR_IOC_PROFINET_DEVICENAME_USING_DIFFERENT_METHOD", new Automation.CommonServices.MessageCellParameters(parameters: parameters), "sec_InterfaceOptionsHeader");
                    }
                }

                // The IP check is independent of the device-name check and fails only when neither
                // IP suite flag is set. Example: PnIoIpSuiteViaOtherPath true with
                // PnPnIpSuiteViaOtherPath false passes.
                if (ioControllerInterface.PnIoIpSuiteViaOtherPath == false && ioControllerInterface.PnPnIpSuiteViaOtherPath == false)
                {
                    consistencyFeedbackMethodData.SetReturnCode(this.m_IOControllerInterface, Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ActionReturnCode.Invalid);
                    consistencyFeedbackMethodData.Log(this.m_IOControllerInterface, feedbackServiceId, "CC_ADDRESSTAILOR_IOC_SET_IP_ADDRESS_USING_DIFFERENT_METHOD", new Automation.CommonServices.MessageCellParameters(parameters: parameters), "sec_InterfaceOptionsHeader");
                }

                // Zero means device replacement without exchange medium is not supported; this
                // message and the next also carry a navigator to the interface options section.
                if (ioControllerTyped.PNCentralInterfaceSubmodule.PnIoExchangeWithoutMMC == 0)
                {
                    consistencyFeedbackMethodData.SetReturnCode(m_IOControllerInterface, Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ActionReturnCode.Invalid);
                    consistencyFeedbackMethodData.Log(m_IOControllerInterface, feedbackServiceId, "CC_ADDRESSTAILOR_IOC_SUPPORT_DEVICE_REPLACEMENT_WITHOUT_EXCH_MEDIUM", new Automation.CommonServices.MessageCellParameters(GetIterfaceSectionLocationNavigator(), parameters), "sec_InterfaceOptionsHeader");
                }

                // Fails when overwriting the PROFINET device name is not allowed on the central
                // interface submodule.
                if (ioControllerTyped.PNCentralInterfaceSubmodule.PnAllowOverwriteNoIActive == false)
                {
                    consistencyFeedbackMethodData.SetReturnCode(m_IOControllerInterface, Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ActionReturnCode.Invalid);
                    consistencyFeedbackMethodData.Log(m_IOControllerInterface, feedbackServiceId, "CC_ADDRESSTAILOR_IOC_ALLOW_OVERWRITE_PROFINET_DEVICE_NAME", new Automation.CommonServices.MessageCellParameters(GetIterfaceSectionLocationNavigator(), parameters), "sec_InterfaceOptionsHeader");
                }
            }
        }

        /// <summary>
        /// Returns the LocationNavigator for the InterfaceOptions section of the interface submodule
        /// </summary>
        private Automation.CommonServices.ILocationNavigator GetIterfaceSectionLocationNavigator()
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            // Only the access code is used; whether the AdvancedOptions attribute exists decides
            // the prefix of the parameter path.
            var advancedOptions = ((IConfigObject)m_IOControllerInterface).ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("AdvancedOptions", accessCode);
            // Example: if AdvancedOptions is readable, the name is
            // AdvancedOptions.sec_InterfaceOptionsHeader; otherwise it is
            // ParameterAdvancedOptionsMenu.sec_InterfaceOptionsHeader.
            string parameterName = string.Format("{0}.{1}", accessCode.IsOkay ? "AdvancedOptions" : "ParameterAdvancedOptionsMenu", "sec_InterfaceOptionsHeader");
            // The navigator points to that parameter under LogicalNet on the controller interface,
            // with an empty last argument.
            return GeneralUtilities.GetLocationNavigator((IConfigObject)m_IOControllerInterface, "LogicalNet", parameterName, string.Empty);
        }
    }
}
