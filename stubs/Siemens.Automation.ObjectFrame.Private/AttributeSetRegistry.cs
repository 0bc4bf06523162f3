// Stands in for the host framework's object frame: the part of its meta model that knows which factory
// creates which attribute set. The host registers each factory of a loaded part here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.ObjectFrame.Private
{
    public static class AttributeSetRegistry
    {
        static readonly Dictionary<Type, IAttributeSetFactory> s_Factories = new Dictionary<Type, IAttributeSetFactory>();

        /// <summary>Registers a factory for each attribute set interface that the sets it creates implement.</summary>
        public static void Register(IAttributeSetFactory factory)
        {
            IAttributeSet probe = factory.CreateAttributeSet(new CoreObjectInMemory(null, default(Meta.TypeId), true));
            foreach (Type type in probe.GetType().GetInterfaces().Where(t => t != typeof(IAttributeSet) && typeof(IAttributeSet).IsAssignableFrom(t)))
            {
                s_Factories[type] = factory;
            }
        }

        /// <summary>Creates the attribute set over the object, or gives null when no factory offers it.</summary>
        internal static IAttributeSet Create(Type attributeSetType, ICoreObject coreObject)
        {
            return s_Factories.TryGetValue(attributeSetType, out IAttributeSetFactory factory) ? factory.CreateAttributeSet(coreObject) : null;
        }
    }
}
