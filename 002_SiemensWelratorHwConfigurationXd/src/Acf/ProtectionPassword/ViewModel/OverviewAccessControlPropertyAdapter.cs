using System;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel
{
    /// <summary>
    /// The overview's line of the access control of a PLC: 0 while access control at runtime is off, 2 while it is on
    /// and supplements the legacy access levels, 1 while it is on alone (the overview names the values). The value is
    /// read live from both settings, and a change of either is passed on.
    /// </summary>
    internal class OverviewAccessControlPropertyAdapter : PropertyAdapterBase
    {
        private readonly IPropertyAdapter m_AccessControlAtRuntimeAdapter;
        private readonly IPropertyAdapter m_LegacyAccessControlAdapter;

        internal OverviewAccessControlPropertyAdapter(IPropertyAdapter accessControlAtRuntimeAdapter, IPropertyAdapter legacyAccessControlAdapter, uint propertyValue)
            : base(true, null, null, true, accessControlAtRuntimeAdapter.PropertyName, null, typeof(uint), propertyValue, null, true, null, null)
        {
            m_AccessControlAtRuntimeAdapter = accessControlAtRuntimeAdapter;
            m_LegacyAccessControlAdapter = legacyAccessControlAdapter;
        }

        public override object PropertyValue
        {
            get
            {
                if (Convert.ToInt16(m_AccessControlAtRuntimeAdapter.PropertyValue, CultureInfo.InvariantCulture) == 0)
                {
                    return 0u;
                }
                bool withLegacy = Convert.ToInt16(m_AccessControlAtRuntimeAdapter.PropertyValue, CultureInfo.InvariantCulture) == 1
                                  && m_LegacyAccessControlAdapter != null && Convert.ToBoolean(m_LegacyAccessControlAdapter.PropertyValue, CultureInfo.InvariantCulture);
                return withLegacy ? 2u : 1u;
            }
            set { }
        }

        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                m_AccessControlAtRuntimeAdapter.PropertyChanged += OnSourceChanged;
                if (m_LegacyAccessControlAdapter != null)
                {
                    m_LegacyAccessControlAdapter.PropertyChanged += OnSourceChanged;
                }
                base.PropertyChanged += value;
            }
            remove
            {
                m_AccessControlAtRuntimeAdapter.PropertyChanged -= OnSourceChanged;
                if (m_LegacyAccessControlAdapter != null)
                {
                    m_LegacyAccessControlAdapter.PropertyChanged -= OnSourceChanged;
                }
                base.PropertyChanged -= value;
            }
        }

        private void OnSourceChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            Refresh(PropertyChangedReason.All, true);
        }
    }
}
