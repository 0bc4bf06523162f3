// Stand-in for the host framework: the lookup of an object of a collection by its id or its position.
using System.Linq;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreObjectCollectionLookup
    {
        /// <summary>The object of the collection with the id; null when it holds none.</summary>
        public static ICoreObject Find(this ICoreObjectCollection collection, ObjectId id)
        {
            return collection?.FirstOrDefault(coreObject => coreObject != null && Equals(coreObject.Id, id));
        }

        /// <summary>The object at the position in the collection.</summary>
        public static ICoreObject GetAt(this ICoreObjectCollection collection, int index)
        {
            return collection[index];
        }
    }
}
