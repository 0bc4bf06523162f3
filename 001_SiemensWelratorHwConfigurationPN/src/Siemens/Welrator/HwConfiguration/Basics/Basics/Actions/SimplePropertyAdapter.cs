using System;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// A property adapter that holds its value itself (set by its owner), of a name and type given; a value
    /// set through the adapter is checked by its validation service first, and each change (of its value or its enable state) is reported.
    /// </summary>
    public class SimplePropertyAdapter : PropertyAdapterBase
    {
        public SimplePropertyAdapter(string propertyName, Type propertyType)
            : base(null, null)
        {
            PropertyName = propertyName;
            PropertyType = propertyType;
        }

        /// <summary>An adapter of the property of the object (e.g. the CPU whose setting it shows).</summary>
        public SimplePropertyAdapter(Siemens.Automation.ObjectFrame.ICoreObject coreObject, string propertyName, Type propertyType)
            : base(null, coreObject)
        {
            PropertyName = propertyName;
            PropertyType = propertyType;
        }

        public override object PropertyValue
        {
            get { return base.PropertyValue; }
            set
            {
                bool changed = !Equals(base.PropertyValue, value);
                base.PropertyValue = value;
                if (changed)
                {
                    OnPropertyChanged(new PropertyAdapterUpdateEventArgs(PropertyChangedReason.ValueChanged, true, false));
                }
            }
        }

        public override bool Enable
        {
            get { return base.Enable; }
            set
            {
                bool changed = base.Enable != value;
                base.Enable = value;
                if (changed)
                {
                    OnPropertyChanged(new PropertyAdapterUpdateEventArgs(PropertyChangedReason.EnableState, true, false));
                }
            }
        }

        public override void SetValueWithoutCommand(object value)
        {
            base.SetValueWithoutCommand(value);
            OnPropertyChanged(new PropertyAdapterUpdateEventArgs(PropertyChangedReason.ValueChanged, true, false));
        }

        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyValidateValue) && PropertyValidateValueService != null)
                return PropertyValidateValueService;
            return base.GetService(serviceType);
        }
    }
}
