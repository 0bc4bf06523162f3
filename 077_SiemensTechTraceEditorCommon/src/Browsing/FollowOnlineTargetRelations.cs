using System.Linq;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.TechTrace.Editor.Common.Browsing
{
    /// <summary>
    /// BrowsingCommand that retrieves children objects according to the relations names.
    /// All related objects of the target are retrieved using <see cref="OnlineTargetBrowsableCollectionContainer"/>.
    /// </summary>
    internal class FollowOnlineTargetRelations : FollowRelations
    {
        /// <summary>
        /// <see cref="FollowRelations.AddFilteredChildren"/>
        /// </summary>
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

            // Each relation name is trimmed, so "A | B" follows A then B.
            var relationChain = fullString.Split('|').Select(relation => relation.Trim()).ToArray();
            // Only a target is used here; an object without a target yields no children.
            var coreParentTarget = BusinessLogicHelper.TryGetCoreObjectFromIBrowsable(parent)?.GetTarget();

            if (coreParentTarget == null)
            {
                return container;
            }

            var onlineTargetContainer = new OnlineTargetBrowsableCollectionContainer(coreParentTarget, relationChain, container.Behavior);
            // The online container disposes its children along with itself.
            onlineTargetContainer.DisposeChildCollections = true;
            container.AddCollection(onlineTargetContainer, false);

            return new FilteringBrowsableCollection(container, sorter, filter, container.Behavior);
        }
    }
}
