// Stands in for the host framework's object frame: the typed short forms of ICoreObject's lookups.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Extensions
{
    public static class CoreObjectExtensions
    {
        public static T GetAttributeSet<T>(this ICoreObject coreObject) where T : IAttributeSet
        {
            return (T)coreObject.GetAttributeSet(typeof(T));
        }

        public static ICoreObject GetLinkedObject(this ICoreObject coreObject, RelationId relation)
        {
            return coreObject.GetLinkedObject(relation, GetLinkedObjectsFlags.GetDestObjects);
        }
    }
}
