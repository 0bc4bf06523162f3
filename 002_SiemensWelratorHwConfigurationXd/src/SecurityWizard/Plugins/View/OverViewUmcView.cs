/*
 * Shows an overview of the security settings as a table of seven entries, built from the wizard
 * page's view model. The constructor keeps the view model, applies font-based DPI scaling and
 * names the control in InitializeComponent. OverViewUmcPluginControls then assembles the headings,
 * the property adapters for each entry and the accessible names, and passes them to a
 * UmcOverviewControlBuilder; the table it returns is added to the view. The builder stays in a
 * field so Dispose can release it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.Interfaces;
using Siemens.Automation.UI.Controls.Layout;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// OverView plugin UI.
    /// </summary>
    internal class OverViewUmcView : UserControl
    {
        #region Fields
        /// <summary>
        /// Supplies every property adapter shown in the overview. It is readonly and set once in
        /// the constructor.
        /// </summary>
        private readonly IOverViewUmcWizardPageViewModel m_OverviewUmcWizardPageViewModel;
        /// <summary>
        /// Accessible names for the seven entries. The order in which OverViewUmcPluginControls
        /// lists them, not the order declared here, pairs them with the headings; the legacy name
        /// is declared third but listed last.
        /// </summary>
        private const string s_AccessibleNamePlcProtection = "ProtectionOfConfidentialPlcDataLabel";
        private const string s_AccessibleNameHmiCommunication = "PgPcModeAndHmiCommunicationLabel";
        private const string s_AccessibleNameLegacyPlcAccess = "LegacyPlcAccessProtectionLabel";
        private const string s_AccessibleNamePlcAccess = "PlcAccessProtectionLabel";
        private const string s_AccessibleNameUserManagement = "UserManagementLabel";
        private const string s_AccessibleNameUserManagementConnectionServer = "UserManagementConnectionServerLabel";
        private const string s_AccessibleNameAuthentication = "EvtaLinuthenticationLabel";
        /// <summary>
        /// Kept in a field so Dispose can release the builder after the table has been created.
        /// </summary>
        private IOverviewControlBuilder m_UmacOverviewControlBuilder;
        private Container _components;
        private const string m_OverviewUmacViewNameAccName = "UmcOverviewView";

        #endregion

        #region Constructor

        internal OverViewUmcView(IOverViewUmcWizardPageViewModel overviewUmcWizardPageViewModel)
            : base()
        {
            // Assigned before OverViewUmcPluginControls, which reads all of its adapters.
            m_OverviewUmcWizardPageViewModel = overviewUmcWizardPageViewModel;
            // Layout stays suspended while scaling is applied and the table is added, and is
            // resumed once at the end.
            this.SuspendLayout();
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            DpiAwarenessHelper.ApplyAutoScaleMode(this, System.Windows.Forms.AutoScaleMode.Font);
            this.InitializeComponent();
            OverViewUmcPluginControls();
            this.ResumeLayout();
        }
        #endregion

        #region Private

        /// <summary>
        /// Builds three collections in matching order: heading i, dictionary key i and accessible
        /// name i describe the same entry, from 0 for confidential PLC data to 6 for legacy PLC
        /// access. When adding or moving an entry, change all three together.
        /// </summary>
        private void OverViewUmcPluginControls()
        {
            IList<MultiLanguageString> properties = new List<MultiLanguageString>()
            {
                    new MultiLanguageString(SecurityWizardResources.OverviewProtectionOfConfidentialPlcData),
                    new MultiLanguageString(SecurityWizardResources.OverviewPgPcModeAndHmiCommunicationStatus),
                    new MultiLanguageString(SecurityWizardResources.PLCAccessProtectionDisplayHeader),
                    new MultiLanguageString(SecurityWizardResources.UserManagementConfigurationOverviewLabel),
                    new MultiLanguageString(SecurityWizardResources.UserManagementConnectionServerOverviewLabel),
                    new MultiLanguageString(SecurityWizardResources.AccessWithoutAuthenticationOverviewLabel),
                    new MultiLanguageString(SecurityWizardResources.LegacyPlcAccessProtectionStatus)
            };
            // Keys run from 0 to 6 without gaps. Each value is a list because an entry can carry
            // several values; key 4 holds the server address, connection state and server id
            // adapters, in that order.
            IDictionary<int, IList<IPropertyAdapter>> propertyValues = new Dictionary<int, IList<IPropertyAdapter>>()
            {
                    {0, new List<IPropertyAdapter>(){m_OverviewUmcWizardPageViewModel.MasterSecretStatusPropertyAdapter}},
                    {1, new List<IPropertyAdapter>(){m_OverviewUmcWizardPageViewModel.OmsCommunicationStatusPropertyAdapter}},
                    {2, new List<IPropertyAdapter>(){m_OverviewUmcWizardPageViewModel.PlcProtectionStatusPropertyAdapter}},
                    {3, new List<IPropertyAdapter>(){m_OverviewUmcWizardPageViewModel.UserManagementStatusPropertyAdapter}},
                    {4, new List<IPropertyAdapter>()
                    {
                            m_OverviewUmcWizardPageViewModel.UserManagementConnectionServerAddressUiPropertyAdapter,
                            m_OverviewUmcWizardPageViewModel.UserManagementConnectionStateUiPropertyAdapter,
                            m_OverviewUmcWizardPageViewModel.UserManagementConnectionServerIdUiPropertyAdapter
                    }},
                    {5, new List<IPropertyAdapter>() {m_OverviewUmcWizardPageViewModel.AuthenticationStatusPropertyAdapter}},
                    {6, new List<IPropertyAdapter>{m_OverviewUmcWizardPageViewModel.LegacyPlcProtectionStatusPropertyAdapter}}
            };
            IList<string> accessibilityNames = new List<string>()
            {
                    s_AccessibleNamePlcProtection,
                    s_AccessibleNameHmiCommunication,
                    s_AccessibleNamePlcAccess,
                    s_AccessibleNameUserManagement,
                    s_AccessibleNameUserManagementConnectionServer,
                    s_AccessibleNameAuthentication,
                    s_AccessibleNameLegacyPlcAccess
            };


            // The builder receives the three collections and returns the table, which
            // DpiAwarenessHelper.AddControl places in this view.
            m_UmacOverviewControlBuilder = new UmcOverviewControlBuilder(accessibilityNames, properties, propertyValues);
            TableLayoutPanel tableLayPan = m_UmacOverviewControlBuilder.CreateOverviewControl();
            DpiAwarenessHelper.AddControl(this, tableLayPan);
        }

        #region Overrides

        /// <summary>
        /// The component container is released only when disposing is true. The builder is released
        /// on every call and then nulled, so a later call skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_components != null)
                {
                    _components.Dispose();
                }
            }

            if (m_UmacOverviewControlBuilder != null)
            {
                m_UmacOverviewControlBuilder.Dispose();
                m_UmacOverviewControlBuilder = null;
            }

            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Names the view for accessibility and creates the component container that Dispose
        /// releases.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506: AvoidExcessiveClassCoupling", Justification = "This method calls the generated code of the designer.")]
        private void InitializeComponent()
        {
            this.AccessibleName = m_OverviewUmacViewNameAccName;
            this._components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
