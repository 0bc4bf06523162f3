/*
 * Wraps three supplied status adapters for master secret, OMS communication and PLC protection in
 * OverviewStatusPropertyAdapter instances, each with display labels for the overview page. The two
 * boolean states get enabled and disabled texts read from SecurityWizardResources by key. PLC
 * protection gets five plain level headings for values 1 to 5. All wrappers and labels are created
 * once in the constructor and read back through explicit interface properties. Unlike the UMAC
 * variant, the adapters are passed in directly and the level labels carry no password details.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    /// <summary>
    /// Defines the <see cref="OverviewPluginViewModel" />
    /// </summary>
    public class OverviewPluginViewModel : IOverviewPluginViewModel
    {
        /// <summary>
        /// The m_MasterSecretPropertyAdapter
        /// </summary>
        private OverviewStatusPropertyAdapter m_MasterSecretPropertyAdapter;

        /// <summary>
        /// The m_OmsCommunicationPropertyAdapter
        /// </summary>
        private OverviewStatusPropertyAdapter m_OmsCommunicationPropertyAdapter;

        /// <summary>
        /// The m_PlcProtectionPropertyAdapter
        /// </summary>
        private OverviewStatusPropertyAdapter m_PlcProtectionPropertyAdapter;

        /// <summary>
        /// Initializes a new instance of the <see cref="OverviewPluginViewModel"/> class.
        /// </summary>
        /// <param name="masterSecretAdapter">The masterSecretAdapter <see cref="IPropertyAdapter"/></param>
        /// <param name="omsCommunicationAdapter">The omsCommunicationAdapter <see cref="IPropertyAdapter"/></param>
        /// <param name="plcProtectionAdapter">The plcProtectionAdapter <see cref="IPropertyAdapter"/></param>
        public OverviewPluginViewModel(IPropertyAdapter masterSecretAdapter, IPropertyAdapter omsCommunicationAdapter,
            IPropertyAdapter plcProtectionAdapter)
        {
            // All three adapters are mandatory. The checks run before any wrapper is created, so a
            // null argument yields ArgumentNullException rather than a failure inside a wrapper's
            // constructor.
            if (masterSecretAdapter == null)
            {
                throw new ArgumentNullException("masterSecretAdapter");
            }
            if (omsCommunicationAdapter == null)
            {
                throw new ArgumentNullException("omsCommunicationAdapter");
            }
            if (plcProtectionAdapter == null)
            {
                throw new ArgumentNullException("plcProtectionAdapter");
            }

            // The wrapper forwards the source's value and change events, and its labels are set
            // right after construction.
            m_MasterSecretPropertyAdapter = new OverviewStatusPropertyAdapter(masterSecretAdapter);
            m_MasterSecretPropertyAdapter.NamedValues = CreateNamedValueList(ReadString("OverviewPlcAccessProtectionStatus_Enabled"), ReadString("OverviewPlcAccessProtectionStatus_Disabled"));

            m_OmsCommunicationPropertyAdapter = new OverviewStatusPropertyAdapter(omsCommunicationAdapter);
            m_OmsCommunicationPropertyAdapter.NamedValues = CreateNamedValueList(ReadString("OverviewProtectionOfConfidentialPlcDataStatus_Enabled"), ReadString("OverviewProtectionOfConfidentialPlcDataStatus_Disabled"));

            // Building the labels before the wrapper is harmless here, because
            // CreateNamedValuesForPlcAccess reads no instance state.
            var NamedValuesForPlcAccess = CreateNamedValuesForPlcAccess();
            m_PlcProtectionPropertyAdapter = new OverviewStatusPropertyAdapter(plcProtectionAdapter);
            m_PlcProtectionPropertyAdapter.NamedValues = NamedValuesForPlcAccess;
        }

        /// <summary>
        /// The CreateNamedValuesForPlcAccess
        /// </summary>
        /// <returns>The <see cref="List{NamedValue}"/></returns>
        private List<NamedValue> CreateNamedValuesForPlcAccess()
        {
            // Values 1 to 5 are typed uint and paired with the column headings from
            // DialogResource, with no password text appended.
            return new List<NamedValue>
            {
                new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_first), (uint)1),
                new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_Second), (uint)2),
                new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_third), (uint)3),
                new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_fourth), (uint)4),
                new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_fifth), (uint)5)
            };
        }

        /// <summary>
        /// The CreateNamedValueList
        /// </summary>
        /// <param name="value1">The value1<see cref="MultiLanguageString"/></param>
        /// <param name="value2">The value2<see cref="MultiLanguageString"/></param>
        /// <returns>The <see cref="List{NamedValue}"/></returns>
        private List<NamedValue> CreateNamedValueList(MultiLanguageString value1, MultiLanguageString value2)
        {
            // value1 labels true and value2 labels false. The constructor passes the enabled text
            // first.
            return new List<NamedValue>
            {
                new NamedValue(value1, true),
                new NamedValue(value2, false)
            };
        }

        /// <summary>
        /// The ReadString
        /// </summary>
        /// <param name="resourceName">The resourceName<see cref="string"/></param>
        /// <returns>The <see cref="MultiLanguageString"/></returns>
        private MultiLanguageString ReadString(string resourceName)
        {
            // The argument is a resource key resolved through SecurityWizardResources, so a
            // misspelt key finds no text.
            return new MultiLanguageString(resourceName, typeof(SecurityWizardResources));
        }

        /// <summary>
        /// Gets the MasterSecretStatusPropertyAdapter
        /// </summary>
        IPropertyAdapter IOverviewPluginViewModel.MasterSecretStatusPropertyAdapter => m_MasterSecretPropertyAdapter;

        /// <summary>
        /// Gets the OmsCommunicationStatusPropertyAdapter
        /// </summary>
        IPropertyAdapter IOverviewPluginViewModel.OmsCommunicationStatusPropertyAdapter => m_OmsCommunicationPropertyAdapter;

        /// <summary>
        /// Gets the PlcProtectionStatusPropertyAdapter
        /// </summary>
        IPropertyAdapter IOverviewPluginViewModel.PlcProtectionStatusPropertyAdapter => m_PlcProtectionPropertyAdapter;
    }
}
