using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Modification;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Validation;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.OpcUa.Client;
using Siemens.Welrator.Safety.OpcUa.Server;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.OpcUa.BusinessLogic.Services;
using Siemens.Welrator.OpcUa.BusinessLogic;
using OpcUa.Itf.Interfaces.ProductExtension.Base;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using Siemens.Welrator.OpcUa.BusinessLogic.Base;
using OpcUa.Itf.Feedback;
using Siemens.Welrator.OpcUa.BusinessLogic.Extensions;
using OpcUa.Itf.Extensions;
using Siemens.Welrator.OpcUa.BusinessLogic.Notifications;

namespace Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// Removes the safety configuration of an F-CPU when the device, firmware, safety system
    /// version or F-capability no longer supports it.
    /// </summary>
    class OpcUaConfigurationChangeExtension : AbstractDlc, IOpcUaConfigurationChangeExtension, IOpcUaSafetySystemVersionChanged, IOpcUaSafetyFCapabilityDisabled
    {
        System.IServiceProvider m_ServiceProvider;
        IOpcUaService m_OpcUaService;
        IOpcUaClientInterfaceNotificationService m_NotificationService;
        IFeedbackDisplayerService m_FeedbackDisplayerService;

        IClientService ClientService
        {
            get { return Resolve<IClientService>(); }
        }

        IServerService ServerService
        {
            get { return Resolve<IServerService>(); }
        }

        OpcUaConfigurationChangeExtension()
        {
        }

        protected override void OnPostAttach()
        {
            Register<IClientService>("Siemens.Welrator.Safety.OpcUa.Client.ClientService");
            Register<IServerService>("Siemens.Welrator.Safety.OpcUa.Server.ServerService");

            // Order matters: the notification and feedback services come from the factory of the
            // service loaded here.
            m_ServiceProvider = WorkingContext.DlcManager.Load("Siemens.Welrator.OpcUa.BusinessLogic.Base.OpcUaServiceDlc") as System.IServiceProvider;
            m_OpcUaService = m_ServiceProvider?.GetService(typeof(IOpcUaService)) as IOpcUaService;
            m_NotificationService = m_OpcUaService.ServiceFactory?.GetService<IOpcUaClientInterfaceNotificationService>();
            m_FeedbackDisplayerService = m_OpcUaService.ServiceFactory.GetService<IFeedbackDisplayerService>();
        }

        public void HandleConfigurationChanges(IReadOnlyDictionary<string, object> inputData)
        {
            var configObject = inputData.ContainsKey("configObject") ? inputData["configObject"] as Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject : null;
            var configObjectTypeName = inputData.ContainsKey("configObjectTypeName") ? inputData["configObjectTypeName"].ToString() : null;
            var version = inputData.ContainsKey("firmwareVersion") ? inputData["firmwareVersion"] as Version : null;
            // -1 marks missing device features; together with the other checks, any missing input
            // makes the handler do nothing.
            var featureProfileFlags = inputData.ContainsKey("deviceItemFeatures") ? Convert.ToInt64(inputData["deviceItemFeatures"]) : -1L;

            if (configObject == null || string.IsNullOrEmpty(configObjectTypeName) || version == null || featureProfileFlags < 0L)
            {
                return;
            }

            IFCpu fCpu;
            // Data is deleted only when support is lost and the object can be created as an F-CPU.
            if (!SafetySupportValidator.IsOpcUaSafetySupported(configObjectTypeName, version, featureProfileFlags)
                && FailsafeObjectFactory.TryCreate(configObject.ConfigObject.CoreObject, out fCpu))
            {
                DeleteSafetyData(fCpu);
            }
        }

        private void SendRebuildTreeNodesNotification()
        {
            m_NotificationService?.Notify(new RebuildTreeNodesNotification());
        }

        private void DeleteSafetyData(IFCpu fCpu)
        {
            // Provider (server) data is removed before consumer (client) data.
            DeleteProviderSafetyData(fCpu);
            DeleteConsumerSafetyData(fCpu);
        }

        private void DeleteProviderSafetyData(IFCpu fCpu)
        {
            ServerService.RemoveSafety(fCpu);
        }

        private void DeleteConsumerSafetyData(IFCpu fCpu)
        {
            ClientService.RemoveSafety(fCpu);
        }

        void IOpcUaSafetySystemVersionChanged.HandleSafetySystemVersionChanged(IReadOnlyDictionary<string, object> inputs)
        {
            var fCpu = inputs["FCpu"] as IFCpu;
            if (fCpu != null && fCpu.FOpcUaFeatureStatus() == FeatureStatus.Enabled)
            {
                // Feedback is shown before the deletion, and only if consumers or providers exist.
                if (fCpu.FOpcUaConsumers().Any() || fCpu.FOpcUaProviders().Any())
                {
                    var feedbackMessageCode = new FeedbackMessageCode("OpcFeedback", OpcFeedbackMessage.S7FOPC_UnsupportedSsvVersion.ToString(), "UnsupportedSsv_title");
                    m_FeedbackDisplayerService?.ShowFeedback(feedbackMessageCode);
                    DeleteSafetyData(fCpu);
                }
            }

            // The tree is rebuilt in every case, even when nothing was deleted.
            SendRebuildTreeNodesNotification();
        }

        void IOpcUaSafetyFCapabilityDisabled.HandleFCapabilityDisabled(IFCpu fCpu)
        {
            if (fCpu != null)
            {
                DeleteSafetyData(fCpu);
            }
        }

        public void AddFeedbackMessageToExchangeDialogIfNeeded(IReadOnlyDictionary<string, object> inputData)
        {
            // Direct casts: a missing key or a wrong type throws here, unlike
            // HandleConfigurationChanges.
            var configObjectTypeName = (string)inputData["configObjectTypeName"];
            var version = (Version)inputData["firmwareVersion"];
            var actionData = (IExchangeActionData)inputData["actionData"];
            var deviceItemFeatures = Convert.ToInt64(inputData["deviceItemFeatures"]);
            var configObject = (Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject)inputData["configObject"];

            // add feedback message only for S7-1500R/H if the minimal firmware version is not in use
            if (IsOpcUaSafetyCompatibleCpu(configObject) && !SafetySupportValidator.IsOpcUaSafetySupported(configObjectTypeName, version, deviceItemFeatures))
            {
                SetExchangeFeedbackMessage(actionData, OpcFeedbackMessage.S7FOPC_DeviceExchange_UnsupportedFirmwareVersion.ToString());
            }
        }

        private bool IsOpcUaSafetyCompatibleCpu(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject configObject)
        {
            IFCpu fCpu;
            // True only for an F-CPU that uses OPC UA while the F-OPC UA feature status is
            // Disabled.
            return FailsafeObjectFactory.TryCreate(configObject.ConfigObject.CoreObject, out fCpu)
                    && fCpu.IsOpcUaInUse()
                    && fCpu.FOpcUaFeatureStatus() == FeatureStatus.Disabled;
        }

        private void SetExchangeFeedbackMessage(IActionData actionData, string feedbackMessageId)
        {
            // The message goes to both the navigator and the exchange dialog.
            actionData.FeedbackContext.Log("OpcFeedback",
                feedbackMessageId,
                DisplayStrategy.NavigatorAndDialog,
                new Siemens.Automation.CommonServices.MessageCellParameters(null, null));
        }
    }
}
