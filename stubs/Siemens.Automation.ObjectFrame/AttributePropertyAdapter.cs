// Stands in for the host framework's object frame: an attribute of an object read as a property, as the framework's
// browsing reads the objects it filters and sorts (an attribute is named by its attribute set's full name and its own
// name, or by a core attribute's name alone); and the two properties the framework's library gives every object: the
// version it is an instance of, and whether it is in work (null where the object is no library instance).
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Automation.ObjectFrame
{
    internal sealed class AttributePropertyAdapter : IPropertyAdapter
    {
        static readonly ConcurrentDictionary<string, Type> s_Sets = new ConcurrentDictionary<string, Type>(StringComparer.Ordinal);
        readonly ICoreObject m_Owner;
        readonly Type m_Set;
        static readonly Dictionary<string, Func<ICoreObject, object>> s_Library = new Dictionary<string, Func<ICoreObject, object>>(StringComparer.Ordinal)
        {
            ["Siemens.Automation.ObjectFrame.ICoreAttributes.InstanceOf"] = owner => owner.GetLinkedObject(CoreObject.IsInstanceOf),
            ["Siemens.Automation.CommonServices.Library.IsInWork"] = owner => owner.GetLogicObject<IInstanceObject>()?.IsInWork(),
        };
        readonly PropertyInfo m_Property;
        readonly string m_Name;

        AttributePropertyAdapter(ICoreObject owner, Type set, PropertyInfo property, string name = null)
        {
            m_Owner = owner;
            m_Set = set;
            m_Property = property;
            m_Name = name;
        }

        /// <summary>The attribute the name gives; null where no attribute set of the model has it.</summary>
        internal static IPropertyAdapter Of(ICoreObject owner, string name)
        {
            if (s_Library.ContainsKey(name))
            {
                return new AttributePropertyAdapter(owner, null, null, name);
            }
            int dot = name.LastIndexOf('.');
            Type set = dot < 0 ? typeof(ICoreAttributes) : s_Sets.GetOrAdd(name.Substring(0, dot), full =>
                AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(full, false)).FirstOrDefault(t => t != null && t.IsInterface && typeof(IAttributeSet).IsAssignableFrom(t)));
            PropertyInfo property = set?.GetProperty(name.Substring(dot + 1));
            return property == null ? null : new AttributePropertyAdapter(owner, set, property);
        }

        public string PropertyName => m_Property?.Name ?? m_Name.Substring(m_Name.LastIndexOf('.') + 1);

        public object PropertyOwner => m_Owner;

        public Type PropertyType => m_Property?.PropertyType ?? typeof(object);

        public object PropertyValue
        {
            get { return m_Property == null ? s_Library[m_Name](m_Owner) : m_Property.GetValue(m_Owner.GetAttributeSet(m_Set)); }
            set { m_Property.SetValue(m_Owner.GetAttributeSet(m_Set), value); }
        }

        public bool ReadOnly => m_Property?.CanWrite != true;

        public void SetValueWithoutCommand(object value) => PropertyValue = value;

        public TypeConverter TypeConverter => TypeDescriptor.GetConverter(PropertyType);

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
