using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
    /// <summary>
    /// The property adapters of a row of the tag window, by property name, and the row they belong
    /// to.
    /// </summary>
    internal class TagPropertyContainer : IPropertyContainer
    {
        private readonly Dictionary<string, IPropertyAdapter> m_PropertyAdapters = new Dictionary<string, IPropertyAdapter>();

        private readonly List<string> m_Properties = new List<string>();

        public event EventHandler ObjectChanged;

        /// <summary>The row the container belongs to.</summary>
        internal object ContainerOwner { get; set; }

        public IList<string> Properties
        {
            get { return m_Properties; }
        }

        public IPropertyAdapter this[string name]
        {
            get
            {
                IPropertyAdapter adapter;
                return name != null && m_PropertyAdapters.TryGetValue(name, out adapter) ? adapter : null;
            }
        }

        /// <summary>Adds the adapter under its property name (a later one of the same name replaces it).</summary>
        internal void AddPropertyAdapter(IPropertyAdapter propertyAdapter)
        {
            if (!m_PropertyAdapters.ContainsKey(propertyAdapter.PropertyName))
            {
                m_Properties.Add(propertyAdapter.PropertyName);
            }
            m_PropertyAdapters[propertyAdapter.PropertyName] = propertyAdapter;
            ObjectChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
