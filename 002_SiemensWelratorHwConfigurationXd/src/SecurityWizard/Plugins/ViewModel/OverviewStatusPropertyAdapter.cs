using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    /// <summary>
    /// Defines the <see cref="OverviewStatusPropertyAdapter" />
    /// </summary>
    internal class OverviewStatusPropertyAdapter : PropertyAdapterBase
    {
        /// <summary>
        /// The m_StatusAdapter
        /// </summary>
        private IPropertyAdapter m_StatusAdapter;

        /// <summary>
        /// Initializes a new instance of the <see cref="OverviewStatusPropertyAdapter"/> class.
        /// </summary>
        /// <param name="statusAdapter">The statusAdapter <see cref="IPropertyAdapter"/></param>
        internal OverviewStatusPropertyAdapter(IPropertyAdapter statusAdapter)
            : base(true, null, null, true, statusAdapter.PropertyName, null, statusAdapter.PropertyType, statusAdapter.PropertyValue, null, false, null, null)
        {
            // The wrapper holds no copy of the value; PropertyValue always forwards to this
            // adapter.
            m_StatusAdapter = statusAdapter;
        }

        /// <summary>
        /// Gets the actual property value
        /// </summary>
        public override object PropertyValue => m_StatusAdapter.PropertyValue;

        /// <summary>
        /// Gets a value indicating whether can be edited
        /// </summary>
        public override bool Enable => true;

        /// <summary>
        /// Defines the event of a <see cref="PropertyAdapterUpdateEventArgs"/>
        /// </summary>
        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // The source handler is attached per listener add, mirroring removal below, so the
                // wrapper only listens while it has listeners.
                m_StatusAdapter.PropertyChanged += OnPropertyChanged;
                base.PropertyChanged += value;
            }
            remove
            {
                m_StatusAdapter.PropertyChanged -= OnPropertyChanged;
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
            // A source change refreshes this wrapper so bound views re-read the forwarded value.
            Refresh(PropertyChangedReason.All, false);
        }
    }
}
