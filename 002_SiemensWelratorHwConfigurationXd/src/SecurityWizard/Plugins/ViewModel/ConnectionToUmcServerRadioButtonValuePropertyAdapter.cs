/*
 * Picks one of three resource texts from the UMC connection state, using the same six kinds of
 * source adapter as the address and ID texts. The result is an empty string unless central user
 * management and runtime access control are both on. Then the untrusted state gives the server ID
 * value text, the trusted state gives the certificate value text, and other states give the
 * disabled text. No address or ID value is read; those adapters supply the property name and
 * change notifications.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    internal class ConnectionToUmcServerRadioButtonValuePropertyAdapter : PropertyAdapterBase
    {
        /// <summary>
        /// The address and ID adapters are not read in GetPropertyValue; they are kept only so that
        /// changes to them trigger an update.
        /// </summary>
        private IPropertyAdapter m_serverAddressBlAdapter;
        private IPropertyAdapter m_serverIdBlAdapter;
        private IPropertyAdapter m_umcConnectionState;
        private IPropertyAdapter m_EnableCentralUserManagementAdapter;
        private IPropertyAdapter m_EnableLocalUserManagementAdapter;
        private IPropertyAdapter m_AccessControlAtRuntime;

        internal ConnectionToUmcServerRadioButtonValuePropertyAdapter(IPropertyAdapter serverAddressAdapter, IPropertyAdapter serverIdAdapter, IPropertyAdapter umcConnectionState, IPropertyAdapter enableCentralUserManagementAdapter, IPropertyAdapter enableLocalUserManagementAdapter, IPropertyAdapter accessControlAtRuntime)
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
            // Example: central off and local off returns empty here. Central on, local on and
            // runtime off passes here and returns empty at the next test.
            if (!Convert.ToBoolean(m_EnableCentralUserManagementAdapter.PropertyValue, CultureInfo.InvariantCulture) && !Convert.ToBoolean(m_EnableLocalUserManagementAdapter.PropertyValue, CultureInfo.InvariantCulture))
            {
                return string.Empty;
            }

            if (!(Convert.ToBoolean(m_EnableCentralUserManagementAdapter.PropertyValue, CultureInfo.InvariantCulture) && Convert.ToBoolean(m_AccessControlAtRuntime.PropertyValue, CultureInfo.InvariantCulture)))
            {
                return string.Empty;
            }
            // Matching needs the state boxed as uint. The ?? fallbacks give an empty string when a
            // resource lookup returns null; the disabled text has no such fallback.
            if (m_umcConnectionState.PropertyValue.Equals((uint)ViewModelUmcConnState.ConfiguredAndCertificateValidationStateUntrusted))
            {
                return SecurityWizardResources.UmcConnectionToUserManagementServerIDValue ?? "";
            }
            else if (m_umcConnectionState.PropertyValue.Equals((uint)ViewModelUmcConnState.ConfiguredAndCertificateValidationStateTrusted))
            {
                return SecurityWizardResources.UmcConnectionToUserManagementCertificateValue ?? "";
            }
            else
            {
                return SecurityWizardResources.UmcConnectionToServerDisabled;
            }
        }

        /// <summary>
        /// The connection-state adapter is in this list, so a state-only change also
        /// refreshes this text.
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
                // Handler adds and removes must be paired, because each add subscribes
                // OnPropertyChanged to all six sources again.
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
            // The source and its arguments are discarded. Listeners get fresh arguments with
            // reason None, and then Refresh runs.
            var args = new PropertyAdapterUpdateEventArgs(null, PropertyChangedReason.None, true, false);
            base.OnPropertyChanged(args);
            Refresh(Automation.Basics.DataBinding.PropertyChangedReason.None, false);
        }
    }
}
