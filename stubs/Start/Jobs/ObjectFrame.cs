// The object frame's part of the start: as the framework does from its meta model, it creates the
// attribute set factories of the loaded parts and registers them, so the model's objects offer their
// attribute sets.
using System;
using Siemens.Automation.ObjectFrame.Private;

namespace Start.Jobs
{
    static class ObjectFrame
    {
        [EntryKind]
        static object AttributeSetFactory(Type type)
        {
            if (type.IsAbstract || !typeof(IAttributeSetFactory).IsAssignableFrom(type))
            {
                return null;
            }
            var factory = (IAttributeSetFactory)Activator.CreateInstance(type, true);
            AttributeSetRegistry.Register(factory);
            return factory;
        }
    }
}
