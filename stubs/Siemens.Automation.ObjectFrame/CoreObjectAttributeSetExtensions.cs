// Stand-in for the host framework's object frame: an object's attribute sets reached through the meta model's
// description of the set (its full name), and several attributes written at once.
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreObjectAttributeSetExtensions
    {
        /// <summary>The object's attribute set the description names; created where the mode is AutoCreate. Null where the object has none.</summary>
        public static IAttributeSet GetAttributeSet(this ICoreObject coreObject, IAttributeSetInfo attributeSet, GenericInterfaceMode interfaceMode, GenericAccessMode accessMode)
        {
            Type setType = attributeSet == null ? null : FindSetType(attributeSet.Name);
            return setType == null ? null : coreObject.GetAttributeSet(setType, interfaceMode == GenericInterfaceMode.AutoCreate);
        }

        public static IAttributeSet GetAttributeSet(this ICoreObject coreObject, IAttributeSetInfo attributeSet, GenericInterfaceMode interfaceMode, GenericAccessMode accessMode, bool throwOnError)
        {
            return GetAttributeSet(coreObject, attributeSet, interfaceMode, accessMode);
        }

        /// <summary>The object's attribute set the description names, as read (not created); null where the object has none.</summary>
        public static IGenericAttributeSet GetAttributeSet(this ICoreObject coreObject, IAttributeSetInfo attributeSet)
        {
            return GetAttributeSet(coreObject, attributeSet, GenericInterfaceMode.Read, GenericAccessMode.Read) as IGenericAttributeSet;
        }

        public static IGenericAttributeSet GetAttributeSet(this ICoreObject coreObject, IAttributeSetInfo attributeSet, GenericInterfaceMode interfaceMode)
        {
            return GetAttributeSet(coreObject, attributeSet, interfaceMode, GenericAccessMode.Read) as IGenericAttributeSet;
        }

        /// <summary>Writes each value to its attribute (in the set each names; the set is created where the object has none yet).</summary>
        public static void SetAttributes(this ICoreObject coreObject, params AttributeValueInfo[] values)
        {
            foreach (AttributeValueInfo value in values)
            {
                IAttributeSet set = GetAttributeSet(coreObject, value.AttributeSet, GenericInterfaceMode.AutoCreate, GenericAccessMode.Set);
                if (set is IGenericAttributeSet generic)
                {
                    generic.SetAttribute(value.AttributeName, value.Value);
                }
                else
                {
                    set?.GetType().GetProperty(value.AttributeName)?.SetValue(set, value.Value);
                }
            }
        }

        /// <summary>The object's attribute set of the type given; created only where <paramref name="create"/> says so, else null where the object has none.</summary>
        public static IAttributeSet TryGetAttributeSet(this ICoreObject coreObject, Type attributeSetType, bool create)
        {
            return coreObject.GetAttributeSet(attributeSetType, create);
        }

        /// <summary>As GetAttributeSet by the description: null where the object has no such set.</summary>
        public static IAttributeSet TryGetAttributeSet(this ICoreObject coreObject, IAttributeSetInfo attributeSet, GenericInterfaceMode interfaceMode, GenericAccessMode accessMode)
        {
            return GetAttributeSet(coreObject, attributeSet, interfaceMode, accessMode);
        }

        public static IAttributeSet TryGetAttributeSet(this ICoreObject coreObject, IAttributeSetInfo attributeSet, GenericInterfaceMode interfaceMode, GenericAccessMode accessMode, bool throwOnError)
        {
            return GetAttributeSet(coreObject, attributeSet, interfaceMode, accessMode);
        }

        static Type FindSetType(string setName)
        {
            return setName == null ? null : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(setName)).FirstOrDefault(t => t != null);
        }
    }
}
