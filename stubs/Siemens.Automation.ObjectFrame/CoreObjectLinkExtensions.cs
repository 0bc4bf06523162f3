// Stand-in for the host framework's object frame: links to several objects added or removed at once.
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
