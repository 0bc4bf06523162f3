using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// The property adapters of an object's property view, by property name, with the description of the
    /// view's page (<see cref="ParameterUI"/>) and the target ids the page registered.
    /// </summary>
    public class ConfigPropertyContainer : IConfigPropertyContainer, IDisposable
    {
        private readonly Dictionary<string, IPropertyAdapter> m_Adapters = new Dictionary<string, IPropertyAdapter>(StringComparer.Ordinal);

        private readonly List<string> m_Properties = new List<string>();

        /// <summary>The names of the properties that have an adapter, in the order they came.</summary>
        public IList<string> Properties => m_Properties;

        /// <summary>The description of the property page the adapters are shown on, when there is one.</summary>
        public XmlNode ParameterUI { get; set; }

        /// <summary>The target ids the page registered, with what each stands for.</summary>
        public IDictionary<string, object> ParameterUITargets { get; } = new Dictionary<string, object>(StringComparer.Ordinal);

        /// <summary>Raised when an adapter is added, replaced or removed.</summary>
        public event EventHandler ObjectChanged;

        public IPropertyAdapter this[string propertyName] =>
            m_Adapters.TryGetValue(propertyName, out IPropertyAdapter adapter) ? adapter : null;

        /// <summary>Adds the adapter under its property name.</summary>
        public void Add(IPropertyAdapter propertyAdapter)
        {
            AddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);
        }

        /// <summary>Adds the adapter; a property that already has one is refused.</summary>
        public void AddPropertyAdapter(string propertyName, IPropertyAdapter value)
        {
            if (!TryAddPropertyAdapter(propertyName, value))
            {
                throw new ArgumentException("The property " + propertyName + " already has an adapter.", nameof(propertyName));
            }
        }

        public bool TryAddPropertyAdapter(string propertyName, IPropertyAdapter value)
        {
            if (propertyName == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }
            if (m_Adapters.ContainsKey(propertyName))
            {
                return false;
            }
            m_Adapters.Add(propertyName, value);
            m_Properties.Add(propertyName);
            OnObjectChanged();
            return true;
        }

        /// <summary>Puts the adapter in place of the property's adapter (or adds it when there is none).</summary>
        public void ExtendPropertyAdapter(string propertyName, IPropertyAdapter value)
        {
            if (!m_Adapters.ContainsKey(propertyName))
            {
                m_Properties.Add(propertyName);
            }
            m_Adapters[propertyName] = value;
            OnObjectChanged();
        }

        public bool RemovePropertyAdapter(string propertyName)
        {
            if (!m_Adapters.Remove(propertyName))
            {
                return false;
            }
            m_Properties.Remove(propertyName);
            OnObjectChanged();
            return true;
        }

        public void Dispose()
        {
            m_Adapters.Clear();
            m_Properties.Clear();
            ParameterUITargets.Clear();
            ObjectChanged = null;
        }

        private void OnObjectChanged()
        {
            ObjectChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
