using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// Browses the software objects of a controller target (its blocks, types, tags and constants), filtered and
    /// sorted by the browser.
    /// </summary>
    internal static class BrowsingFilters
    {
        private static readonly string[] s_SoftwareRelations = { "SWObjectsBelongingToMe" };

        public static IBrowsingSorter Sorter(params SortOrder[] orders)
        {
            return new BrowsingSorter(orders);
        }

        public static IBrowsableCollection SWObjectsBelongingToMe(IBrowsable target, IBrowsingFilter filter, IBrowsingSorter sorter = null)
        {
            return target?.GetRelatedObjects(s_SoftwareRelations, filter, sorter, null, BrowsableCollectionBehavior.None);
        }
    }
}
