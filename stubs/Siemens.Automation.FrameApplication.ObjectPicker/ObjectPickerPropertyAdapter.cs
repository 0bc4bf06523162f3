// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker.ObjectPickerPropertyAdapter:
// the adapter of a cell that is edited with an object picker; its value is the object picked.
using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    /// <summary>
    /// Keeps the picked value in a field, throws on PropertyValue sets while ReadOnly, raises
    /// PropertyChanged only when SetValueWithoutCommand gets an unequal value, and GetService
    /// returns the context when its type matches.
    /// </summary>
    public class ObjectPickerPropertyAdapter : IPropertyAdapter
    {
        private object m_Value;

        public ObjectPickerPropertyAdapter(string propertyName, object propertyOwner, IObjectPickerContext context)
        {
            PropertyName = propertyName;
            PropertyOwner = propertyOwner;
            Context = context;
        }

        /// <summary>What the picker offers.</summary>
        public IObjectPickerContext Context { get; }

        public string PropertyName { get; }
        public object PropertyOwner { get; }
        public Type PropertyType => typeof(object);
        public bool ReadOnly { get; set; }
        public TypeConverter TypeConverter => null;
        public object TypeEditor => null;
        public bool Browsable => true;
        public bool Enable => !ReadOnly;

        public object PropertyValue
        {
            get => m_Value;
            set
            {
                if (ReadOnly)
                    throw new InvalidOperationException("The property " + PropertyName + " is read-only.");
                SetValueWithoutCommand(value);
            }
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        public void SetValueWithoutCommand(object value)
        {
            if (Equals(m_Value, value))
                return;
            m_Value = value;
            PropertyChanged?.Invoke(this, new PropertyAdapterUpdateEventArgs(true, false));
        }

        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(Context) ? Context : null;
    }
}
