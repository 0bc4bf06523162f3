/*
 * Presents a legacy access control view model's access level as a single uint-valued property
 * adapter for an overview page. Each read of the value goes through the view model's current
 * access level adapter. Change events are taken from the four adapters captured in the
 * constructor: access level, full access, read access and HMI access password. A change in any of
 * these is relayed to this adapter's own subscribers as a full refresh, so password edits also
 * make the overview re-read.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
using System;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    /// <summary>
    /// Defines the <see cref="OverviewLegacyControlPropertyAdapter" />
    /// </summary>
    internal class OverviewLegacyControlPropertyAdapter : PropertyAdapterBase
    {
        /// <summary>
        /// The m_StatusAdapter
        /// </summary>
        private readonly IPropertyAdapter m_StatusAdapter;
        /// <summary>
        /// The three password adapters are kept only as event sources, and their values are never
        /// read here.
        /// </summary>
        private readonly IPropertyAdapter m_FullAccessStatusAdapter;
        private readonly IPropertyAdapter m_ReadAccessStatusAdapter;
        private readonly IPropertyAdapter m_HmiAccessStatusAdapter;
        /// <summary>
        /// Kept so that the value getter reads the access level through the view model on every
        /// call.
        /// </summary>
        private readonly ILegacyAccessControlViewModel m_LegacyProtectionPasswordViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="OverviewLegacyControlPropertyAdapter"/> class.
        /// </summary>
        /// <param name="legacyProtectionPasswordViewModel">The legacyProtectionPasswordViewModel <see cref="ILegacyAccessControlViewModel"/></param>
        /// <param name="propertyValue">The propertyValue <see cref="uint"/></param>
        internal OverviewLegacyControlPropertyAdapter(ILegacyAccessControlViewModel legacyProtectionPasswordViewModel , uint propertyValue)
            : base(true, null, null, true, legacyProtectionPasswordViewModel.AccessLevelAdapter.PropertyName, null, typeof(uint), propertyValue, null, false, null, null)
        {
            m_LegacyProtectionPasswordViewModel = legacyProtectionPasswordViewModel ?? throw new ArgumentNullException("legacyProtectionPasswordViewModel");
            
            // These four captured adapters are the event sources wired up in the PropertyChanged
            // accessors.
            m_StatusAdapter = m_LegacyProtectionPasswordViewModel.AccessLevelAdapter;
            m_FullAccessStatusAdapter = legacyProtectionPasswordViewModel.FullAccessPasswordAdapter;
            m_ReadAccessStatusAdapter = legacyProtectionPasswordViewModel.ReadAccessPasswordAdapter;
            m_HmiAccessStatusAdapter = legacyProtectionPasswordViewModel.HmiAccessPasswordAdapter;
        }

        /// <summary>
        /// Gets the actual property value
        /// </summary>
        public override object PropertyValue => GetPropertyValue();

        /// <summary>
        /// Gets a value indicating whether can be edited
        /// </summary>
        public override bool Enable
        {
            get
            {
                // Reports editable whatever the state of the source adapters.
                return true;
            }
        }

        /// <summary>
        /// The GetPropertyValue
        /// </summary>
        /// <returns>The <see cref="uint"/></returns>
        private uint GetPropertyValue()
        {
            // The source value is converted with invariant culture. For example, a boxed int 3
            // becomes 3u and null becomes 0, while a negative number throws OverflowException.
            return Convert.ToUInt32(m_LegacyProtectionPasswordViewModel.AccessLevelAdapter.PropertyValue, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Defines the event of a <see cref="PropertyAdapterUpdateEventArgs"/>
        /// </summary>
        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            // Each added handler also subscribes OnPropertyChanged to all four sources, and each
            // removal undoes one such set. Source subscriptions therefore track the number of
            // outside handlers.
            add
            {
                m_StatusAdapter.PropertyChanged += OnPropertyChanged;
                m_FullAccessStatusAdapter.PropertyChanged += OnPropertyChanged;
                m_ReadAccessStatusAdapter.PropertyChanged += OnPropertyChanged;
                m_HmiAccessStatusAdapter.PropertyChanged += OnPropertyChanged;
                // The outside handler is stored on the base event, which OnPropertyChanged(args)
                // raises.
                base.PropertyChanged += value;
            }
            remove
            {
                m_StatusAdapter.PropertyChanged -= OnPropertyChanged;
                m_FullAccessStatusAdapter.PropertyChanged -= OnPropertyChanged;
                m_ReadAccessStatusAdapter.PropertyChanged -= OnPropertyChanged;
                m_HmiAccessStatusAdapter.PropertyChanged -= OnPropertyChanged;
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
            // The incoming sender and arguments are discarded. A fresh All-reason event is raised,
            // so listeners re-read the whole adapter whichever source changed, and the base
            // Refresh then runs for all reasons as well.
            var args = new PropertyAdapterUpdateEventArgs(null, PropertyChangedReason.All, true);
            OnPropertyChanged(args);
            Refresh(PropertyChangedReason.All, false);
        }
    }
}
