// Stands in for the host framework's object frame: the core context service
// ("Siemens.Automation.ObjectFrame.CoreContext"). The objects it creates hold their attributes and links
// in memory; a child created with a ChildRelationId is linked from its parent through that relation.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public sealed class CoreContext : ICoreContext
    {
        public ICoreObject CreateObject(TypeId typeId, ICoreObject parent, ICreateParams createParams)
        {
            return Link(new CoreObjectInMemory(this, typeId, (createParams as CreateParams)?.Transient ?? false), parent, createParams);
        }

        internal ICoreText CreateText(TypeId typeId, ICoreObject parent, ICreateParams createParams)
        {
            return Link(new CoreTextInMemory(this, typeId), parent, createParams);
        }

        static T Link<T>(T child, ICoreObject parent, ICreateParams createParams) where T : CoreObjectInMemory
        {
            RelationId? relation = (createParams as CreateParams)?.ChildRelationId;
            child.Parent = parent;
            if (parent != null && relation.HasValue)
            {
                ((CoreObjectInMemory)parent).AddLink(relation.Value, child);
            }
            return child;
        }
    }
}
