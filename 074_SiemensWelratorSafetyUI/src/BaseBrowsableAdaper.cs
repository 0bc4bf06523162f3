/*
 * Wraps a fixed type, name, browsable flag, enable flag and initial value as a property adapter
 * that always reports itself read-only. Reads of PropertyValue return the last value assigned, or
 * the initial value while none is held, and the converter, editor, owner and service lookups all
 * return null.
 */
using System;
using System.ComponentModel;

using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Base class for all Adapter classes that are used as single attributes in BrowsableObjects.
    /// </summary>
    internal class BaseBrowsableAdaper : IPropertyAdapter
    {
        private readonly bool m_Enable;
        private readonly object m_InitVal;
        /// <summary>
        /// Stays null until the setter runs; assigning null again brings back the initial value.
        /// </summary>
        private object m_ActVal;

        internal BaseBrowsableAdaper(Type  type, string name, bool browsable, bool enable, object initialPropertyValue)
        {
            PropertyType = type;
            PropertyName = name;
            Browsable = browsable;
            m_Enable = enable;
            m_InitVal = initialPropertyValue;
        }

        public bool Browsable { get; }

        bool IPropertyAdapter.Enable
        {
            get { return m_Enable; }
        }

        /// <summary>
        /// Handlers are dropped on subscribe, so listeners never receive change notifications from
        /// this adapter.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add { }
            remove { }
        }

        public string PropertyName { get; }

        public object PropertyOwner
        {
            get { return null; }
        }

        public Type PropertyType { get; }

        public object PropertyValue
        {
            // Example: with initial value "None", setting "X" returns "X"; setting null returns
            // "None" again.
            get { return m_ActVal ?? m_InitVal; }
            set { m_ActVal = value; }
        }

        public bool ReadOnly
        {
            get { return true; }
        }

        public void SetValueWithoutCommand(object value)
        {
        }

        public TypeConverter TypeConverter
        {
            get { return null; }
        }

        public object TypeEditor
        {
            get { return null; }
        }

        public object GetService(Type serviceType)
        {
            return null;
        }
    }
}
