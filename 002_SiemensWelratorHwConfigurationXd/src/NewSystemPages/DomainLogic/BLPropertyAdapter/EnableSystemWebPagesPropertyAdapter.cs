using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ModulesFramework;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.Telemetry;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Telemetry;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic.BLPropertyAdapter
{
    /// <summary>
    /// This class is used to interact between Editor and Model.
    /// </summary>
    internal class EnableSystemWebPagesPropertyAdapter : IDisposable
    {
        private readonly ICoreObject m_Cpu;
        private readonly INewSystemPagesRole m_NewSystemPagesRole;
        private IHwcnNotificationService m_HwcnNotificationService;
        private IHwcnSubscriptionDetails m_HwcnSubscriptionDetails;
        private IHwcnSubscriptionDetails m_HwcnWebServerActiveSubscriptionDetails;
        private ThinPropertyAdapter m_PropertyAdapter;

        private readonly IWebserverSettingsLogger m_WebserverSettingsLogger;

        /// <summary>
        /// Instantiating PropertyAdapter class with parameters
        /// </summary>
        /// <param name="newSystemPagesRole"></param>
        /// <param name="cpu"></param>
        /// <param name="webserverSetingsLogger"></param>
        public EnableSystemWebPagesPropertyAdapter(INewSystemPagesRole newSystemPagesRole, IConfigBase cpu, IWebserverSettingsLogger webserverSetingsLogger)
        {
            m_NewSystemPagesRole = newSystemPagesRole;
            m_Cpu = cpu.ConfigObject.CoreObject;
            m_HwcnNotificationService = GeneralUtilities.GetWorkingContext(m_Cpu.Context).DlcResolver.Get<IHwcnNotificationService>();
            // Both subscriptions share one handler because the enabled state depends on the IP
            // access flag and on the web server active flag together. They stay live until
            // Dispose.
            m_HwcnSubscriptionDetails = m_HwcnNotificationService.Subscribe("EnableWebServerAccess4IE", OnWebServerAccessChanged);
            m_HwcnWebServerActiveSubscriptionDetails = m_HwcnNotificationService.Subscribe("WebServerActive", OnWebServerAccessChanged);

            m_WebserverSettingsLogger = webserverSetingsLogger ?? throw new ArgumentNullException(nameof(webserverSetingsLogger));
        }

        /// <summary>
        /// Gets called when the web server access is changed.
        /// We instantiate a call when WebServerAccess OR HTTP Enabled is changed
        /// </summary>
        /// <param name="obj">Unused notification argument.</param>
        private void OnWebServerAccessChanged(object obj)
        {
            // This writes to the adapter created by GetPropertyAdapter, so that method has to run
            // before either notification arrives. Only the adapter from the latest call is
            // updated.
            m_PropertyAdapter.Enable = m_NewSystemPagesRole.EnableWebServerViaIpAddressStatus && m_NewSystemPagesRole.IsWebServerActivted;
        }

        /// <summary>
        /// Creates a thin property adapter with getter and setter methods
        /// </summary>
        /// <param name="propertyName">Name of the Thin Property</param>
        /// <returns>Property Adapter</returns>
        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            // Each call replaces the stored adapter. The editor allows changes only while web
            // server access via IP address is permitted and the web server is active.
            m_PropertyAdapter = new ThinPropertyAdapter(this, m_Cpu)
            {
                PropertyName = propertyName,
                PropertyType = typeof(bool),
                Enable = m_NewSystemPagesRole.EnableWebServerViaIpAddressStatus && m_NewSystemPagesRole.IsWebServerActivted,
                GetHandler = GetEnableSystemWebPagesState,
                SetHandler = SetEnableSystemWebPagesState,
                AttributesToObserve = new List<string>() { propertyName }
            };

            return m_PropertyAdapter;
        }

        /// <summary>
        /// Gets the system web pages state from NewSystemPagesRole 
        /// </summary>
        /// <param name="propertyAdapter">Property adapter instance</param>
        /// <returns>true/false for status of system webpages</returns>
        private object GetEnableSystemWebPagesState(PropertyAdapterBase propertyAdapter)
        {
            return m_NewSystemPagesRole.EnableSystemWebPages;
        }

        /// <summary>
        /// sets the system web page state in NewSystemPagesRole
        /// </summary>
        /// <param name="propertyAdapter">property adapter insatnce</param>
        /// <param name="propertyValue">true/false for status of the system webpage</param>
        private void SetEnableSystemWebPagesState(PropertyAdapterBase propertyAdapter, object propertyValue)
        {
            CultureInfo cultureInfo = CultureInfo.CurrentCulture;
            // Convert.ToBoolean accepts a bool, a "True"/"False" string or a number (nonzero gives
            // true). A null value gives false, and any other string throws FormatException.
            m_NewSystemPagesRole.EnableSystemWebPages = Convert.ToBoolean(propertyValue, cultureInfo);

            ProjectDataAccess projectDataAccess = new ProjectDataAccess(m_Cpu);
            // The model is written first, so if that write throws, no telemetry is sent. Telemetry
            // receives the text "Enabled" or "Disabled", not the bool.
            string selectedValue = Convert.ToBoolean(propertyValue, cultureInfo) ? "Enabled" : "Disabled";

            m_WebserverSettingsLogger.SystemWebPageEnabledStatus(selectedValue, projectDataAccess.OrderNumber, projectDataAccess.CpuId, projectDataAccess.ProjectId, "IxsaLor");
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
                // This removes both handlers so the notification service no longer calls into this
                // instance. There is no finalizer, so this only happens through Dispose().
                m_HwcnNotificationService.UnSubscribe(m_HwcnSubscriptionDetails);
                m_HwcnNotificationService.UnSubscribe(m_HwcnWebServerActiveSubscriptionDetails);
            }
        }
    }
}
