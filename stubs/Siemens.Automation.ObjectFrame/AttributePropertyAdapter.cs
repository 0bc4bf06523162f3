// Stands in for the host framework's object frame: an attribute of an object read as a property, as the framework's
// browsing reads the objects it filters and sorts (an attribute is named by its attribute set's full name and its own
// name, or by a core attribute's name alone).
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.ObjectFrame
{
    internal sealed class AttributePropertyAdapter : IPropertyAdapter
    {
        static readonly ConcurrentDictionary<string, Type> s_Sets = new ConcurrentDictionary<string, Type>(StringComparer.Ordinal);
        readonly ICoreObject m_Owner;
        readonly Type m_Set;
        readonly PropertyInfo m_Property;

        AttributePropertyAdapter(ICoreObject owner, Type set, PropertyInfo property)
        {
            m_Owner = owner;
            m_Set = set;
            m_Property = property;
        }

        /// <summary>The attribute the name gives; null where no attribute set of the model has it.</summary>
        internal static IPropertyAdapter Of(ICoreObject owner, string name)
        {
            int dot = name.LastIndexOf('.');
            Type set = dot < 0 ? typeof(ICoreAttributes) : s_Sets.GetOrAdd(name.Substring(0, dot), full =>
                AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(full, false)).FirstOrDefault(t => t != null && t.IsInterface && typeof(IAttributeSet).IsAssignableFrom(t)));
            PropertyInfo property = set?.GetProperty(name.Substring(dot + 1));
            return property == null ? null : new AttributePropertyAdapter(owner, set, property);
        }

        public string PropertyName => m_Property.Name;

        public object PropertyOwner => m_Owner;

        public Type PropertyType => m_Property.PropertyType;

        public object PropertyValue
        {
            get { return m_Property.GetValue(m_Owner.GetAttributeSet(m_Set)); }
            set { m_Property.SetValue(m_Owner.GetAttributeSet(m_Set), value); }
        }

        public bool ReadOnly => !m_Property.CanWrite;

        public void SetValueWithoutCommand(object value) => PropertyValue = value;

        public TypeConverter TypeConverter => TypeDescriptor.GetConverter(m_Property.PropertyType);

        public object TypeEditor => null;

        public bool Browsable => true;

        public bool Enable => true;

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add { }
            remove { }
        }

        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;
    }
}
