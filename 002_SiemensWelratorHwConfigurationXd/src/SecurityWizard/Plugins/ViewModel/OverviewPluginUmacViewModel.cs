/*
 * Builds the four status adapters shown on the security wizard's overview for one PLC, all in the
 * constructor, and exposes them through explicit interface properties. The master secret and OMS
 * communication adapters wrap the supplied adapters, with labels for true and false. Two view
 * models are fetched by name from the supplied IModelProviderUmacViewModel. The access protection
 * model feeds an adapter that folds runtime access control and its legacy flag into 0, 1 or 2. The
 * legacy access control model feeds an adapter whose five level labels each carry the configured
 * password details.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.OverviewPlugin;
using System.Text;
using Siemens.Automation.DomainServices.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    /// <summary>
    /// Defines the <see cref="OverviewPluginUmacViewModel" />
    /// </summary>
    internal class OverviewPluginUmacViewModel : IOverviewPluginUmacViewModel
    {
        /// <summary>
        /// The m_MasterSecretPropertyAdapter
        /// </summary>
        private readonly PropertyAdapterBase m_MasterSecretPropertyAdapter;

        /// <summary>
        /// The m_OmsCommunicationPropertyAdapter
        /// </summary>
        private readonly PropertyAdapterBase m_OmsCommunicationPropertyAdapter;
        /// <summary>
        /// Combined access control adapter. Its value is 0, 1 or 2, as derived by
        /// GetAccessControlPropertyValue.
        /// </summary>
        private readonly PropertyAdapterBase m_AccessControlPropertyAdapter;
        /// <summary>
        /// Legacy access level adapter, whose level labels are built once in the constructor.
        /// </summary>
        private readonly PropertyAdapterBase m_LegacyPlcProtectionPropertyAdapter;

        /// <summary>
        /// The m_LegacyProtectionPasswordViewModel
        /// </summary>
        private readonly ILegacyAccessControlViewModel m_LegacyProtectionPasswordViewModel;


        /// <summary>
        /// Only the two status adapters are checked for null. The plc and the provider are used as
        /// given.
        /// </summary>
        public OverviewPluginUmacViewModel(ICoreObject plc, IPropertyAdapter masterSecretUmacAdapter, IPropertyAdapter omsCommunicationUmacAdapter, IModelProviderUmacViewModel validationUmacViewModels)
        {
            if (masterSecretUmacAdapter == null)
            {
                throw new ArgumentNullException("masterSecretUmacAdapter");
            }

            if (omsCommunicationUmacAdapter == null)
            {
                throw new ArgumentNullException("omsCommunicationUmacAdapter");
            }

            // left side overview master secret
            m_MasterSecretPropertyAdapter = new OverviewStatusPropertyAdapter(masterSecretUmacAdapter)
            {
                NamedValues = CreateNamedValueList(ReadString("OverviewPlcAccessProtectionStatus_Enabled"),
                    ReadString("OverviewPlcAccessProtectionStatus_Disabled"))
            };

            // left side overview OMS
            m_OmsCommunicationPropertyAdapter = new OverviewStatusPropertyAdapter(omsCommunicationUmacAdapter)
            {
                NamedValues = CreateNamedValueList(ReadString("OverviewProtectionOfConfidentialPlcDataStatus_Enabled"),
                    ReadString("OverviewProtectionOfConfidentialPlcDataStatus_Disabled"))
            };

            // The provider returns object. The cast throws InvalidCastException if the result does
            // not implement IAccessProtectionViewModel, and a null result makes the next line
            // throw.
            var indentificationAdapter = (IAccessProtectionViewModel)validationUmacViewModels.CreateViewModels(plc, "AccessProtectionViewModel");
            // The initial value is computed from the two adapters at construction. For example,
            // runtime status 1 with the legacy flag true gives 2.
            m_AccessControlPropertyAdapter = new OverviewAccessControlPropertyAdapter(indentificationAdapter.AccessControlAtRuntime, indentificationAdapter.LegacyAccessControlViaAccessLevel, GetAccessControlPropertyValue(indentificationAdapter.AccessControlAtRuntime, indentificationAdapter.LegacyAccessControlViaAccessLevel))
            {
                NamedValues = CreateAccessNamedValueList(ReadString("AccessControlStatus_Disabled"),
                    ReadString("AccessControlStatus_Enabled"),
                    ReadString("AccessControlStatus_EnabledWithLegacy"))
            };

            // This field must be set before the adapter below is built and before
            // CreateNamedValuesForPlcAccess runs, since both read it.
            m_LegacyProtectionPasswordViewModel = (LegacyAccessControlViewModel)validationUmacViewModels.CreateViewModels(plc, "LegacyAccessControlViewModel");

            m_LegacyPlcProtectionPropertyAdapter = new OverviewLegacyControlPropertyAdapter(m_LegacyProtectionPasswordViewModel, Convert.ToUInt32(m_LegacyProtectionPasswordViewModel.AccessLevelAdapter.PropertyValue, CultureInfo.InvariantCulture));
            // Labels are assigned after construction, once the field read by
            // CreateNamedValuesForPlcAccess is set.
            m_LegacyPlcProtectionPropertyAdapter.NamedValues = CreateNamedValuesForPlcAccess();
        }

        /// <summary>
        /// The CreateNamedValueList
        /// </summary>
        /// <param name="enabledValue">The enabledValue<see cref="MultiLanguageString"/></param>
        /// <param name="disabledValue">The disabledValue<see cref="MultiLanguageString"/></param>
        /// <returns>The <see cref="List{NamedValue}"/></returns>
        protected List<NamedValue> CreateNamedValueList(MultiLanguageString enabledValue,
            MultiLanguageString disabledValue)
        {
            // The first argument labels true and the second labels false, so the argument order
            // decides which text appears for each state.
            return new List<NamedValue>
            {
                new NamedValue(enabledValue, true),
                new NamedValue(disabledValue, false)
            };
        }

        private List<NamedValue> CreateAccessNamedValueList(MultiLanguageString enabledValue,
            MultiLanguageString disabledValue,
            MultiLanguageString legacyEnabled)
        {
            // The arguments label 0, 1 and 2 in order, matching GetAccessControlPropertyValue. The
            // constructor passes the disabled text, then enabled, then enabled-with-legacy.
            return new List<NamedValue>
            {
                new NamedValue(enabledValue, (uint)0),
                new NamedValue(disabledValue, (uint)1),
                new NamedValue(legacyEnabled, (uint)2)
            };
        }

        private List<NamedValue> CreateNamedValuesForPlcAccess()
        {
            // Each details string may be null or empty when that password is not configured.
            IAccessLabelPasswordMessageProvider accessLabelProvider = new AccessLabelPasswordMessageProvider(m_LegacyProtectionPasswordViewModel);
            string failSafeText = accessLabelProvider.GetConfiguredFailSafePasswordDetails();
            string fullAccessText = accessLabelProvider.GetConfiguredFullPasswordDetails();
            string readAccessText = accessLabelProvider.GetConfiguredReadPasswordDetails();
            string hmiAccessText = accessLabelProvider.GetConfiguredHmiPasswordDetails();

            StringBuilder passwordLevelText = new StringBuilder();
            // Null or empty details are skipped, and each kept one goes on its own line in the
            // order fail-safe, full, read, HMI. If none is configured, every label is just its
            // heading followed by a newline.
            if (!string.IsNullOrEmpty(failSafeText))
            {
                passwordLevelText.AppendLine(failSafeText);
            }

            if (!string.IsNullOrEmpty(fullAccessText))
            {
                passwordLevelText.AppendLine(fullAccessText);
            }

            if (!string.IsNullOrEmpty(readAccessText))
            {
                passwordLevelText.AppendLine(readAccessText);
            }

            if (!string.IsNullOrEmpty(hmiAccessText))
            {
                passwordLevelText.AppendLine(hmiAccessText);
            }

            // The same password text is appended to all five level headings, so labels for levels
            // 1 to 5 differ only in their first line. The text is built once, so later password
            // edits do not change these labels.
            return new List<NamedValue>
            {
                new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_first + "\n" + passwordLevelText), (uint)1),
                new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_Second + "\n" + passwordLevelText), (uint)2),
                new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_third + "\n" + passwordLevelText), (uint)3),
                new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_fourth + "\n" + passwordLevelText), (uint)4),
                new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_fifth + "\n" + passwordLevelText), (uint)5)
            };
        }

        /// <summary>
        /// Maps status 0 to 0, and status 1 with the optional flag true to 2. Any other status, for
        /// example 1 with the flag false or 3, maps to 1. The flag is unboxed to bool only when the
        /// status is 1, so a non-bool flag throws InvalidCastException only in that case.
        /// </summary>
        private uint GetAccessControlPropertyValue(IPropertyAdapter statusAdapter, IPropertyAdapter optionalStatusAdapter)
        {
            var accessControlStatus = Convert.ToInt16(statusAdapter.PropertyValue, CultureInfo.InvariantCulture);

            if (accessControlStatus == 0)
                return 0u;
            if (accessControlStatus == 1 && (bool)optionalStatusAdapter.PropertyValue)
                return 2u;
            return 1u;
        }

        /// <summary>
        /// The ReadString
        /// </summary>
        /// <param name="resourceName">The resourceName<see cref="string"/></param>
        /// <returns>The <see cref="MultiLanguageString"/></returns>
        protected MultiLanguageString ReadString(string resourceName)
        {
            // The argument is a resource key looked up through SecurityWizardResources, not
            // display text.
            return new MultiLanguageString(resourceName, typeof(SecurityWizardResources));
        }

        /// <summary>
        /// Gets the MasterSecretStatusPropertyAdapter
        /// </summary>
        IPropertyAdapter IOverviewPluginUmacViewModel.MasterSecretStatusPropertyAdapter => m_MasterSecretPropertyAdapter;

        /// <summary>
        /// Gets the OmsCommunicationStatusPropertyAdapter
        /// </summary>
        IPropertyAdapter IOverviewPluginUmacViewModel.OmsCommunicationStatusPropertyAdapter => m_OmsCommunicationPropertyAdapter;

        /// <summary>
        /// Exposes the combined adapter, whose values 0 to 2 match the three labels from
        /// CreateAccessNamedValueList.
        /// </summary>
        IPropertyAdapter IOverviewPluginUmacViewModel.AccessConfigurationStatusPropertyAdapter => m_AccessControlPropertyAdapter;

        IPropertyAdapter IOverviewPluginUmacViewModel.LegacyPlcProtectionStatusPropertyAdapter => m_LegacyPlcProtectionPropertyAdapter;
    }
}
