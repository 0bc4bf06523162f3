using System;
using System.Collections.Generic;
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

        /// <summary>The adapter of a value that is no text (a data type, an icon ...).</summary>
        internal TagPropertyAdapter(string propertyName, object propertyValue)
        {
            PropertyName = propertyName;
            m_PropertyValue = propertyValue;
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        /// <summary>Asked for the values the property may take (e.g. the tag tables of the PLC), offered by its type converter.</summary>
        internal event Func<IList<string>> OnLoadStandardValues;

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
            get { return OnLoadStandardValues == null ? null : new StandardValuesConverter(OnLoadStandardValues); }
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

        /// <summary>A text converter that offers the values the adapter's <see cref="OnLoadStandardValues"/> gives.</summary>
        private sealed class StandardValuesConverter : StringConverter
        {
            private readonly Func<IList<string>> m_LoadStandardValues;

            internal StandardValuesConverter(Func<IList<string>> loadStandardValues)
            {
                m_LoadStandardValues = loadStandardValues;
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) =>
                new StandardValuesCollection(new List<string>(m_LoadStandardValues() ?? new List<string>()));
        }
    }
}
