// Stand-in for the host framework: Siemens.Automation.Basics.DataBinding.PropertyAdapterSystemIcon, the read-only,
// hidden "Icon" property of an object: a fixed image, kept with the owner (the object's subtype) it was chosen for.
using System;
using System.ComponentModel;

namespace Siemens.Automation.Basics.DataBinding
{
    public class PropertyAdapterSystemIcon : IPropertyAdapter
    {
        private readonly ImageResource m_Icon;

        public PropertyAdapterSystemIcon(ImageResource icon, object propertyOwner)
        {
            m_Icon = icon;
            PropertyOwner = propertyOwner;
        }

        public string PropertyName => "Icon";

        public object PropertyOwner { get; }

        public Type PropertyType => typeof(ImageResource);

        /// <summary>The icon; it can't be set.</summary>
        public object PropertyValue
        {
            get { return m_Icon; }
            set { throw new InvalidOperationException("The property " + PropertyName + " is read only."); }
        }

        public bool ReadOnly => true;

        public void SetValueWithoutCommand(object value)
        {
            throw new InvalidOperationException("The property " + PropertyName + " is read only.");
        }

        public TypeConverter TypeConverter => null;

        public object TypeEditor => null;

        public bool Browsable => false;

        public bool Enable => true;

        /// <summary>The icon never changes.</summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add { }
            remove { }
        }

        public object GetService(Type serviceType) => serviceType != null && serviceType.IsInstanceOfType(this) ? this : null;
    }
}
