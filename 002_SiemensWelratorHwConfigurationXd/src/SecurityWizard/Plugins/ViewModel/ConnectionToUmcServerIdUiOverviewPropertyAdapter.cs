/*
 * Computes a display text for the UMC server ID in the wizard overview from six source adapters.
 * It returns an empty string unless central user management and runtime access control are both
 * on. It shows the ID only while the state is configured with an untrusted certificate, and shows
 * the disabled text for states other than trusted or untrusted. The value is recomputed on every
 * read, and subscribing to PropertyChanged hooks this object to all six sources.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    internal class ConnectionToUmcServerIdUiOverviewPropertyAdapter : PropertyAdapterBase
    {
        /// <summary>
        /// The address adapter supplies only the property name and a change trigger; the ID adapter
        /// supplies the shown value.
        /// </summary>
        private IPropertyAdapter m_serverAddressBlAdapter;
        private IPropertyAdapter m_serverIdBlAdapter;
        private IPropertyAdapter m_umcConnectionState;
        private IPropertyAdapter m_EnableCentralUserManagementAdapter;
        private IPropertyAdapter m_EnableLocalUserManagementAdapter;
        private IPropertyAdapter m_AccessControlAtRuntime;

        internal ConnectionToUmcServerIdUiOverviewPropertyAdapter(IPropertyAdapter serverAddressAdapter, IPropertyAdapter serverIdAdapter, IPropertyAdapter umcConnectionState, IPropertyAdapter enableCentralUserManagementAdapter, IPropertyAdapter enableLocalUserManagementAdapter, IPropertyAdapter accessControlAtRuntime)
            : base(true, null, null, true, serverAddressAdapter.PropertyName, null, typeof(uint), null, null, false, null, null)
        {
            m_serverAddressBlAdapter = serverAddressAdapter;
            m_serverIdBlAdapter = serverIdAdapter;
            m_umcConnectionState = umcConnectionState;
            m_EnableCentralUserManagementAdapter = enableCentralUserManagementAdapter;
            m_EnableLocalUserManagementAdapter = enableLocalUserManagementAdapter;
            m_AccessControlAtRuntime = accessControlAtRuntime;
        }

        public override object PropertyValue
        {
            get
            {
                return GetPropertyValue();
            }
        }

        public override bool Enable => true;

        private string GetPropertyValue()
        {
            // Example: central on, local off and runtime on passes both tests. Central off and
            // local on passes this one and returns empty at the next.
            if (!Convert.ToBoolean(m_EnableCentralUserManagementAdapter.PropertyValue, CultureInfo.InvariantCulture) && !Convert.ToBoolean(m_EnableLocalUserManagementAdapter.PropertyValue, CultureInfo.InvariantCulture))
            {
                return string.Empty;
            }

            if (!(Convert.ToBoolean(m_EnableCentralUserManagementAdapter.PropertyValue, CultureInfo.InvariantCulture) && Convert.ToBoolean(m_AccessControlAtRuntime.PropertyValue, CultureInfo.InvariantCulture)))
            {
                return string.Empty;
            }

            var serverId = m_serverIdBlAdapter.PropertyValue.ToString();
            // The state must arrive boxed as uint for these Equals calls to match. Untrusted gives
            // the ID text, trusted gives an empty string, and any other state gives
            // UmcConnectionToServerDisabled.
            if (m_umcConnectionState.PropertyValue.Equals((uint)ViewModelUmcConnState.ConfiguredAndCertificateValidationStateUntrusted))
            {
                return serverId ?? "";
            }
            else if (m_umcConnectionState.PropertyValue.Equals((uint)ViewModelUmcConnState.ConfiguredAndCertificateValidationStateTrusted))
            {
                return "";
            }
            else
            {
                return SecurityWizardResources.UmcConnectionToServerDisabled;
            }
        }

        /// <summary>
        /// Changes to the address, ID, connection state and the three enable flags trigger a
        /// refresh.
        /// </summary>
        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                m_serverAddressBlAdapter.PropertyChanged += OnPropertyChanged;
                m_serverIdBlAdapter.PropertyChanged += OnPropertyChanged;
                m_umcConnectionState.PropertyChanged += OnPropertyChanged;
                m_EnableCentralUserManagementAdapter.PropertyChanged += OnPropertyChanged;
                m_EnableLocalUserManagementAdapter.PropertyChanged += OnPropertyChanged;
                m_AccessControlAtRuntime.PropertyChanged += OnPropertyChanged;
                // Every add hooks OnPropertyChanged into the six sources again and every remove
                // unhooks it once, so each added handler needs a matching remove.
                base.PropertyChanged += value;
            }
            remove
            {
                m_serverAddressBlAdapter.PropertyChanged -= OnPropertyChanged;
                m_serverIdBlAdapter.PropertyChanged -= OnPropertyChanged;
                m_umcConnectionState.PropertyChanged -= OnPropertyChanged;
                m_EnableCentralUserManagementAdapter.PropertyChanged -= OnPropertyChanged;
                m_EnableLocalUserManagementAdapter.PropertyChanged -= OnPropertyChanged;
                m_AccessControlAtRuntime.PropertyChanged -= OnPropertyChanged;
                base.PropertyChanged -= value;
            }
        }

        private void OnPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // The sender and incoming arguments are not used. The event is raised with new
            // arguments and reason None before Refresh runs.
            var args = new PropertyAdapterUpdateEventArgs(null, PropertyChangedReason.None, true, false);
            base.OnPropertyChanged(args);
            Refresh(Automation.Basics.DataBinding.PropertyChangedReason.None, false);
        }
    }
}
