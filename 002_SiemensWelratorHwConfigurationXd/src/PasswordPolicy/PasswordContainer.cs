/*
 * Holds property adapters by name for the data-binding layer and raises ObjectChanged only when
 * OnObjectChanged is called.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    internal class PasswordContainer : IPropertyContainer
    {
        private readonly IDictionary<string, IPropertyAdapter> m_AdaptersByName;

        internal PasswordContainer(params IPropertyAdapter[] adapters)
        {
            m_AdaptersByName = new Dictionary<string, IPropertyAdapter>(adapters.Length);
            foreach (IPropertyAdapter adapter in adapters)
            {
                // Dictionary.Add throws ArgumentException on a duplicate PropertyName, so every
                // adapter must have a distinct name.
                m_AdaptersByName.Add(adapter.PropertyName, adapter);
            }
        }
        IPropertyAdapter IPropertyContainer.this[string name]
        {
            get
            {
                IPropertyAdapter result;
                // An unknown name yields null instead of throwing.
                return m_AdaptersByName.TryGetValue(name, out result) ? result : null;
            }
        }

        /// <summary>
        /// Returns a new copy on each call, so callers cannot change the stored set through it.
        /// </summary>
        IList<string> IPropertyContainer.Properties => new List<string>(m_AdaptersByName.Keys);

        public event EventHandler ObjectChanged;

        public void OnObjectChanged(EventArgs e)
        {
            ObjectChanged?.Invoke(this, e);
        }
    }
}
