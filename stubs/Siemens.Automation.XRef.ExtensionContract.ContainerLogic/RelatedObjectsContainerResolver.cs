// Stand-in for the host framework: the container resolver behind CommonContainerResolver, which gives the objects the
// container's browsable relates to.
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.XRef.ExtensionContract.ContainerLogic
{
    internal class RelatedObjectsContainerResolver : IContainerResolver
    {
        public IEnumerable<IBrowsable> GetElements(IBrowsable containerBrowsable)
        {
            IBrowsableCollection related = containerBrowsable?.GetRelatedObjects(null, null, null, null, default(BrowsableCollectionBehavior));
            return related == null ? Enumerable.Empty<IBrowsable>() : related.Cast<IBrowsable>().ToList();
        }
    }
}
