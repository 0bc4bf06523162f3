// Stand-in for the host framework's object frame: an attribute set that the model declares as an interface of
// properties (e.g. a part's IDeviceItemData) served over an object in memory. Each property reads the attribute of
// its name in the set, else the object's attribute of that name (as the frame finds an attribute by its name), and
// writes it in the set; the set is also a generic set over the same values.
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Siemens.Automation.ObjectFrame
{
    internal sealed class InterfaceAttributeSetInMemory : RealProxy, IRemotingTypeInfo
    {
        readonly Type m_AttributeSetType;
        readonly GenericAttributeSetInMemory m_Values;
        readonly GenericAttributeSetInMemory m_ObjectAttributes;

        InterfaceAttributeSetInMemory(CoreObjectInMemory coreObject, Type attributeSetType, GenericAttributeSetInMemory values)
            : base(attributeSetType)
        {
            m_AttributeSetType = attributeSetType;
            m_Values = values;
            m_ObjectAttributes = new GenericAttributeSetInMemory(coreObject, typeof(ICoreExpandoAttributes));
        }

        /// <summary>The set of the interface type over the object: the generic set itself where it is of that type.</summary>
        internal static IAttributeSet Create(CoreObjectInMemory coreObject, Type attributeSetType)
        {
            var values = new GenericAttributeSetInMemory(coreObject, attributeSetType);
            if (!attributeSetType.IsInterface || attributeSetType.IsInstanceOfType(values))
            {
                return values;
            }
            return (IAttributeSet)new InterfaceAttributeSetInMemory(coreObject, attributeSetType, values).GetTransparentProxy();
        }

        public string TypeName { get => m_AttributeSetType.FullName; set { } }

        public bool CanCastTo(Type fromType, object o) => fromType.IsAssignableFrom(m_AttributeSetType) || fromType.IsInstanceOfType(m_Values);

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            object result;
            try
            {
                result = Call((MethodInfo)call.MethodBase, call.Args);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }

        object Call(MethodInfo method, object[] args)
        {
            if (method.DeclaringType.IsInstanceOfType(m_Values))
            {
                return method.Invoke(m_Values, args);
            }
            if (method.DeclaringType == typeof(object))
            {
                return method.Invoke(this, args);
            }
            if (method.IsSpecialName && method.Name.StartsWith("get_", StringComparison.Ordinal) && args.Length == 0)
            {
                string name = method.Name.Substring(4);
                return Convert(m_Values.GetAttribute(name) ?? m_ObjectAttributes.GetAttribute(name), method.ReturnType);
            }
            if (method.IsSpecialName && method.Name.StartsWith("set_", StringComparison.Ordinal) && args.Length == 1)
            {
                m_Values.SetAttribute(method.Name.Substring(4), args[0]);
                return null;
            }
            throw new NotSupportedException($"{m_AttributeSetType.FullName}.{method.Name} is no attribute of the set");
        }

        /// <summary>The value as the property's type: its default where none is held.</summary>
        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
            {
                return Enum.ToObject(target, System.Convert.ChangeType(value, Enum.GetUnderlyingType(target), CultureInfo.InvariantCulture));
            }
            return value is IConvertible ? System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture) : value;
        }
    }
}
