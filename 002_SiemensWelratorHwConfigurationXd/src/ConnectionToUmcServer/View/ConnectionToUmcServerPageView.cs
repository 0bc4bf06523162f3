/*
 * Builds a settings page that stacks two child controls, a UMC server configuration panel and a
 * trusted-clients list, and keeps their Enabled state in step with the configuration object. The
 * constructor only sets up scaling, and Initialize must run afterwards. Initialize creates the
 * children from the two injected factories, reads starting values through the resolver and
 * subscribes to three notification topics. Three cached flags for access control, global user
 * configuration and server connection state are shared by the first setup and by the notification
 * handlers. Each handler recomputes Enabled from those flags, and Dispose returns all three
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ModulesFramework;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ConnectionToUmcServer.View
{
    public class ConnectionToUmcServerPageView : global::Siemens.Automation.UI.Controls.UserControl,
        Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICustomControlInitialize
    {
        /// <summary>
        /// A connection state counts as active only when it equals this value, both when read from
        /// the data access and when it arrives through the UmcConnectionState notification; for
        /// example 2 gives true, while 0 or 3 give false.
        /// </summary>
        private const uint UmcServerActive = 2u;

        /// <summary>
        /// Creates the trusted-clients control under the id OpcUaTrustedClients, while the factory
        /// below creates the server configuration control; both factories are fixed at
        /// construction.
        /// </summary>
        private readonly Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.IUserControlFactory
            m_OpcUaServerFactory;

        private readonly Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.IUserControlFactory
            m_ConnectionToUserManagementFactory;

        /// <summary>
        /// Set from the ConfigObject parameter and cast to IConfigObject to reach the resolver and
        /// to build the data-access objects, so Initialize cannot get past the resolver lookup
        /// without it.
        /// </summary>
        private Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase m_CpuCommon;
        private IHwcnNotificationService m_HwcnNotificationService;
        /// <summary>
        /// Subscription handles are kept only so that Dispose can hand each one back to the
        /// notification service.
        /// </summary>
        private IHwcnSubscriptionDetails m_DisableLegacyAccessControlAccessLevelChangeSubscription;
        private IHwcnSubscriptionDetails m_UmcConfigurationNotificationServiceSubscription;
        private IHwcnSubscriptionDetails m_HwcnSubscriptionDetails;

        /// <summary>
        /// The server configuration control needs this flag and the global user configuration flag;
        /// the trusted-clients control also needs the connection-state flag and a writable
        /// certificate-id property.
        /// </summary>
        private bool m_AcesControlLevel;
        private bool m_GlobalUserManagement;
        private bool m_UmcServerConnectionState;
        /// <summary>
        /// The ReadOnly flag of this adapter is the fourth condition on the trusted-clients
        /// control.
        /// </summary>
        private global::Siemens.Automation.Basics.DataBinding.IPropertyAdapter m_UmcTrustedCertificateIdAdapter;

        private global::System.ComponentModel.IContainer components;
        private Siemens.Automation.UI.Controls.UserControl m_UmcServerConfigurationUserControl;
        private Siemens.Automation.UI.Controls.UserControl m_UmcTrustedClients;
        private ITipInfoProvider m_TipInfoProvider;
        private ToolTipInfo m_ToolTipInfoItem;

        public ConnectionToUmcServerPageView(IUserControlFactory opcUaServerFactory,
            IUserControlFactory connectionToUserManagementFactory)
        {
            // Layout stays suspended while scaling and designer setup run, so the control lays out
            // once, at ResumeLayout.
            SuspendLayout();
            m_OpcUaServerFactory = opcUaServerFactory;
            m_ConnectionToUserManagementFactory = connectionToUserManagementFactory;
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            InitializeComponent();
            ResumeLayout();
        }

        /// <summary>
        /// Order matters: the children are created before the subscriptions, whose handlers touch
        /// them, and the server-configuration setter fills the cached flags that the
        /// trusted-clients setter only reads.
        /// </summary>
        public void Initialize(IPropertyContainer propertyContainer, NameObjectCollection parameters)
        {
            if (propertyContainer == null)
            {
                throw new ArgumentNullException("propertyContainer", "Property container is null");
            }

            m_UmcTrustedCertificateIdAdapter = propertyContainer["UmcTrustedCertificateIds"];

            if (parameters != null)
            {
                m_CpuCommon = (IConfigBase)parameters["ConfigObject"];
            }

            // This resolver supplies the notification service here and the two data-access
            // factories used later when the starting flags are read.
            IResolver dlcResolver = ((IConfigObject)m_CpuCommon).ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver;
            m_HwcnNotificationService = dlcResolver.Get<IHwcnNotificationService>();
            
            AddUmcUserControls(propertyContainer, parameters);
            SubscribeGlobalUserConfiguration();
            SubscribeUmcServerConnectionState();
            SubscribeDisableLegacyAccessControlAccessLevel();

            SetUmcServerConfigurationUserControlEnabled(dlcResolver);
            SetUmcTrustedClientsControlEnabled();
        }

        /// <summary>
        /// Both children are created and initialized before being added to Controls; the server
        /// configuration control is docked to the top, and the trusted-clients control is placed by
        /// its location.
        /// </summary>
        private void AddUmcUserControls(global::Siemens.Automation.Basics.DataBinding.IPropertyContainer propertyContainer, NameObjectCollection parameters)
        {
            var umcServerConfigurationUserControl = m_ConnectionToUserManagementFactory.CreateUserControl("UmcServerConfigurationUserControlId") as
                ICustomControlInitialize;

            InitializeUmcServerConfigurationUserControl(propertyContainer, parameters, umcServerConfigurationUserControl);

            InitializeUmcTrustedClientControl(propertyContainer, parameters);

            Controls.Add(m_UmcServerConfigurationUserControl);
            Controls.Add(m_UmcTrustedClients);
        }

        /// <summary>
        /// Every adapter in the container is passed to the trusted-clients control, in the
        /// container's property order. With a null container the list stays empty, but the control
        /// is still initialized.
        /// </summary>
        private void InitializeUmcTrustedClientControl(global::Siemens.Automation.Basics.DataBinding.IPropertyContainer propertyContainer, NameObjectCollection parameters)
        {
            var umcTrustedClientsController = m_OpcUaServerFactory.CreateUserControl("OpcUaTrustedClients") as IUserControlInit;
            IList<IPropertyAdapter> propertyAdapters = new List<IPropertyAdapter>();

            if (propertyContainer != null) 
            {
                foreach (string property in propertyContainer.Properties)
                {
                    propertyAdapters.Add(propertyContainer[property]);
                }
            }

            umcTrustedClientsController.Initialize(propertyAdapters, parameters);

            m_UmcTrustedClients = (Siemens.Automation.UI.Controls.UserControl)umcTrustedClientsController;
            // The factory's X position is kept, and the list is moved down by the same scaled 100
            // that sets the height of the docked top panel, so the list starts just below it.
            m_UmcTrustedClients.Location = new Point(m_UmcTrustedClients.Location.X, DpiAwarenessHelper.GetScaledValue(100));
            m_UmcTrustedClients.Height = DpiAwarenessHelper.GetScaledValue(400);
            m_UmcTrustedClients.Width = DpiAwarenessHelper.GetScaledValue(855);
        }

        private void InitializeUmcServerConfigurationUserControl(global::Siemens.Automation.Basics.DataBinding.IPropertyContainer propertyContainer, NameObjectCollection parameters,
            ICustomControlInitialize umcServerConfigurationUserControl)
        {
            // The child is initialized with the same container and parameters as the page before
            // it is cast to a control and sized.
            umcServerConfigurationUserControl.Initialize(propertyContainer, parameters);
            m_UmcServerConfigurationUserControl = umcServerConfigurationUserControl as Siemens.Automation.UI.Controls.UserControl;
            m_UmcServerConfigurationUserControl.Dock = DockStyle.Top;
            m_UmcServerConfigurationUserControl.Height = DpiAwarenessHelper.GetScaledValue(100);
        }

        /// <summary>
        /// Reads the starting value of all three flags and applies the server configuration rule;
        /// the notification handlers update the same flags later.
        /// </summary>
        private void SetUmcServerConfigurationUserControlEnabled(IResolver dlcResolver)
        {
            var accessControlConfigurationDataAccess = dlcResolver.Get<IAccessControlConfigurationDataAccessFactory>().Create((IConfigObject)m_CpuCommon);
            // Convert.ToBoolean reduces the stored value to a bool, and for a numeric value any
            // nonzero level counts as true.
            m_AcesControlLevel = Convert.ToBoolean(accessControlConfigurationDataAccess.AccessControlAtRuntime);

            var umcDataAccess = dlcResolver.Get<IUmcDataAccessFactory>().Create((IConfigObject)m_CpuCommon);
            m_GlobalUserManagement = umcDataAccess.GlobalUserConfiguration;
            var umcTrustedConnectionStateChange = umcDataAccess.UmcConnectionState == UmcServerActive;
            m_UmcServerConnectionState = umcTrustedConnectionStateChange;

            // This control depends only on access control and global user configuration, not on
            // the connection state.
            m_UmcServerConfigurationUserControl.Enabled = m_AcesControlLevel && m_GlobalUserManagement;
        }

        private void SetUmcTrustedClientsControlEnabled()
        {
            // The local variable is true when the certificate-id property is writable.
            bool readOnly = !m_UmcTrustedCertificateIdAdapter.ReadOnly;
            // All four conditions must hold. For example, with the server disconnected the list
            // stays disabled even when access control and global user configuration are both on.
            m_UmcTrustedClients.Enabled = (m_AcesControlLevel && m_GlobalUserManagement && m_UmcServerConnectionState) && readOnly;

            // The third child of the trusted-clients control has its own Enabled flag set to true
            // on every call, unless that child is already disposed.
            var umcTrustedControl = m_UmcTrustedClients.Controls[2];
            if (!umcTrustedControl.IsDisposed)
            {
                umcTrustedControl.Enabled = true;
            }
        }

        /// <summary>
        /// Each subscription pairs a topic name with its handler, and the returned handle is stored
        /// for Dispose.
        /// </summary>
        private void SubscribeDisableLegacyAccessControlAccessLevel()
        {
            m_DisableLegacyAccessControlAccessLevelChangeSubscription =
                m_HwcnNotificationService.Subscribe("DisableLegacyAccessControlViaAccessLevel",
                    OnAccessControlAccessLevelChange);
        }

        private void SubscribeGlobalUserConfiguration()
        {
            m_UmcConfigurationNotificationServiceSubscription =
                m_HwcnNotificationService.Subscribe("UmcConfigurationNotificationService",
                    OnGlobalUserManagementChange);
        }

        private void SubscribeUmcServerConnectionState()
        {
            m_HwcnSubscriptionDetails =
                m_HwcnNotificationService.Subscribe("UmcConnectionState",
                    OnUmcTrustedConnectionStateChange);
        }
        
        /// <summary>
        /// The payload is converted with the invariant culture, and then both controls are
        /// recomputed from the cached flags.
        /// </summary>
        private void OnAccessControlAccessLevelChange(object accessControlAccessLevel)
        {
            m_AcesControlLevel = Convert.ToBoolean(accessControlAccessLevel, CultureInfo.InvariantCulture);
            m_UmcTrustedClients.Enabled = m_AcesControlLevel && m_GlobalUserManagement && m_UmcServerConnectionState && !m_UmcTrustedCertificateIdAdapter.ReadOnly;
            m_UmcServerConfigurationUserControl.Enabled = m_AcesControlLevel && m_GlobalUserManagement;
        }

        private void OnGlobalUserManagementChange(object globalUserManagement)
        {
            // The payload is unboxed directly, so it must be a boxed bool; any other type throws
            // InvalidCastException.
            m_GlobalUserManagement = (bool)globalUserManagement;
            m_UmcTrustedClients.Enabled = m_AcesControlLevel && m_GlobalUserManagement && m_UmcServerConnectionState && !m_UmcTrustedCertificateIdAdapter.ReadOnly;
            m_UmcServerConfigurationUserControl.Enabled = m_AcesControlLevel && m_GlobalUserManagement;
        }

        /// <summary>
        /// Only the trusted-clients control depends on the connection state, so the server
        /// configuration control is left unchanged here.
        /// </summary>
        private void OnUmcTrustedConnectionStateChange(object umcTrustedConnectionStateChange)
        {
            // The invariant-culture conversion lets a numeric string such as "2" count as active,
            // just as the number 2 does.
            var isConnectionActive = Convert.ToUInt32(umcTrustedConnectionStateChange, CultureInfo.InvariantCulture);
            m_UmcServerConnectionState = isConnectionActive == UmcServerActive;

            m_UmcTrustedClients.Enabled = m_AcesControlLevel && m_GlobalUserManagement && m_UmcServerConnectionState && !m_UmcTrustedCertificateIdAdapter.ReadOnly;
        }

        /// <summary>
        /// Child controls are disposed only on the disposing path. The unsubscribe calls run on
        /// both paths and are skipped by the null-conditional operator if Initialize never set the
        /// notification service.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                m_UmcServerConfigurationUserControl?.Dispose();
                m_UmcTrustedClients?.Dispose();
            }

            m_HwcnNotificationService?.UnSubscribe(m_DisableLegacyAccessControlAccessLevelChangeSubscription);
            m_HwcnNotificationService?.UnSubscribe(m_UmcConfigurationNotificationServiceSubscription);
            m_HwcnNotificationService?.UnSubscribe(m_HwcnSubscriptionDetails);

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        ///     Kontaktdesignerunterstützung - Don't modify the content of that method!
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion
    }
}
