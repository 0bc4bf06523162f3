/*
 * Shows an overview table with three entries: confidential PLC data protection, PG/PC mode and HMI
 * communication, and PLC access protection. The constructor applies font-based DPI scaling, names
 * the control and stores the view model. LoadOverviewPluginControls then reads one property
 * adapter for each entry, passes the headings, adapters and accessible names to an
 * OverviewControlBuilder, and adds the returned table. Dispose releases that builder.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Security.AuditLog;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel;
using Siemens.Automation.Opns.Mapper;
using Siemens.Automation.UI.Controls.Layout;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Overview plugin UI.
    /// </summary>
    public class OverviewPluginView : UserControl
    {
        #region Fields

        private const string s_AccessibleNamePlcProtection = "ProtectionOfConfidentialPlcDataLabel";
        private const string s_AccessibleNameHmiCommunication = "PgPcModeAndHmiCommunicationLabel";
        private const string s_AccessibleNamePlcAccess = "PlcAccessProtectionLabel";
        /// <summary>
        /// Source of the three status adapters. It is set in the constructor after
        /// InitializeComponent but before LoadOverviewPluginControls, which reads it.
        /// </summary>
        private readonly IOverviewPluginViewModel m_OverviewPluginViewModel;
        private IOverviewControlBuilder m_OverviewControlBuilder;
        private Container _components;
        private const string m_OverviewWizardPageViewNameAccName = "OverviewWizardPageView";

        #endregion

        #region Constructor

        internal OverviewPluginView(IOverviewPluginViewModel overviewPluginViewModel)
            : base()
        {
            // Scaling is applied with layout suspended. The constructor resumes layout only after
            // the table has been added.
            this.SuspendLayout();
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            DpiAwarenessHelper.ApplyAutoScaleMode(this, System.Windows.Forms.AutoScaleMode.Font);


            this.InitializeComponent();
            m_OverviewPluginViewModel = overviewPluginViewModel;
            LoadOverviewPluginControls();
            this.ResumeLayout();
        }

        #endregion

        #region Private

        /// <summary>
        /// The three lists are filled in the same order, so index i of the headings, adapters and
        /// accessible names belongs to one entry. Unlike the seven-entry overview, each entry here
        /// has exactly one adapter, passed as a flat list rather than a dictionary.
        /// </summary>
        private void LoadOverviewPluginControls()
        {
            // First create strings for each column.
            List<MultiLanguageString> properties = new List<MultiLanguageString>();
            properties.Add(new MultiLanguageString(SecurityWizardResources.OverviewProtectionOfConfidentialPlcData));
            properties.Add(new MultiLanguageString(SecurityWizardResources.OverviewPgPcModeAndHmiCommunicationStatus));
            properties.Add(new MultiLanguageString(SecurityWizardResources.OverviewPlcAccessProtectionStatus));

            // Second create a list of property adapters containing the respective values.
            List<IPropertyAdapter> propertyValues = new List<IPropertyAdapter>();
            propertyValues.Add(m_OverviewPluginViewModel.MasterSecretStatusPropertyAdapter);
            propertyValues.Add(m_OverviewPluginViewModel.OmsCommunicationStatusPropertyAdapter);
            propertyValues.Add(m_OverviewPluginViewModel.PlcProtectionStatusPropertyAdapter);

            List<string> accessibilityNames = new List<string>();
            accessibilityNames.Add(s_AccessibleNamePlcProtection);
            accessibilityNames.Add(s_AccessibleNameHmiCommunication);
            accessibilityNames.Add(s_AccessibleNamePlcAccess);

            // The builder is kept in the field so Dispose can release it after the table has been
            // created.
            m_OverviewControlBuilder = new OverviewControlBuilder(accessibilityNames, properties, propertyValues);
            TableLayoutPanel tableLayPan = m_OverviewControlBuilder.CreateOverviewControl();
            this.Controls.Add(tableLayPan);
        }

        #region Overrides

        /// <summary>
        /// The component container is released only on explicit disposal. The builder is released
        /// on every call and nulled, so a repeated call does not dispose it twice.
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

            if (m_OverviewControlBuilder != null)
            {
                m_OverviewControlBuilder.Dispose();
                m_OverviewControlBuilder = null;
            }

            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Gives the view its accessible name and creates the component container that Dispose
        /// releases.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506: AvoidExcessiveClassCoupling", Justification = "This method calls the generated code of the designer.")]
        private void InitializeComponent()
        {
            this.AccessibleName = m_OverviewWizardPageViewNameAccName;
            this._components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
