using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    /// <summary>
    /// Defines the <see cref="UmacUserManagementOverviewPropertyAdapter" />
    /// </summary>
    internal class UmacUserManagementOverviewPropertyAdapter : PropertyAdapterBase
    {
        /// <summary>
        /// Defines the m_LocalUserManagementAdapter
        /// </summary>
        private IPropertyAdapter m_LocalUserManagementAdapter;

        /// <summary>
        /// Defines the m_CentralUserManagementAdapter
        /// </summary>
        private IPropertyAdapter m_CentralUserManagementAdapter;

        /// <summary>
        /// Defines the m_AccessControlAtRuntime
        /// </summary>
        private IPropertyAdapter m_AccessControlAtRuntime;

        /// <summary>
        /// Initializes a new instance of the <see cref="UmacUserManagementOverviewPropertyAdapter"/> class.
        /// </summary>
        /// <param name="localUserManagementAdapter">The local User management adapter<see cref="IPropertyAdapter"/></param>
        /// <param name="centralUserManagementAdapter">The central user management adapter<see cref="IPropertyAdapter"/></param>
        /// <param name="accessControlAtRuntime">The access control at runtime<see cref="IPropertyAdapter"/></param>
        internal UmacUserManagementOverviewPropertyAdapter(IPropertyAdapter localUserManagementAdapter, IPropertyAdapter centralUserManagementAdapter,
            IPropertyAdapter accessControlAtRuntime)
            : base(true, null, null, true, localUserManagementAdapter.PropertyName, null, typeof(string), null, null, false, null, null)
        {
            // The three source adapters are held, not read here, so the summary text is recomputed
            // from their current values on every read of PropertyValue.
            m_LocalUserManagementAdapter = localUserManagementAdapter;
            m_CentralUserManagementAdapter = centralUserManagementAdapter;
            m_AccessControlAtRuntime = accessControlAtRuntime;
        }

        /// <summary>
        /// Gets the actual property value
        /// </summary>
        public override object PropertyValue
        {
            get { return GetPropertyValue(); }
        }

        /// <summary>
        /// Gets a value indicating whether enable
        /// </summary>
        public override bool Enable
        {
            get { return true; }
        }

        /// <summary>
        /// The GetPropertyValue
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        private string GetPropertyValue()
        {
            // The runtime access control flag gates everything below; when it converts to false
            // the summary is "not applicable" whatever the user management flags say.
            var accessControlAtRuntimeStatus = Convert.ToBoolean(m_AccessControlAtRuntime.PropertyValue, CultureInfo.InvariantCulture);

            if (!accessControlAtRuntimeStatus)
                return SecurityWizardResources.NotApplicable;

            // Both flags must be boxed bools; a null or non-bool value on either side falls
            // through to the disabled text rather than throwing.
            var localUserManagementValue = m_LocalUserManagementAdapter.PropertyValue;
            if (localUserManagementValue is bool localUmacStatus)
            {
                var centralUserManagementValue = m_CentralUserManagementAdapter.PropertyValue;
                if (centralUserManagementValue is bool centralUmacStatus)
                {
                    // Truth table: both true gives local with central, local only gives local,
                    // central only gives central, both false reaches the disabled text below.
                    if (localUmacStatus && centralUmacStatus)
                        return SecurityWizardResources.UserManagementLocalWithCentral;
                    if (localUmacStatus && !centralUmacStatus)
                        return SecurityWizardResources.UmcLocalUserManagement;
                    if (centralUmacStatus && !localUmacStatus)
                        return SecurityWizardResources.UmcCentralUserManagement;
                }
            }
            return SecurityWizardResources.UserManagementDisabled;
        }

        /// <summary>
        /// Defines the event of a <see cref="PropertyAdapterUpdateEventArgs"/>
        /// </summary>
        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // Subscribing to the sources happens only when a listener attaches, so an adapter
                // nobody listens to keeps no handlers on the three sources.
                m_LocalUserManagementAdapter.PropertyChanged += OnPropertyChanged;
                m_CentralUserManagementAdapter.PropertyChanged += OnPropertyChanged;
                m_AccessControlAtRuntime.PropertyChanged += OnPropertyChanged;
                base.PropertyChanged += value;
            }
            remove
            {
                // Each remove detaches the shared handler once per source, matching the add; adds
                // and removes must stay paired or the handler count drifts.
                m_LocalUserManagementAdapter.PropertyChanged -= OnPropertyChanged;
                m_CentralUserManagementAdapter.PropertyChanged -= OnPropertyChanged;
                m_AccessControlAtRuntime.PropertyChanged -= OnPropertyChanged;
                base.PropertyChanged -= value;
            }
        }

        /// <summary>
        /// The OnPropertyChanged
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="PropertyAdapterUpdateEventArgs"/></param>
        private void OnPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // A change on any source raises a full update with a null property name, since the
            // summary depends on all three inputs at once.
            var args = new PropertyAdapterUpdateEventArgs(null, PropertyChangedReason.All, true);
            OnPropertyChanged(args);
            Refresh(PropertyChangedReason.All, false);
        }
    }
}
