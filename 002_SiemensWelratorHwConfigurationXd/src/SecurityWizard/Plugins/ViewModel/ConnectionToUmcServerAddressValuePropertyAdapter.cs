/*
 * Computes a read-only display text for the UMC server address from six source adapters: central
 * and local user management flags, the runtime access-control flag, the connection state, and the
 * server address and ID. The text is rebuilt on every read of PropertyValue and nothing is cached.
 * Subscribing a handler to PropertyChanged wires this object to all six sources, and a change in
 * any of them is re-raised as its own update, followed by a refresh.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    internal class ConnectionToUmcServerAddressValuePropertyAdapter : PropertyAdapterBase
    {
        /// <summary>
        /// The server ID adapter is never read for the value here; it is kept only so that its
        /// changes trigger an update.
        /// </summary>
        private IPropertyAdapter m_serverAddressBlAdapter;
        private IPropertyAdapter m_serverIdBlAdapter;
        private IPropertyAdapter m_umcConnectionState;
        private IPropertyAdapter m_EnableCentralUserManagementAdapter;
        private IPropertyAdapter m_EnableLocalUserManagementAdapter;
        private IPropertyAdapter m_AccessControlAtRuntime;

        internal ConnectionToUmcServerAddressValuePropertyAdapter(IPropertyAdapter serverAddressAdapter, IPropertyAdapter serverIdAdapter, IPropertyAdapter umcConnectionState, IPropertyAdapter enableCentralUserManagementAdapter, IPropertyAdapter enableLocalUserManagementAdapter, IPropertyAdapter accessControlAtRuntime)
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
            // Worked cases: central off and local off returns NotApplicable here. Central off and
            // local on passes this test but fails the next one. Only central management together
            // with runtime access control reaches the address.
            if (!Convert.ToBoolean(m_EnableCentralUserManagementAdapter.PropertyValue, CultureInfo.InvariantCulture) && !Convert.ToBoolean(m_EnableLocalUserManagementAdapter.PropertyValue, CultureInfo.InvariantCulture))
            {
                return SecurityWizardResources.NotApplicable;
            }

            if (!(Convert.ToBoolean(m_EnableCentralUserManagementAdapter.PropertyValue, CultureInfo.InvariantCulture) && Convert.ToBoolean(m_AccessControlAtRuntime.PropertyValue, CultureInfo.InvariantCulture)))
            {
                return SecurityWizardResources.NotApplicable;
            }

            var serverAddress = m_serverAddressBlAdapter.PropertyValue.ToString();
            // Equals compares boxed values, so the state adapter must supply a uint; an int of the
            // same number does not match and falls through to the disabled text. Trusted and
            // untrusted both show the address, and every other state shows
            // UmcConnectionToServerDisabled.
            if (m_umcConnectionState.PropertyValue.Equals((uint)ViewModelUmcConnState.ConfiguredAndCertificateValidationStateUntrusted))
            {
                return serverAddress ?? "";
            }
            else if (m_umcConnectionState.PropertyValue.Equals((uint)ViewModelUmcConnState.ConfiguredAndCertificateValidationStateTrusted))
            {
                return serverAddress ?? "";
            }
            else
            {
                return SecurityWizardResources.UmcConnectionToServerDisabled;
            }
        }

        /// <summary>
        /// The connection-state adapter is subscribed too, so a change to that state alone also
        /// raises an update, as the other five sources do.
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
                // Each add subscribes OnPropertyChanged to all six sources once more, and each
                // remove takes one subscription off, so adds and removes have to be paired.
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
            // The incoming sender and arguments are ignored. Every source change produces the same
            // fresh arguments, which is enough because PropertyValue is recomputed on read.
            var args = new PropertyAdapterUpdateEventArgs(null, PropertyChangedReason.None, true, false);
            base.OnPropertyChanged(args);
            Refresh(Automation.Basics.DataBinding.PropertyChangedReason.None, false);
        }
    }
}
