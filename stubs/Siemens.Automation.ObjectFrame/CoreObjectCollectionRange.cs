// Stand-in for the host framework: removing several objects from a collection of the model at once.
using System.Collections;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreObjectCollectionRange
    {
        /// <summary>Removes each of the objects from the collection.</summary>
        public static void RemoveRange(this ICoreObjectCollection collection, IEnumerable coreObjects)
        {
            foreach (object coreObject in coreObjects)
            {
                collection.Remove(coreObject);
            }
        }
    }
}
