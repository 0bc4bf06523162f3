/*
 * Builds an overview control that lists four security statuses, each from a header text, a
 * property adapter from the view model and an accessible name. The constructor applies DPI scaling
 * and runs InitializeComponent. It then stores the view model and only after that calls
 * LoadOverviewPluginControls, which reads it. LoadOverviewPluginControls passes the three lists to
 * an OverviewControlBuilder and adds the TableLayoutPanel it creates. The builder is kept in a
 * field so Dispose can release it along with the components container.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel;
using Siemens.Automation.UI.Controls.Layout;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    public class OverviewPluginUmacView : Siemens.Automation.UI.Controls.UserControl
    {
        //PD-571 - Data members of Overview panel changed name and width
        private readonly IOverviewPluginUmacViewModel m_OverviewPluginViewModel;
        private const string s_AccessibleNamePlcProtection = "ProtectionOfConfidentialPlcDataLabel";
        private const string s_AccessibleNameHmiCommunication = "PgPcModeAndHmiCommunicationLabel";        
        private const string s_AccessibleNameLegacyPlcAccess = "LegacyPlcAccessProtectionLabel";
        private const string s_AccessibleNamePlcAccess = "PlcAccessProtectionLabel";
        private IOverviewControlBuilder m_UmacOverviewControlBuilder;
        private IContainer components;
        private const string m_OverviewWizardPageViewNameAccName = "UmacOverviewPluginView";
        internal OverviewPluginUmacView(IOverviewPluginUmacViewModel overviewPluginViewModel)
        {
            // Layout is suspended while scaling and child controls are applied, and resumed once
            // at the end.
            SuspendLayout();
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            InitializeComponent();
            // Must be set before LoadOverviewPluginControls, which dereferences it for the
            // adapters.
            m_OverviewPluginViewModel = overviewPluginViewModel;
            LoadOverviewPluginControls();
            ResumeLayout();
        }

        private void LoadOverviewPluginControls()
        {
            // All three lists use one order: confidential PLC data, PG/PC and HMI communication,
            // PLC access, then legacy PLC access. Any change to one list has to be made in the
            // other two as well.
            IList<MultiLanguageString> headers = new List<MultiLanguageString>
                                                     {
                                                         new MultiLanguageString(SecurityWizardResources.OverviewProtectionOfConfidentialPlcData),
                                                         new MultiLanguageString(SecurityWizardResources.OverviewPgPcModeAndHmiCommunicationStatus),
                                                         new MultiLanguageString(SecurityWizardResources.OverviewPlcAccessProtectionStatus),
                                                         new MultiLanguageString(SecurityWizardResources.LegacyPlcAccessProtectionStatus),
                                                     };

            IList<IPropertyAdapter> propertyAdapter = new List<IPropertyAdapter>
            {
                m_OverviewPluginViewModel.MasterSecretStatusPropertyAdapter,
                m_OverviewPluginViewModel.OmsCommunicationStatusPropertyAdapter,
                m_OverviewPluginViewModel.AccessConfigurationStatusPropertyAdapter,
                m_OverviewPluginViewModel.LegacyPlcProtectionStatusPropertyAdapter
            };

            IList<string> accName = new List<string>()
            {
                              s_AccessibleNamePlcProtection,
                              s_AccessibleNameHmiCommunication,
                              s_AccessibleNamePlcAccess,
                              s_AccessibleNameLegacyPlcAccess,
            };
            // Kept in a field rather than a local because Dispose releases it.
            m_UmacOverviewControlBuilder = new OverviewControlBuilder(accName, headers, propertyAdapter);

            TableLayoutPanel overviewPanel = m_UmacOverviewControlBuilder.CreateOverviewControl();
            DpiAwarenessHelper.AddControl(this, overviewPanel);
        }
        //PD-571 ---------Data members of Overview panel changed name and width---------------------------

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Disposing IOveriewControlBuilder
            if (m_UmacOverviewControlBuilder != null)
            {
                // Released outside the disposing check and then cleared, so a second Dispose call
                // skips it.
                m_UmacOverviewControlBuilder.Dispose();
                m_UmacOverviewControlBuilder = null;
            }

            base.Dispose(disposing);
        }
        /// <summary>
        /// Sets the accessible name and creates the components container. It then applies
        /// font-based auto scaling, following the constructor's ApplyAutoScaleMode call that passed
        /// no explicit mode.
        /// </summary>
        private void InitializeComponent()
        {
            this.AccessibleName = m_OverviewWizardPageViewNameAccName;
            this.components = new Container();
            DpiAwarenessHelper.ApplyAutoScaleMode(this, System.Windows.Forms.AutoScaleMode.Font);
        }
    }
}
