using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;

namespace Siemens.TechTrace.Editor.Common.Browsing
{
    /// <summary>
    /// BrowsingCommand that retrieves children objects according to the relations names.
    /// All related objects are retrieved for the target of the core object, or for the core object itself if it has no target.
    /// </summary>
    internal class FollowTargetRelations : FollowRelations
    {
        /// <summary>
        /// Adds <seealso cref="IBrowsable"/> to the collection that should be added. Uses <see cref="BrowsableCollectionTools.CreateCoreObjectCollection"/>
        /// with <see cref="IObjectTypeInfo"/> to <see cref="TypeIterator"/> default transformation and <see cref="IRelationInfo"/> to <see cref="RelationIterator"/>
        /// transformation. Where the resulting collection gets it's <see cref="FilterCollectionFlag"/> using <see cref="BrowsableCollectionTools.ToCollectionFlag"/>.
        /// </summary>
        /// <param name="parent">Parent of the collection.</param>
        /// <param name="relationNames">Provides a concatenation of relations to follow.</param>
        /// <param name="filter">Provides the filter data.</param>
        /// <param name="sorter">The sorter to use.</param>
        /// <param name="container">The container to add the children.</param>
        /// <returns>Filtering collection with all related objects.</returns>
        protected override IBrowsableCollection AddFilteredChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, BrowsableCollectionContainerBase container)
        {
            if (relationNames == null || relationNames.Length != 1)
            {
                // don't know what to do, sorry
                return container;
            }

            var fullString = relationNames[0];

            if (string.IsNullOrWhiteSpace(fullString))
            {
                return container;
            }

            // Unlike the online variant, names are not trimmed, so spaces around '|' become part
            // of the relation name.
            var relationChain = fullString.Split('|');
            var coreParent = BusinessLogicHelper.TryGetCoreObjectFromIBrowsable(parent);

            if (coreParent == null)
            {
                return container;
            }

            // The target is followed when present; otherwise the object itself is used.
            var coreParentTarget = coreParent.GetTarget() ?? coreParent;

            AddChildren(coreParentTarget, relationChain, container);

            return new FilteringBrowsableCollection(container, sorter, filter, container.Behavior);
        }
    }
}
