/*
 * Exposes the CPU's system-pages address text as a string property adapter and keeps it current.
 * The constructor resolves the notification service from the CPU's working context. It subscribes
 * one refresh callback to three topics, which NewSystemPagesRole publishes when web-server access,
 * cluster use or the cluster address changes. GetPropertyAdapter builds the adapter seeded from
 * the role, the callback rewrites its value, and Dispose drops the subscriptions.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ModulesFramework;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic.BLPropertyAdapter
{
    internal class AddressNewSystemPagesPropertyAdapter : IDisposable
    {
        private readonly ICoreObject m_CpuModule;
        private INewSystemPagesRole m_NewSystemPagesRole;
        private Basics.Basics.Actions.SimplePropertyAdapter m_PropertyAdapter;
        private readonly IHwcnNotificationService m_HwcnNotificationService;
        private readonly IHwcnSubscriptionDetails m_HwcnSubscriptionDetails;
        private readonly IHwcnSubscriptionDetails m_HwcnSubscriptionForNodeClusterUsed;
        private readonly IHwcnSubscriptionDetails m_HwcnSubscriptionForNodeClusterIPAddress;

        public AddressNewSystemPagesPropertyAdapter(INewSystemPagesRole newSystemPagesRole, IConfigBase cpuModule)
        {
            m_NewSystemPagesRole = newSystemPagesRole;
            m_CpuModule = cpuModule.ConfigObject.CoreObject;
            m_HwcnNotificationService = m_CpuModule.Context.GetWorkingContext().DlcResolver.Get<IHwcnNotificationService>();
            // NodeIPAddress and WebServerActive changes also reach this class through this topic,
            // because the role's handler publishes EnableWebServerAccess4IE for them too.
            m_HwcnSubscriptionDetails = m_HwcnNotificationService.Subscribe("EnableWebServerAccess4IE", OnWebServerAccessChanged);
            m_HwcnSubscriptionForNodeClusterUsed = m_HwcnNotificationService.Subscribe("NodeClusterUsed", OnWebServerAccessChanged);
            m_HwcnSubscriptionForNodeClusterIPAddress = m_HwcnNotificationService.Subscribe("NodeClusterIPAddress", OnWebServerAccessChanged);
        }

        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            // Each call replaces the stored adapter, so later notifications update only the
            // adapter returned by the most recent call.
            m_PropertyAdapter = new Basics.Basics.Actions.SimplePropertyAdapter(m_CpuModule, propertyName,typeof(string))
            {
                PropertyValue = m_NewSystemPagesRole.AddressNewSystemPages
            };
            return m_PropertyAdapter;
        }

        private void OnWebServerAccessChanged(Object obj)
        {
            // The payload is ignored and the whole address text is recomputed, so any of the three
            // topics causes the same refresh.
            m_PropertyAdapter.PropertyValue = m_NewSystemPagesRole.AddressNewSystemPages;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The exact handles returned by Subscribe are passed back here, which is why they
                // are kept for the object's lifetime.
                m_HwcnNotificationService.UnSubscribe(m_HwcnSubscriptionDetails);
                m_HwcnNotificationService.UnSubscribe(m_HwcnSubscriptionForNodeClusterUsed);
                m_HwcnNotificationService.UnSubscribe(m_HwcnSubscriptionForNodeClusterIPAddress);
                m_NewSystemPagesRole = null;
                m_PropertyAdapter = null;
            }
        }
    }
}
