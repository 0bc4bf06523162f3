using OpcUa.Itf.Interfaces.ProductExtension.Base;
using OpcUa.Itf.Interfaces.ProductExtension.Base.Settings;
using OpcUa.Itf.Interfaces.Services;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using Siemens.Welrator.Safety.OpcUa.Client;
using Siemens.Welrator.Safety.OpcUa.Server;
using System.Collections.Generic;
using HwCfgBasic = Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling
{
    /// <summary>
    /// Reacts to device exchange and configuration changes by warning about or removing OPC UA
    /// safety configuration when the new hardware does not support it.
    /// </summary>
    internal class DeviceChangeHandler : AbstractDlc, IOpcUaConfigurationChangeExtension
    {
        private IClientService ClientService { get { return Resolve<IClientService>(); } }
        private IServerService ServerService { get { return Resolve<IServerService>(); } }

        private DeviceChangeHandler() { }

        protected override void OnPostAttach()
        {
            Register<IClientService>("Siemens.Welrator.Safety.OpcUa.Client.ClientService");
            Register<IServerService>("Siemens.Welrator.Safety.OpcUa.Server.ServerService");
        }

        #region interface implementation
        /// <summary>
        /// Casts every input entry directly, so each key must be present with the expected type or
        /// this throws.
        /// </summary>
        public void AddFeedbackMessageToExchangeDialogIfNeeded(IReadOnlyDictionary<string, object> inputData)
        {
            string configObjectTypeName = (string)inputData["configObjectTypeName"];
            System.Version firmwareVersion = (System.Version)inputData["firmwareVersion"];
            IExchangeActionData actionData = (IExchangeActionData)inputData["actionData"];
            long itemFeatures = System.Convert.ToInt64(inputData["deviceItemFeatures"]);
            HwCfgBasic.IConfigObject basicConfigObject = (HwCfgBasic.IConfigObject)inputData["configObject"];

            // Only warns when the current CPU already uses OPC UA safety and the target type,
            // firmware and features would not support it.
            if (IsOpcUaSafetyCompatibleCpu(basicConfigObject) 
                && !SafetySupportValidator.IsOpcUaSafetySupported(configObjectTypeName, firmwareVersion, itemFeatures))
            {
                SetExchangeFeedbackMessage(actionData, OpcFeedbackMessage.S7FOPC_DeviceExchange_UnsupportedFirmwareVersion.ToString());
            }
        }

        private bool IsOpcUaSafetyCompatibleCpu(HwCfgBasic.IConfigObject configObject)
        {
            IFCpu fCpu;

            // Devices that cannot be built as a failsafe CPU are treated as not compatible rather
            // than raising an error.
            bool configObjectIsCpu = FailsafeObjectFactory.TryCreate<IFCpu>(configObject.ConfigObject.CoreObject, out fCpu);
            if (!configObjectIsCpu)
            {
                // if the device can not be created from FOM, don't handle it!
                return false;
            }
            bool OpcUaFCapabilityEnabled = fCpu.IsOpcUaInUse();
            bool isOpcUaCompatible = fCpu.FOpcUaFeatureStatus() == FeatureStatus.Active;

            // Both the F capability and the active OPC UA feature are required.
            return isOpcUaCompatible && OpcUaFCapabilityEnabled;
        }

        /// <summary>
        /// Unlike the dialog path, tolerates missing or mistyped entries and skips the change
        /// instead of throwing.
        /// </summary>
        public void HandleConfigurationChanges(IReadOnlyDictionary<string, object> inputData)
        {
            HwCfgBasic.IConfigObject basicConfigObject = inputData.ContainsKey("configObject")
                                                            ? inputData["configObject"] as HwCfgBasic.IConfigObject
                                                            : null;

            string configObjectTypeName = inputData.ContainsKey("configObjectTypeName")
                                            ? inputData["configObjectTypeName"].ToString()
                                            : null;

            System.Version firmwareVersion = inputData.ContainsKey("firmwareVersion")
                                                ? inputData["firmwareVersion"] as System.Version
                                                : null;

            // The -1 default marks a missing feature value; the guard below returns for any
            // negative value.
            long itemFeatures = inputData.ContainsKey("deviceItemFeatures")
                                ? System.Convert.ToInt64(inputData["deviceItemFeatures"])
                                : -1L;


            if (basicConfigObject == null || string.IsNullOrEmpty(configObjectTypeName) || firmwareVersion == null || itemFeatures < 0)
            {
                return;
            }

            // Support is checked first so the CPU is only created when data actually needs
            // deleting.
            if(!SafetySupportValidator.IsOpcUaSafetySupported(configObjectTypeName, firmwareVersion, itemFeatures) 
                && FailsafeObjectFactory.TryCreate<IFCpu>(basicConfigObject.ConfigObject.CoreObject, out IFCpu fCpu))
            {
                DeleteSafetyData(fCpu);
            }         
         }

        #endregion

        /// <summary>
        /// Removes both provider and consumer safety configuration from the CPU.
        /// </summary>
        private void DeleteSafetyData(IFCpu fCpu)
        {
                    ServerService.RemoveSafety(fCpu);
                    ClientService.RemoveSafety(fCpu);
        }

        private void SetExchangeFeedbackMessage(HwCfgBasic.Actions.IActionData actionData, string feedbackMessageId)
        {
            actionData.FeedbackContext.Log("OpcFeedback", feedbackMessageId, Siemens.Automation.CommonServices.DisplayStrategy.SingleLine, new Siemens.Automation.CommonServices.MessageCellParameters(null, null));
        }
    }
}
