// Stand-in for the host framework's object frame: links to several objects added or removed at once, and a link
// inserted at a position.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreObjectLinkExtensions
    {
        /// <summary>Adds a link of the relation to each target, in order.</summary>
        public static void AddLinks(this ICoreObject coreObject, RelationId relation, params ICoreObject[] targets)
        {
            foreach (ICoreObject target in targets)
            {
                coreObject.AddLink(relation, target);
            }
        }

        /// <summary>Adds a link of the relation to the target at the position among the relation's links.</summary>
        public static void InsertLink(this ICoreObject coreObject, RelationId relation, ICoreObject target, int index)
        {
            if (coreObject is CoreObjectInMemory inMemory)
                inMemory.InsertLink(relation, target, index);
            else
                coreObject.AddLink(relation, target);
        }

        /// <summary>Removes the link of the relation to each target.</summary>
        public static void RemoveLinks(this ICoreObject coreObject, RelationId relation, params ICoreObject[] targets)
        {
            foreach (ICoreObject target in targets)
            {
                coreObject.RemoveLink(relation, target);
            }
        }
    }
}
