using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// Base class for all property containers of data grids and detail views
    /// </summary>
    internal class BasePropertyContainer : IPropertyContainer, IDisposable
    {
        private List<string> m_PropertyList;
        private Dictionary<string, IPropertyAdapter> m_AdapterList;

        /// <summary>
        /// Creates a new base property container
        /// </summary>
        public BasePropertyContainer()
        {
        }

        // Provides a list of all properties that can be bound by the grid framework
        protected List<string> PropertyList
        {
            get { return m_PropertyList ?? (m_PropertyList = new List<string>()); }
        }

        // Provides a dictionary with all property names and their corresponding adapter object
        protected IDictionary<string, IPropertyAdapter> AdapterMap
        {
            get { return m_AdapterList ?? (m_AdapterList = new Dictionary<string, IPropertyAdapter>()); }
        }

        public event EventHandler PropertyChanged;

        /// <summary>
        /// Both events share one invocation list, so a handler added through the interface also
        /// receives PropertyChanged.
        /// </summary>
        event EventHandler IPropertyContainer.ObjectChanged
        {
            add => PropertyChanged += value;
            remove => PropertyChanged -= value;
        }

        IList<string> IPropertyContainer.Properties => PropertyList;

        /// <summary>
        /// An unknown name yields null instead of throwing KeyNotFoundException.
        /// </summary>
        IPropertyAdapter IPropertyContainer.this[string name] =>
            AdapterMap.ContainsKey(name) ? AdapterMap[name] : null;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            // Only adapters implementing IDisposable are disposed; the rest are just dropped.
            foreach (var kvp in AdapterMap)
            {
                (kvp.Value as IDisposable)?.Dispose();
            }

            // Clearing after disposing means a second Dispose call finds no adapters and disposes
            // none twice.
            AdapterMap.Clear();
            PropertyList.Clear();
        }

        [UsedImplicitly]
        public void FirePropertyChanged(object sender, PropertyAdapterUpdateEventArgs eventArgs)
        {
            // Passes the caller's sender on unchanged, so handlers see the original source rather
            // than this container.
            PropertyChanged?.Invoke(sender, eventArgs);
        }
    }
}
