/*
 * Exposes the CPU's default web application as a bindable property. GetPropertyAdapter builds a
 * ThinPropertyAdapter whose getter and setter delegate to the default web pages role, and whose
 * choice list is built from the web applications that role returns. The constructor subscribes to
 * two notifications: one re-evaluates whether the property is editable, and the other rebuilds the
 * choice list and refreshes the adapter. Both handlers act on the most recently created adapter,
 * so GetPropertyAdapter must run before notifications arrive. Successful sets are reported to the
 * webserver settings logger, and Dispose releases both subscriptions.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ModulesFramework;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.Telemetry;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages.CommandItems;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Telemetry;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.DefaultWebPages.DomainLogic.BLPropertyAdapter
{
    internal class DefaultWebApplicationPropertyAdapter : IDisposable
    {
        /// <summary>
        /// Reason passed to Refresh after OnPermitWebServerAccessChanged rebuilds the choice list.
        /// </summary>
        private const PropertyChangedReason NamedValuesRefreshReason = (PropertyChangedReason)4;

        private readonly IDefaultWebPagesRole m_DefaultWebPagesRole;
        private readonly ICoreObject m_CoreObject;

        /// <summary>
        /// Replaced on every GetPropertyAdapter call; the notification handlers and the getter
        /// fallback only ever touch the latest instance.
        /// </summary>
        private ThinPropertyAdapter m_PropertyAdapter;
        private readonly IHwcnSubscriptionDetails m_HwcnSubscriptionForWebServerDetails;
        private readonly IHwcnSubscriptionDetails m_HwcnSubscriptionForPermitWebServerAccessDetails;
        private readonly IHwcnNotificationService m_HwcnNotificationService;
        private readonly INewSystemPagesRole m_NewSystemWebPageRole;

        private readonly IWebserverSettingsLogger m_WebserverSettingsLogger;
        internal DefaultWebApplicationPropertyAdapter(IDefaultWebPagesRole defaultWebPagesRole, INewSystemPagesRole newSystemWebPageRole, ICoreObject cpu, IWebserverSettingsLogger webserverSetingsLogger)
        {
            m_DefaultWebPagesRole = defaultWebPagesRole;
            m_CoreObject = cpu;
            m_NewSystemWebPageRole = newSystemWebPageRole;
            // The service comes from the CPU's working context, and the two subscription handles
            // stored below are what Dispose hands back to it.
            m_HwcnNotificationService = GeneralUtilities.GetWorkingContext(m_CoreObject).DlcResolver.Get<IHwcnNotificationService>();
            m_HwcnSubscriptionForWebServerDetails = m_HwcnNotificationService.Subscribe("EnableWebServerAccess4IE", OnWebServerAccessChanged);
            m_HwcnSubscriptionForPermitWebServerAccessDetails = m_HwcnNotificationService.Subscribe("PermitDataAccessOnlyViaWebApi", OnPermitWebServerAccessChanged);

            m_WebserverSettingsLogger = webserverSetingsLogger ?? throw new ArgumentNullException(nameof(webserverSetingsLogger));
        }

        internal IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            // Enable is true only when both role flags are true; for example, an active web server
            // with access via IP address turned off gives a read-only property. NamedValues holds
            // one entry per web application, labelled by DisplayName with the application object
            // as its value.
            m_PropertyAdapter = new ThinPropertyAdapter(this, m_CoreObject)
            {
                PropertyName = propertyName,
                PropertyType = typeof(IWebApplicationData),
                Enable = m_NewSystemWebPageRole.EnableWebServerViaIpAddressStatus && m_NewSystemWebPageRole.IsWebServerActivted,
                NamedValues = new List<NamedValue>(m_DefaultWebPagesRole.GetAllWebApplications().Select(x => new NamedValue(x.DisplayName, x))),
                GetHandler = GetDefaultWebApplication,
                SetHandler = SetDefaultWebApplication,

                AttributesToObserve = new List<string>() { propertyName }
            };
            return m_PropertyAdapter;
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
                // Both subscriptions made in the constructor are released, one per notification
                // name.
                m_HwcnNotificationService.UnSubscribe(m_HwcnSubscriptionForWebServerDetails);
                m_HwcnNotificationService.UnSubscribe(m_HwcnSubscriptionForPermitWebServerAccessDetails);
            }
        }

        private void SetDefaultWebApplication(PropertyAdapterBase adapter, object propertyValue)
        {
            // Any value that is not IWebApplicationData, including null, is rejected with
            // ArgumentException, so the role and the log are left untouched.
            if (propertyValue is IWebApplicationData value)
            {
                m_DefaultWebPagesRole.SetDefaultWebApplication(value);

                // The order number, CPU id and project id for the telemetry entry are read from
                // the project data of this CPU, after the role has accepted the new default.
                ProjectDataAccess projectDataAccess = new ProjectDataAccess(m_CoreObject);
                m_WebserverSettingsLogger.DefaultWebApplication(value.DisplayName, projectDataAccess.OrderNumber, projectDataAccess.CpuId, projectDataAccess.ProjectId, "IxsaLor");
            }
            else
            {
                throw new ArgumentException("Invalid property value. Expected an instance of IWebApplicationData.", nameof(propertyValue));
            }
        }

        private object GetDefaultWebApplication(PropertyAdapterBase adapter)
        {
            var defaultWebApplication = m_DefaultWebPagesRole.GetDefaultWebApplication();
            // When the role reports no default, the adapter's current value is returned, so the
            // editor keeps showing its last value instead of receiving null.
            if (defaultWebApplication is null)
            {
                return m_PropertyAdapter.PropertyValue;
            }
            return defaultWebApplication;
        }

        private void OnWebServerAccessChanged(object obj)
        {
            // Same rule as the initial Enable in GetPropertyAdapter, so the two expressions must
            // stay identical.
            m_PropertyAdapter.Enable = m_NewSystemWebPageRole.EnableWebServerViaIpAddressStatus && m_NewSystemWebPageRole.IsWebServerActivted;
        }

        private void OnPermitWebServerAccessChanged(object obj)
        {
            // The whole list is rebuilt from the role rather than patched, then the adapter is
            // refreshed with the named-values reason so the new choices are picked up.
            m_PropertyAdapter.NamedValues = new List<NamedValue>(m_DefaultWebPagesRole.GetAllWebApplications().Select(x => new NamedValue(x.DisplayName, x)));
            m_PropertyAdapter.Refresh(NamedValuesRefreshReason, true);
        }
    }
}
