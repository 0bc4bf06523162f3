// Stand-in for the host framework's object frame: links to several objects added or removed at once, and a link
// inserted at a position.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreObjectLinkExtensions
    {
        /// <summary>Adds a link of the relation to each target, in order.</summary>
        /// <returns>The position of the last link added among the relation's links (-1 for no target).</returns>
        public static int AddLinks(this ICoreObject coreObject, RelationId relation, params ICoreObject[] targets)
        {
            int position = -1;
            foreach (ICoreObject target in targets)
            {
                position = coreObject.AddLink(relation, target);
            }
            return position;
        }

        /// <summary>Adds a link of the relation to the target at the position among the relation's links.</summary>
        /// <returns>The position of the new link among the relation's links.</returns>
        public static int InsertLink(this ICoreObject coreObject, RelationId relation, ICoreObject target, int index)
        {
            if (coreObject is CoreObjectInMemory inMemory)
            {
                int position = System.Math.Max(0, System.Math.Min(index, coreObject.GetLinkedObjects(relation).Count));
                inMemory.InsertLink(relation, target, index);
                return position;
            }
            return coreObject.AddLink(relation, target);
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
