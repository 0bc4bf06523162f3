// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider extensions of structure items:
// the names of an item's members from below its root down to it.
using System.Collections.Generic;

namespace Siemens.Automation.DomainServices.StructureProvider
{
    public static class StructureItemExtensions
    {
        /// <summary>The names from below the root down to the item (empty for the root), as TryResolveRelativeNamePath takes them.</summary>
        public static IEnumerable<string> GetNamePath(this IStructureItem structureItem)
        {
            var names = new List<string>();
            for (IStructureItem item = structureItem; item != null && item.Parent != null; item = item.Parent)
            {
                names.Insert(0, item.Name);
            }
            return names;
        }
    }
}
