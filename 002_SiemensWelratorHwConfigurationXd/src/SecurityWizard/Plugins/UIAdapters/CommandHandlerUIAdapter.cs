/*
 * Wraps a business-logic property adapter for the view by forwarding value reads and writes,
 * Enable, ReadOnly and TypeConverter to it. A missing adapter reads as null, disabled and
 * read-only. The constructor subscribes to PropertyChanged on each dependent adapter and re-raises
 * those events as this adapter's own. Dispose removes those subscriptions and has to be called, or
 * the dependent adapters keep this object referenced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins
{
    /// <summary>
    /// The view's adapter of a setting whose business-logic adapter a command handler gives: it shows
    /// that adapter's value and state, writes the view's input to it, and tells the view when it or a
    /// setting it depends on changed.
    /// </summary>
    internal class CommandHandlerUIAdapter : PropertyAdapterBase, IDisposable
    {
        private readonly IPropertyAdapter m_BLAdapter;
        private readonly List<IPropertyAdapter> m_DependentPropertyAdapters;

        /// <summary>
        /// The base receives the business-logic adapter's property type, or null when there is no
        /// adapter.
        /// </summary>
        internal CommandHandlerUIAdapter(ICoreObject cpuCommon, string propertyName, IPropertyAdapter blAdapter, IEnumerable<IPropertyAdapter> dependentPropertyAdapters)
            : base(null, cpuCommon, blAdapter?.PropertyType, true)
        {
            PropertyName = propertyName;
            m_BLAdapter = blAdapter;
            // A null list falls back to the business-logic adapter alone, and copying the list
            // lets Dispose unsubscribe exactly what was subscribed here; a null entry, such as a
            // null blAdapter, is skipped.
            m_DependentPropertyAdapters = new List<IPropertyAdapter>(dependentPropertyAdapters ?? new[] { blAdapter });
            foreach (IPropertyAdapter adapter in m_DependentPropertyAdapters)
            {
                if (adapter != null)
                {
                    adapter.PropertyChanged += OnDependentPropertyChanged;
                }
            }
        }

        public override object PropertyValue
        {
            get => m_BLAdapter?.PropertyValue;
            set
            {
                // Without a business-logic adapter, a write is dropped without notice.
                if (m_BLAdapter != null)
                {
                    m_BLAdapter.PropertyValue = value;
                }
            }
        }

        public override bool Enable => m_BLAdapter != null && m_BLAdapter.Enable;

        /// <summary>
        /// With no business-logic adapter the setting counts as read-only and also as disabled, so
        /// the view offers no input.
        /// </summary>
        public override bool ReadOnly => m_BLAdapter == null || m_BLAdapter.ReadOnly;

        public override TypeConverter TypeConverter => m_BLAdapter?.TypeConverter;

        private void OnDependentPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // The dependent adapter's event args pass on unchanged, so listeners see that
            // adapter's update details.
            OnPropertyChanged(e);
        }

        public void Dispose()
        {
            foreach (IPropertyAdapter adapter in m_DependentPropertyAdapters)
            {
                if (adapter != null)
                {
                    adapter.PropertyChanged -= OnDependentPropertyChanged;
                }
            }
            // Clearing the list makes a second Dispose do nothing.
            m_DependentPropertyAdapters.Clear();
        }
    }
}
