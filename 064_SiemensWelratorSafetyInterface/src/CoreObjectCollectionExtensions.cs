/*
 * Copies a core object collection into a new list and disposes the collection in every case, also
 * when casting an element throws, so the list outlives the collection.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface
{
    public static class CoreObjectCollectionExtensions
    {
        public static IList<ICoreObject> ToListAndDispose(this ICoreObjectCollection coreObjectCollection)
        {
            try
            {
                return coreObjectCollection.Cast<ICoreObject>().ToList();
            }
            finally
            {
                coreObjectCollection.Dispose();
            }
        }
    }
}
