using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
    /// <summary>
    /// A property of a row of the tag window that holds its value itself (a text); setting the value
    /// tells the listeners.
    /// </summary>
    internal class TagPropertyAdapter : IPropertyAdapter
    {
        private object m_PropertyValue;

        internal TagPropertyAdapter(string propertyName, string propertyValue)
        {
            PropertyName = propertyName;
            m_PropertyValue = propertyValue;
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        public string PropertyName { get; }

        public object PropertyOwner
        {
            get { return null; }
        }

        public Type PropertyType
        {
            get { return typeof(string); }
        }

        public object PropertyValue
        {
            get { return m_PropertyValue; }
            set
            {
                m_PropertyValue = value;
                PropertyChanged?.Invoke(this, new PropertyAdapterUpdateEventArgs());
            }
        }

        public bool ReadOnly { get; set; }

        public TypeConverter TypeConverter
        {
            get { return null; }
        }

        public object TypeEditor
        {
            get { return null; }
        }

        public bool Browsable
        {
            get { return true; }
        }

        public bool Enable
        {
            get { return !ReadOnly; }
        }

        public void SetValueWithoutCommand(object value)
        {
            m_PropertyValue = value;
        }

        public object GetService(Type serviceType)
        {
            return serviceType != null && serviceType.IsInstanceOfType(this) ? this : null;
        }
    }
}
