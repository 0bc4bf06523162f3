// Stands in for the host framework's object frame: the plain list behind ICoreObjectCollection.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame
{
    internal sealed class CoreObjectCollection : List<ICoreObject>, ICoreObjectCollectionContainer
    {
        public CoreObjectCollection()
        {
        }

        public CoreObjectCollection(IEnumerable<ICoreObject> objects)
            : base(objects)
        {
        }

        public void Add(ICoreObjectCollection collection)
        {
            AddRange(collection);
        }

        /// <summary>A list in memory holds nothing to release.</summary>
        public void Dispose()
        {
        }
    }
}
