using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using Siemens.Welrator.Safety.OpcUa.Client;
using Siemens.Welrator.Safety.OpcUa.Server;
using Siemens.Welrator.OpcUa.BusinessLogic.Base;
using FeedBackMessageCode = global::OpcUa.Itf.Feedback.FeedbackMessageCode;
using FeedbackDisplayer = Siemens.Welrator.OpcUa.BusinessLogic.Services.IFeedbackDisplayerService;
using Notification = Siemens.Welrator.OpcUa.BusinessLogic.Notifications;

namespace Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling
{
    /// <summary>
    /// Handles a safety system version change on a controller: warns, removes safety OPC UA data
    /// and requests a tree rebuild.
    /// </summary>
    internal class SSVChangeHandler : AbstractDlc, IOpcUaSafetySystemVersionChanged
    {
        private System.IServiceProvider    m_ServiceProvider;
        private IOpcUaService              m_OpcUaService;
        private FeedbackDisplayer          m_FeedbackDisplayerService;
        private Notification.IOpcUaClientInterfaceNotificationService m_NotificationService;
        private IClientService ClientService => Resolve<IClientService>();
        private IServerService ServerService => Resolve<IServerService>();

        private SSVChangeHandler() { }

        /// <summary>
        /// Runs after attach; services resolved here stay null if the service provider or factory
        /// is missing, so callers use null-conditional access.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<IClientService>(FOpcUaConstants.Dlc.ClientService);
            Register<IServerService>(FOpcUaConstants.Dlc.ServerService);
            m_ServiceProvider = WorkingContext.DlcManager.Load("Siemens.Welrator.OpcUa.BusinessLogic.Base.OpcUaServiceDlc")
                              as System.IServiceProvider;
            m_OpcUaService = m_ServiceProvider?.GetService(typeof(IOpcUaService)) as IOpcUaService;
            // Unlike the next line, this dereferences ServiceFactory without a null check, so a
            // null factory throws here.
            m_FeedbackDisplayerService = m_OpcUaService.ServiceFactory.GetService<FeedbackDisplayer>();
            m_NotificationService = m_OpcUaService.ServiceFactory?.GetService<Notification.IOpcUaClientInterfaceNotificationService>();
        }

        void IOpcUaSafetySystemVersionChanged.HandleSafetySystemVersionChanged(IReadOnlyDictionary<string, object> inputs)
        {
            // The inputs dictionary must contain the key "FCpu"; a missing key throws, while a
            // value of another type yields null and skips the safety cleanup.
            var fCpu = inputs["FCpu"] as IFCpu;
            // Safety data is removed only when the feature is enabled and OPC UA is actually in
            // use; otherwise there is nothing to warn about.
            if (fCpu != null
             && (fCpu.FOpcUaFeatureStatus() == FeatureStatus.Enabled)
             && fCpu.IsOpcUaInUse())
            {
                var feedbackMsg = new FeedBackMessageCode("OpcFeedback",
                                                          OpcFeedbackMessage.S7FOPC_UnsupportedSsvVersion.ToString(),
                                                          "UnsupportedSsv_title");
                m_FeedbackDisplayerService?.ShowFeedback(feedbackMsg);

                // Removal happens after the warning is shown, so the user sees the reason before
                // the data disappears.
                DeleteSafetyData(fCpu);
            }

            // The tree rebuild is requested in every case, including when no safety data was
            // removed.
            SendRebuildTreeNodesNotification();
        }

        private void DeleteSafetyData(IFCpu fCpu)
        {
            // Server side is cleared before client side; both services are resolved lazily on each
            // access.
            ServerService.RemoveSafety(fCpu);
            ClientService.RemoveSafety(fCpu);
        }

        private void SendRebuildTreeNodesNotification()
        {
            m_NotificationService?.Notify(new Notification.RebuildTreeNodesNotification());
        }
    }
}
