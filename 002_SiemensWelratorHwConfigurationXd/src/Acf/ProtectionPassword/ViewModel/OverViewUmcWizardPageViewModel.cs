/*
 * Builds the read-only status adapters for the security wizard's overview page. Each adapter wraps
 * source adapters or sub-view-models and carries a NamedValues list that maps its value to display
 * text. All of them are built once in the constructor. Three source adapters come from the caller;
 * the access protection, user management, connection server and legacy access control view models
 * are requested by name from the IModelProviderUmacViewModel. Later adapters reuse earlier ones,
 * so the order of steps in InitializePropertyAdapters matters, and the results are reachable only
 * through explicit IOverViewUmcWizardPageViewModel properties.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.OverviewPlugin;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel
{
    #region Class OverviewWizardPageViewModel

    /// <summary>
    /// <see cref="IOverViewUmcWizardPageViewModel"/>
    /// </summary>
    internal class OverViewUmcWizardPageViewModel : IOverViewUmcWizardPageViewModel

    {
        #region Member

        /// <summary>
        /// Each adapter field is assigned exactly once, by InitializePropertyAdapters during
        /// construction, and is returned unchanged by the matching interface property below.
        /// </summary>
        private PropertyAdapterBase m_MasterSecretPropertyAdapter;
        private PropertyAdapterBase m_OmsCommunicationPropertyAdapter;
        private PropertyAdapterBase m_UserManagementConfigurationPropertyAdapter;
        private PropertyAdapterBase m_ConnectionToUserManagementServerPropertyAdapter;
        private PropertyAdapterBase m_ConnectionToUserManagementServerRadioButtonPropertyAdapter;
        private PropertyAdapterBase m_ConnectionToUserManagementServerServerIdPropertyAdapter;
        private PropertyAdapterBase m_AuthenticationPropertyAdapter;
        private PropertyAdapterBase m_LegacyPlcProtectionPropertyAdapter;
        private PropertyAdapterBase m_AccessControlPropertyAdapter;

        /// <summary>
        /// The core object.
        /// </summary>
        private ICoreObject m_coreObject;

        /// <summary>
        /// Kept as a field because CreateNamedValuesForPlcAccess reads it, so it must be assigned
        /// before that method runs.
        /// </summary>
        private ILegacyAccessControlViewModel m_LegacyProtectionPasswordViewModel;

        /// <summary>
        /// Reassigned before each of the three connection adapters is built.
        /// CreateConnectionToUserManagementServerNameValueList reads this field, so each
        /// named-value list uses the view model fetched just before it.
        /// </summary>
        private IConnectionServerViewModel m_ConnectionServerViewModel;

       
        #endregion

        #region Constructors


        internal OverViewUmcWizardPageViewModel(ICoreObject cpuCommon,
                                                IPropertyAdapter masterSecretUmacAdapter,
                                                IPropertyAdapter masterSecretProtectAllPlcConfigurationData,
                                                IPropertyAdapter omsCommunicationUmacAdapter,
                                                IPropertyAdapter anonymousUserAuthenticationUmacAdapter,
                                                IModelProviderUmacViewModel validationUmacViewModels)
        {
            // Must be set before InitializePropertyAdapters, which passes it to every
            // CreateViewModels call.
            m_coreObject = cpuCommon;
            var dataObject = m_coreObject.GetConfigObject();

            InitializePropertyAdapters(masterSecretUmacAdapter, masterSecretProtectAllPlcConfigurationData, omsCommunicationUmacAdapter,
                anonymousUserAuthenticationUmacAdapter: anonymousUserAuthenticationUmacAdapter,
                validationUmacViewModels: validationUmacViewModels);
        }


        #endregion

        #region Private Methods

        private void InitializePropertyAdapters(IPropertyAdapter masterSecretUmacAdapter, 
                                                IPropertyAdapter masterSecretProtectAllPlcConfigurationData, 
                                                IPropertyAdapter omsCommunicationUmacAdapter, 
                                                IPropertyAdapter anonymousUserAuthenticationUmacAdapter, 
                                                IModelProviderUmacViewModel validationUmacViewModels)
        {
            // Only these three adapters are checked. masterSecretProtectAllPlcConfigurationData
            // may be null, and validationUmacViewModels is not checked, so a null provider fails
            // with NullReferenceException at the first CreateViewModels call.
            if (anonymousUserAuthenticationUmacAdapter == null)
            {
                throw new ArgumentNullException("anonymousUserAuthenticationUmacAdapter");
            }

            if (masterSecretUmacAdapter == null)
            {
                throw new ArgumentNullException("masterSecretUmacAdapter");
            }

            if (omsCommunicationUmacAdapter == null)
            {
                throw new ArgumentNullException("omsCommunicationUmacAdapter");
            }

            // With the protect-all adapter present, the master secret status combines both
            // adapters; without it, the status reflects masterSecretUmacAdapter alone. Both
            // variants show the same enabled and disabled texts.
            if(masterSecretProtectAllPlcConfigurationData != null)
            {
                m_MasterSecretPropertyAdapter = new ProtectionOfAllPlcConfigDataAdapter(masterSecretUmacAdapter, masterSecretProtectAllPlcConfigurationData)
                {
                    NamedValues = CreateNamedValueList(ReadString("OverviewPlcAccessProtectionStatus_Enabled"),
                        ReadString("OverviewPlcAccessProtectionStatus_Disabled"))
                };
            }
            else
            {
                m_MasterSecretPropertyAdapter = new OverviewStatusPropertyAdapter(masterSecretUmacAdapter)
                {
                    NamedValues = CreateNamedValueList(ReadString("OverviewPlcAccessProtectionStatus_Enabled"),
                        ReadString("OverviewPlcAccessProtectionStatus_Disabled"))
                };
            }

            m_OmsCommunicationPropertyAdapter = new OverviewStatusPropertyAdapter(omsCommunicationUmacAdapter)
            {
                NamedValues = CreateNamedValueList(ReadString("OverviewProtectionOfConfidentialPlcDataStatus_Enabled"),
                    ReadString("OverviewProtectionOfConfidentialPlcDataStatus_Disabled"))
            };

            // The result is cast to the concrete AccessProtectionViewModel, so any other type
            // throws InvalidCastException. This view model must be created first, because the
            // access control, user management and all three connection adapters reuse its
            // AccessControlAtRuntime adapter.
            IAccessProtectionViewModel accessProtectionViewModel =
                (AccessProtectionViewModel)validationUmacViewModels.CreateViewModels(m_coreObject, "AccessProtectionViewModel");


            // The code computed by GetAccessControlPropertyValue (0, 1 or 2) is passed along with
            // both source adapters. The disabled text is given first, so
            // CreateAccessNamedValueList maps 0 to Disabled, 1 to Enabled and 2 to
            // EnabledWithLegacy, matching the codes that method returns.
            m_AccessControlPropertyAdapter = new OverviewAccessControlPropertyAdapter(accessProtectionViewModel.AccessControlAtRuntime, accessProtectionViewModel.LegacyAccessControlViaAccessLevel, GetAccessControlPropertyValue(accessProtectionViewModel.AccessControlAtRuntime, accessProtectionViewModel.LegacyAccessControlViaAccessLevel))
            {
                NamedValues = CreateAccessNamedValueList(ReadString("AccessControlStatus_Disabled"),
                    ReadString("AccessControlStatus_Enabled"),
                        ReadString("UmcAccessControlStatus_EnabledWithLegacy"))
            };

            // Must be fetched before the connection adapters, which take both of its enable
            // adapters.
            IUserManagementViewModel viewModelUserManagement =
                (UserManagementViewModel)validationUmacViewModels.CreateViewModels(m_coreObject, "UserManagementViewModel");

            m_UserManagementConfigurationPropertyAdapter =
                new UmacUserManagementOverviewPropertyAdapter(viewModelUserManagement.EnableLocalUserManagementAdapter, viewModelUserManagement.EnableCentralUserManagementAdapter, accessProtectionViewModel.AccessControlAtRuntime)
                {
                    NamedValues = CreateUserManagementNameValueList(ReadString("UmcLocalUserManagement"),
                        ReadString("UmcCentralUserManagement"))
                    };


            // Must be assigned before the object initializer below runs, because
            // CreateConnectionToUserManagementServerNameValueList reads the address and ID from
            // this field.
            m_ConnectionServerViewModel = (ConnectionServerViewModel)validationUmacViewModels.CreateViewModels(m_coreObject, "ConnectionServerViewModel");

            m_ConnectionToUserManagementServerPropertyAdapter = new ConnectionToUmcServerAddressValuePropertyAdapter(
                m_ConnectionServerViewModel.UmcServerAddress,
                m_ConnectionServerViewModel.ServerId,
                m_ConnectionServerViewModel.UmcConnectionState,
                viewModelUserManagement.EnableCentralUserManagementAdapter,
                viewModelUserManagement.EnableLocalUserManagementAdapter,
                accessProtectionViewModel.AccessControlAtRuntime)
            {
                NamedValues = CreateConnectionToUserManagementServerNameValueList()
            };


            // Fetched again for the radio-button adapter. Whether this is the same instance
            // depends on the provider, and each fetch overwrites the field.
            m_ConnectionServerViewModel = (ConnectionServerViewModel)validationUmacViewModels.CreateViewModels(m_coreObject, "ConnectionServerViewModel");
            m_ConnectionToUserManagementServerRadioButtonPropertyAdapter = new ConnectionToUmcServerRadioButtonValuePropertyAdapter(
                m_ConnectionServerViewModel.UmcServerAddress,
                m_ConnectionServerViewModel.ServerId,
                m_ConnectionServerViewModel.UmcConnectionState,
                viewModelUserManagement.EnableCentralUserManagementAdapter,
                viewModelUserManagement.EnableLocalUserManagementAdapter,
                accessProtectionViewModel.AccessControlAtRuntime)
            {
                NamedValues = CreateConnectionToUserManagementServerNameValueList()
            };


            // The third fetch serves the server-ID adapter and its named-value list, and this is
            // the instance the field keeps after construction.
            m_ConnectionServerViewModel = (ConnectionServerViewModel)validationUmacViewModels.CreateViewModels(m_coreObject, "ConnectionServerViewModel");

            m_ConnectionToUserManagementServerServerIdPropertyAdapter = new ConnectionToUmcServerIdUiOverviewPropertyAdapter(
               m_ConnectionServerViewModel.UmcServerAddress,
               m_ConnectionServerViewModel.ServerId,
               m_ConnectionServerViewModel.UmcConnectionState,
               viewModelUserManagement.EnableCentralUserManagementAdapter,
               viewModelUserManagement.EnableLocalUserManagementAdapter,
               accessProtectionViewModel.AccessControlAtRuntime)
            {
                NamedValues = CreateConnectionToUserManagementServerNameValueList()
            };


            // Anonymous-user authentication reuses the PLC access protection enabled and disabled
            // texts.
            m_AuthenticationPropertyAdapter = new OverviewStatusPropertyAdapter(anonymousUserAuthenticationUmacAdapter)
            {
                NamedValues = CreateNamedValueList(ReadString("OverviewPlcAccessProtectionStatus_Enabled"),
                    ReadString("OverviewPlcAccessProtectionStatus_Disabled"))
            };

            // Cast to the concrete LegacyAccessControlViewModel and stored before the adapter
            // below is built, since CreateNamedValuesForPlcAccess reads this field.
            m_LegacyProtectionPasswordViewModel =
                (LegacyAccessControlViewModel)validationUmacViewModels.CreateViewModels(m_coreObject, "LegacyAccessControlViewModel");


            // The access level is converted to UInt32 with the invariant culture, to line up with
            // the keys 1 to 5 from CreateNamedValuesForPlcAccess. A null value gives 0; a
            // negative, out-of-range or non-convertible value throws.
            m_LegacyPlcProtectionPropertyAdapter = new OverviewLegacyControlPropertyAdapter(m_LegacyProtectionPasswordViewModel,
                Convert.ToUInt32(m_LegacyProtectionPasswordViewModel.AccessLevelAdapter.PropertyValue, CultureInfo.InvariantCulture))
            {
                NamedValues = CreateNamedValuesForPlcAccess()
            };
        }

        /// <summary>
        /// Creates the named value list.
        /// </summary>
        /// <param name="enabledValue">The enabled value.</param>
        /// <param name="disabledValue">The disabled value.</param>
        private List<NamedValue> CreateNamedValueList(MultiLanguageString enabledValue,
            MultiLanguageString disabledValue)
        {
            // The keys are booleans, so a true value shows enabledValue and a false value shows
            // disabledValue.
            var list = new List<NamedValue>
            {
                new NamedValue(enabledValue, true),
                new NamedValue(disabledValue, false)
            };
            return list;
        }

        private List<NamedValue> CreateAccessNamedValueList(MultiLanguageString enabledValue,
          MultiLanguageString disabledValue, MultiLanguageString legacyEnabled)
        {
            // Keys are assigned by argument position, not by parameter name: the first text gets
            // 0, the second 1 and the third 2.
            var list = new List<NamedValue>
            {
                new NamedValue(enabledValue, 0u),
                new NamedValue(disabledValue, 1u),
                new NamedValue(legacyEnabled, 2u)
            };
            return list;
        }

        /// <summary>
        /// Creates the named value list.
        /// </summary>
        /// <param name="localManagement">The local user management value.</param>
        /// <param name="centralManagement">The central user management value.</param>
        private List<NamedValue> CreateUserManagementNameValueList(MultiLanguageString localManagement,
            MultiLanguageString centralManagement)
        {
            // Each entry's key is the same resource text as its display string, not a numeric
            // code.
            var list = new List<NamedValue>
            {
                new NamedValue(localManagement, SecurityWizardResources.UmcLocalUserManagement),
                new NamedValue(centralManagement, SecurityWizardResources.UmcCentralUserManagement)
            };
            return list;
        }

        private List<NamedValue> CreateConnectionToUserManagementServerNameValueList()
        {
            // ToString is called directly on PropertyValue, so a null address or ID throws
            // NullReferenceException.
            var serverAddress = m_ConnectionServerViewModel.UmcServerAddress.PropertyValue.ToString();
            var serverId = m_ConnectionServerViewModel.ServerId.PropertyValue.ToString();
            var sbConnectionState = new StringBuilder();

            // Example: address "A" with an empty ID gives "A" followed by the
            // UmcConnectionToUserManagementServerIDValue line. When both are set, the result is
            // two lines with no placeholder.
            if (!string.IsNullOrEmpty(serverAddress))
            {
                sbConnectionState.AppendLine(serverAddress);
            }

            if (!string.IsNullOrEmpty(serverId))
            {
                sbConnectionState.AppendLine(serverId);
            }

            if (string.IsNullOrEmpty(serverAddress) || string.IsNullOrEmpty(serverId))
            {
                sbConnectionState.AppendLine(SecurityWizardResources.UmcConnectionToUserManagementServerIDValue);
            }

            // Keys 1 and 2 share the same text. That text is captured when the list is built, so
            // it shows the address and ID as they were at construction.
            var list = new List<NamedValue>
            {
                 new NamedValue(new MultiLanguageString(sbConnectionState.ToString()), Convert.ToUInt32(1)),
                 new NamedValue(new MultiLanguageString(sbConnectionState.ToString()), Convert.ToUInt32(2))
            };
            return list;
        }

        private List<NamedValue> CreateNamedValuesForPlcAccess()
        {
          
            // The message provider is built from the legacy view model field, which must already
            // be set.
            IAccessLabelPasswordMessageProvider labelPasswordMessageProvider = new AccessLabelPasswordMessageProvider(m_LegacyProtectionPasswordViewModel);

            var failSafePasswodDetails = labelPasswordMessageProvider.GetConfiguredFailSafePasswordDetails();
            var fullPasswordDetails = labelPasswordMessageProvider.GetConfiguredFullPasswordDetails();
            var readPasswordDetails = labelPasswordMessageProvider.GetConfiguredReadPasswordDetails();
            var hmiPasswordDetails = labelPasswordMessageProvider.GetConfiguredHmiPasswordDetails();

            // Only non-empty details are kept, in fail-safe, full, read, HMI order, each on its
            // own line; if all four are empty, the summary is empty.
            var sbPasswordState = new StringBuilder();

            if (!string.IsNullOrEmpty(failSafePasswodDetails))
            {
                sbPasswordState.AppendLine(failSafePasswodDetails);
            }

            if (!string.IsNullOrEmpty(fullPasswordDetails))
            {
                sbPasswordState.AppendLine(fullPasswordDetails);
            }

            if (!string.IsNullOrEmpty(readPasswordDetails))
            {
                sbPasswordState.AppendLine(readPasswordDetails);
            }

            if (!string.IsNullOrEmpty(hmiPasswordDetails))
            {
                sbPasswordState.AppendLine(hmiPasswordDetails);
            }

            // Keys 1 to 5 each get their own column heading and a newline, followed by the same
            // password summary.
            var list = new List<NamedValue>
            {
                 new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_first + '\n' + sbPasswordState.ToString()), Convert.ToUInt32(1)),
                 new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_Second + '\n' +sbPasswordState.ToString()), Convert.ToUInt32(2)),
                 new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_third + '\n' + sbPasswordState.ToString()), Convert.ToUInt32(3)),
                 new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_fourth + '\n' + sbPasswordState.ToString()), Convert.ToUInt32(4)),
                 new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_fifth + '\n' + sbPasswordState.ToString()), Convert.ToUInt32(5))
            };
            return list;
        }

        private UInt32 GetAccessControlPropertyValue(IPropertyAdapter statusAdapter, IPropertyAdapter optionalStatusAdapter)
        {
            // Example: status 0 returns 0; status 1 with the optional value true returns 2; status
            // 1 with false, or any other non-zero status, returns 1. The optional adapter is read
            // only when the status is 1, and its value must be a bool or the cast throws; a status
            // outside Int16 range throws in Convert.ToInt16.
            var isAccessControlDisabled = Convert.ToInt16(statusAdapter.PropertyValue, CultureInfo.InvariantCulture) == 0;
            if (isAccessControlDisabled)
            {
                return 0;
            }
            var isAccessControlLegacyWithHw = Convert.ToInt16(statusAdapter.PropertyValue, CultureInfo.InvariantCulture) == 1 &&
                    (bool)optionalStatusAdapter.PropertyValue;

            return isAccessControlLegacyWithHw ? (UInt32)2 : (UInt32)1;
        }

        private MultiLanguageString ReadString(string resourceName)
        {
            // The resource name is passed as a key together with SecurityWizardResources as the
            // resource type, not as literal text.
            return new MultiLanguageString(resourceName, typeof(SecurityWizardResources));
        }

        #endregion

        #region IOverviewWizardPageViewModel members

        /// <summary>
        /// Gets the master secret status property adapter.
        /// </summary>
        /// <value>
        /// The master secret status property adapter.
        /// </value>
        IPropertyAdapter IOverViewUmcWizardPageViewModel.MasterSecretStatusPropertyAdapter
        {
            get { return m_MasterSecretPropertyAdapter; }
        }

        /// <summary>
        /// Gets the OMS communication status property adapter.
        /// </summary>
        /// <value>
        /// The OMS communication status property adapter.
        /// </value>
        IPropertyAdapter IOverViewUmcWizardPageViewModel.OmsCommunicationStatusPropertyAdapter
        {
            get { return m_OmsCommunicationPropertyAdapter; }
        }

        /// <summary>
        /// Gets the plc protection status property adapter.
        /// </summary>
        /// <value>
        /// The plc protection status property adapter.
        /// </value>
        IPropertyAdapter IOverViewUmcWizardPageViewModel.PlcProtectionStatusPropertyAdapter
        {
            // PlcProtectionStatus is served by the access control adapter built from
            // AccessControlAtRuntime.
            get { return m_AccessControlPropertyAdapter; }
        }

        /// <summary>
        /// Gets the user management status property adapter.
        /// </summary>
        /// <value>
        /// The  user management status property adapter.
        /// </value>
        IPropertyAdapter IOverViewUmcWizardPageViewModel.UserManagementStatusPropertyAdapter
        {
            get { return m_UserManagementConfigurationPropertyAdapter; }
        }

        IPropertyAdapter IOverViewUmcWizardPageViewModel.UserManagementConnectionServerAddressUiPropertyAdapter
        {
            get { return m_ConnectionToUserManagementServerPropertyAdapter; }
        }

        IPropertyAdapter IOverViewUmcWizardPageViewModel.UserManagementConnectionStateUiPropertyAdapter
        {
            // The connection-state property returns the radio-button adapter.
            get { return m_ConnectionToUserManagementServerRadioButtonPropertyAdapter; }
        }

        IPropertyAdapter IOverViewUmcWizardPageViewModel.UserManagementConnectionServerIdUiPropertyAdapter
        {
            get { return m_ConnectionToUserManagementServerServerIdPropertyAdapter; }
        }


        /// <summary>
        /// Gets the protection information at plc level status property adapter.
        /// </summary>
        /// <value>
        /// The protection information at plc level status property adapter.
        /// </value>
        IPropertyAdapter IOverViewUmcWizardPageViewModel.AuthenticationStatusPropertyAdapter
        {
            get { return m_AuthenticationPropertyAdapter; }
        }

        /// <summary>
        /// Gets the legacy plc protection status property adapter.
        /// </summary>
        /// <value>
        /// The legacy plc protection status property adapter.
        /// </value>
        IPropertyAdapter IOverViewUmcWizardPageViewModel.LegacyPlcProtectionStatusPropertyAdapter
        {
            get { return m_LegacyPlcProtectionPropertyAdapter; }
        }
        #endregion

    }
    #endregion
}
