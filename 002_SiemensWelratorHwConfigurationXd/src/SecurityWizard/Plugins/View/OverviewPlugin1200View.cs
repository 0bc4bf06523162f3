/*
 * Builds a Windows Forms user control that shows a five-row security overview for the 1200
 * configuration case. Each row pairs a localized caption with status values read from the
 * view-model. The constructor stores the view-model and then calls LoadOverviewPluginControls.
 * That method builds three collections in matching order (captions, accessible names and an
 * index-keyed map of property adapters) and hands them to a UmcOverviewControlBuilder. The table
 * panel the builder returns is added to this control. The builder stays in a field so that Dispose
 * can release it together with the designer container.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel;
using Siemens.Automation.UI.Controls.Layout;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Represents overview plugin for 1200 configuration use case
    /// </summary>
    public class OverviewPlugin1200View : UserControl
    {
        #region Fields

        /// <summary>
        ///   Overview plugin view-model
        /// </summary>
        private readonly IOverviewPluginViewModelFor1200 m_OverviewPluginViewModel;

        /// <summary>
        ///   Accessible name for first label
        /// </summary>
        private const String s_AccessibleNamePlcProtection = "ProtectionOfConfidentialPlcDataLabel";

        /// <summary>
        ///   Accessible name for second label
        /// </summary>
        private const String s_AccessibleNameHmiCommunication = "PgPcModeAndHmiCommunicationLabel";

        /// <summary>
        ///   Accessible name for third label
        /// </summary>
        private const String s_AccessibleNameLegacyPlcAccess = "LegacyPlcAccessProtectionLabel";

        /// <summary>
        ///   Accessible name for fourth label
        /// </summary>
        private const String s_AccessibleNamePlcAccess = "PlcAccessProtectionLabel";

        /// <summary>
        ///   Overview control creator
        /// </summary>
        private IOverviewControlBuilder m_OverviewControlBuilder;

        /// <summary>
        ///   Accessible name for fifth label
        /// </summary>
        private const String s_AccessibleNameAuthentication = "EvtaLinuthenticationLabel";

        /// <summary>
        ///   Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of <see cref="OverviewPlugin1200View"/>
        /// </summary>
        /// <param name="overviewPluginViewModel">>Overview plugin view-model</param>
        internal OverviewPlugin1200View(IOverviewPluginViewModelFor1200 overviewPluginViewModel)
        {
            // Layout is suspended until every control has been added, so the DPI settings,
            // designer setup and table insertion lead to one layout pass at ResumeLayout.
            SuspendLayout();

            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            DpiAwarenessHelper.ApplyAutoScaleMode(this);

            // InitializeComponent sets AutoScaleMode to Font after the DPI helper calls above, so
            // the value it assigns is the one left in place.
            InitializeComponent();

            // The view-model must be assigned before LoadOverviewPluginControls runs, because that
            // method reads five property adapters from it.
            m_OverviewPluginViewModel = overviewPluginViewModel;
            LoadOverviewPluginControls();

            ResumeLayout();
        }
        #endregion

        #region Methods

        /// <summary>
        ///   Creates the overview command controls.
        /// </summary>
        private void LoadOverviewPluginControls()
        {
            // Row order is fixed by position across captions, the binding map keys and accessible
            // names. For example, position 2 is the PLC access protection caption, the access
            // configuration adapter and the PlcAccess accessible name. Position 4 is the legacy
            // caption, adapter and name. When adding or reordering a row, change all three
            // collections together.
            IList<MultiLanguageString> captions = new List<MultiLanguageString>
                                              {
                                                  new MultiLanguageString(
                                                      SecurityWizardResources.OverviewProtectionOfConfidentialPlcData),
                                                  new MultiLanguageString(
                                                      SecurityWizardResources.OverviewPgPcModeAndHmiCommunicationStatus),
                                                  new MultiLanguageString(
                                                      SecurityWizardResources.OverviewPlcAccessProtectionStatus),
                                                  new MultiLanguageString(
                                                      SecurityWizardResources.AccessWithoutAuthenticationOverviewLabel),
                                                      new MultiLanguageString(
                                                      SecurityWizardResources.LegacyPlcAccessProtectionStatus)
                                              };

            // Keys 0 to 4 mirror the caption positions. Each value is a list, so a row can hold
            // several adapters, although every row here binds exactly one.
            IDictionary<int, IList<IPropertyAdapter>> propertyBindingMap = new Dictionary<int, IList<IPropertyAdapter>>();

            propertyBindingMap.Add(0, new List<IPropertyAdapter>
                                                    {
                                                        m_OverviewPluginViewModel.MasterSecretStatusPropertyAdapter
                                                    });

            propertyBindingMap.Add(1, new List<IPropertyAdapter>
                                                    {
                                                        m_OverviewPluginViewModel.OmsCommunicationStatusPropertyAdapter
                                                    });

            propertyBindingMap.Add(2, new List<IPropertyAdapter>
                                                    {
                                                        m_OverviewPluginViewModel.AccessConfigurationStatusPropertyAdapter
                                                    });

            propertyBindingMap.Add(3, new List<IPropertyAdapter>
                                                    {
                                                        m_OverviewPluginViewModel.AnonymousUserAuthenticationPropertyAdapter
                                                    });

            propertyBindingMap.Add(4, new List<IPropertyAdapter>
                                                    {
                                                        m_OverviewPluginViewModel.LegacyPlcProtectionStatusPropertyAdapter
                                                    });

            // The order here follows the captions list, not the numbering in the field comments.
            // The PlcAccess name sits third and the legacy name sits fifth, so they stay matched
            // to their captions.
            IList<String> accessibleNames = new List<String>
                                                    {
                                                        s_AccessibleNamePlcProtection,
                                                        s_AccessibleNameHmiCommunication,
                                                        s_AccessibleNamePlcAccess,
                                                        s_AccessibleNameAuthentication,
                                                        s_AccessibleNameLegacyPlcAccess
                                                    };

            // The builder is kept in a field rather than a local because Dispose must release it
            // when the view is torn down.
            m_OverviewControlBuilder = new UmcOverviewControlBuilder(accessibleNames, captions, propertyBindingMap);

            Siemens.Automation.UI.Controls.Layout.TableLayoutPanel overviewControl = m_OverviewControlBuilder.CreateOverviewControl();

            // The table is attached through DpiAwarenessHelper with this view as the parent, while
            // layout is still suspended from the constructor.
            DpiAwarenessHelper.AddControl(this, overviewControl);

        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit dispose (disposing true), not
            // on the finalizer path.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            // The builder is released whatever the value of disposing. It is created only in
            // LoadOverviewPluginControls, so the null check covers a view whose construction did
            // not get that far.
            if (m_OverviewControlBuilder != null)
            {
                m_OverviewControlBuilder.Dispose();
                // Clearing the field means a second Dispose call skips the builder instead of
                // disposing it again.
                m_OverviewControlBuilder = null;
            }

            // The base call comes last so the owned objects are released while the control is
            // still intact.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion

        #endregion
    }
}
