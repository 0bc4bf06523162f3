/*
 * Turns two boolean protection flags into one of three overview status texts, recomputing the text
 * on every read of PropertyValue. Subscribing to PropertyChanged hooks this object to both flags.
 * A change to either flag is re-raised as an update with reason All, followed by a refresh.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    internal class ProtectionOfAllPlcConfigDataAdapter : PropertyAdapterBase
    {
        private readonly IPropertyAdapter m_ProtectConfidentialPlcConfigData;
        /// <summary>
        /// Only consulted once the confidential-data flag is on.
        /// </summary>
        private readonly IPropertyAdapter m_ProtectAllPlcConfigData;

        internal ProtectionOfAllPlcConfigDataAdapter(IPropertyAdapter protectConfidentialPlcConfigData, IPropertyAdapter protectAllPlcConfigData)
            : base(true, null, null, true, protectConfidentialPlcConfigData.PropertyName, null, typeof(bool),
                  null, null, false, null, null)
        {
            m_ProtectConfidentialPlcConfigData = protectConfidentialPlcConfigData;
            m_ProtectAllPlcConfigData = protectAllPlcConfigData;
        }

        public override object PropertyValue => GetPropertyValue();

        public override bool Enable => true;

        private string GetPropertyValue()
        {
            // Cases: confidential off gives Disabled whatever the all-data flag says. Confidential
            // on and all-data off gives the confidential-only text. Both on gives
            // AllPLCConfigurationDataProtected. A null value converts to false.
            if (!Convert.ToBoolean(m_ProtectConfidentialPlcConfigData.PropertyValue, CultureInfo.InvariantCulture))
            {
                return SecurityWizardResources.OverviewPlcAccessProtectionStatus_Disabled;
            }
            else if (Convert.ToBoolean(m_ProtectConfidentialPlcConfigData.PropertyValue, CultureInfo.InvariantCulture)
                    && !Convert.ToBoolean(m_ProtectAllPlcConfigData.PropertyValue, CultureInfo.InvariantCulture))
            {
                return SecurityWizardResources.OnlyconfidentialPLCConfigurationDataProtectedEnabled;
            }
            else
            {
                return SecurityWizardResources.AllPLCConfigurationDataProtected;
            }
        }

        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                m_ProtectConfidentialPlcConfigData.PropertyChanged += OnPropertyChanged;
                m_ProtectAllPlcConfigData.PropertyChanged += OnPropertyChanged;
                // Every add subscribes OnPropertyChanged to both flags once more, so each added
                // handler needs its matching remove.
                base.PropertyChanged += value;
            }
            remove
            {
                m_ProtectConfidentialPlcConfigData.PropertyChanged -= OnPropertyChanged;
                m_ProtectAllPlcConfigData.PropertyChanged -= OnPropertyChanged;
                base.PropertyChanged -= value;
            }
        }

        private void OnPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
           // Reason All is used for both the event and Refresh. The sender and its arguments are
           // not used, since the text is rebuilt from both flags on read.
           var args = new PropertyAdapterUpdateEventArgs(null, PropertyChangedReason.All, true, false);
            base.OnPropertyChanged(args);
            Refresh(Automation.Basics.DataBinding.PropertyChangedReason.All, false);
        }
    }
}
