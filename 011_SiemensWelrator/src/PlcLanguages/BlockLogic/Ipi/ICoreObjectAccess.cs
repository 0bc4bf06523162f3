/*
 * Wraps a core object with its type info and context, plus helpers to cast it, test its type and
 * follow relations to linked objects.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    internal interface ICoreObjectAccess
    {
        ICoreObject CoreObject { get; }

        IObjectTypeInfo ObjectTypeInfo { get; }

        ICoreContext CoreContext { get; }

        T As<T>();

        bool IsType(TypeId typeId);

        ICoreObject GetLinkedObject(RelationId relationId);

        IList<ICoreObject> GetLinkObjectsOfType(RelationId relation, IObjectTypeInfo typeInfo);
    }
}
