/*
 * Exposes the CPU firmware version as a MultiLanguageString property adapter that refreshes when
 * the session's read-only state changes. The constructor resolves the notification service through
 * the CPU's working context and subscribes to the IsSessionReadOnly topic. NewSystemPagesRole
 * publishes that topic when the CPU attribute changes. GetPropertyAdapter seeds a new adapter from
 * the role, the callback rewrites it, and Dispose unsubscribes.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ModulesFramework;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic.BLPropertyAdapter
{
    internal class OnlineFirmwareVersionPropertyAdapter : IDisposable
    {
        private INewSystemPagesRole m_NewSystemPagesRole;
        private readonly ICoreObject m_CpuModule;
        private Basics.Basics.Actions.SimplePropertyAdapter m_PropertyAdapter;
        private readonly IHwcnNotificationService m_HwcnNotificationService;
        private readonly IHwcnSubscriptionDetails m_HwcnSubscriptionDetails;

        internal OnlineFirmwareVersionPropertyAdapter(INewSystemPagesRole newSystemPagesRole, IConfigBase cpuModule)
        {
            m_NewSystemPagesRole = newSystemPagesRole;
            m_CpuModule = cpuModule.ConfigObject.CoreObject;
            m_HwcnNotificationService = m_CpuModule.Context.GetWorkingContext().DlcResolver.Get<IHwcnNotificationService>();
            m_HwcnSubscriptionDetails = m_HwcnNotificationService.Subscribe("IsSessionReadOnly", OnOnlineStateChanged);
        }

        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            // The declared type matches FirmwareVersion, which yields either the read FwVersion or
            // a localized default text. Each call replaces the stored adapter, so the callback
            // updates only the latest one.
            m_PropertyAdapter = new Basics.Basics.Actions.SimplePropertyAdapter(m_CpuModule, propertyName, typeof(Automation.Basics.MultiLanguageString))
            {
                PropertyValue = m_NewSystemPagesRole.FirmwareVersion
            };
            return m_PropertyAdapter;
        }

        private void OnOnlineStateChanged(Object obj)
        {
            // The role re-reads IsSessionReadOnly on every access, so after the flag flips this
            // switches between the firmware value and the default text.
            m_PropertyAdapter.PropertyValue = m_NewSystemPagesRole.FirmwareVersion;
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
                m_HwcnNotificationService.UnSubscribe(m_HwcnSubscriptionDetails);
                m_NewSystemPagesRole = null;
                m_PropertyAdapter = null;
            }
        }
    }
}
