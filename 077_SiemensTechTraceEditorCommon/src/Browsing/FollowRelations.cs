using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.CommonServices;

namespace Siemens.TechTrace.Editor.Common.Browsing
{
    /// <summary>
    /// Implementation of the <see cref="IGenericBrowserBrowsingExtension"/> that is mainly used to
    /// add logical navigation relations to browsable containers by implementing the <see cref="GetAdditionalChildren"/> ExtensionMethod.
    /// For the implementation of <seealso cref="IGenericBrowserBrowsingExtension.GetChildren"/> this implementation
    /// uses a <seealso cref="FilteringBrowsableCollection"/> in combination with a <seealso cref="BrowsableCollectionSortedContainer"/>
    /// to add the optionally sorted results of the real navigation method as children.
    /// </summary>
    internal class FollowRelations : AdapterDlcBase, IGenericBrowserBrowsingExtension
    {
        /// <summary>
        /// <see cref="IGenericBrowserBrowsingExtension.GetAdditionalChildren"/>
        /// </summary>
        IBrowsableCollection IGenericBrowserBrowsingExtension.GetAdditionalChildren(
            IBrowsable parent,
            string[] relationNames,
            IBrowsingFilter filter,
            IBrowsingSorter sorter,
            IBrowsableCollection targetCollection)
        {
            ExceptionHelper.ThrowIfNull(parent, nameof(parent));
            ExceptionHelper.ThrowIfNull(relationNames, nameof(relationNames));

            if (sorter == null)
            {
                // Without a sorter the children are ordered by the core name attribute.
                sorter = new BrowsingSorter(new[] { new SortOrder("Siemens.Automation.ObjectFrame.ICoreAttributes.Name", SortDirection.Undefinded) });
            }

            // The target collection's behavior is reused so the merged result behaves like the
            // collection it extends.
            var container = new BrowsableCollectionSortedContainer(targetCollection.Behavior);
            container.DisposeChildCollections = true;

            // Note:
            // This is the "Additional" part - you're adding the GetChildren results to the functionality of other IBrowsingExtensions (Relations for example).
            container.AddCollection(targetCollection, false);

            // The incoming collection is added unchanged while the followed relations are filtered
            // and sorted.
            return AddFilteredChildren(parent, relationNames, filter, sorter, container);
        }

        /// <summary>
        /// <see cref="IGenericBrowserBrowsingExtension.GetChildren"/>
        /// </summary>
        IBrowsableCollection IGenericBrowserBrowsingExtension.GetChildren(
            IBrowsable parent,
            string[] relationNames,
            IBrowsingFilter filter,
            IBrowsingSorter sorter,
            BrowsableCollectionBehavior collectionBehavior)
        {
            ExceptionHelper.ThrowIfNull(parent, nameof(parent));
            ExceptionHelper.ThrowIfNull(relationNames, nameof(relationNames));

            if (sorter == null)
            {
                sorter = new BrowsingSorter(new[] { new SortOrder("Siemens.Automation.ObjectFrame.ICoreAttributes.Name", SortDirection.Undefinded) });
            }

            var container = new BrowsableCollectionSortedContainer(collectionBehavior);
            container.DisposeChildCollections = true;

            return AddFilteredChildren(parent, relationNames, filter, sorter, container);
        }

        /// <summary>
        /// <see cref="IGenericBrowserBrowsingExtension.SupportsMultiRelationQuery"/>
        /// </summary>
        bool IGenericBrowserBrowsingExtension.SupportsMultiRelationQuery
        {
            get { return false; }
        }

        /// <summary>
        /// Creates a <seealso cref="FilteringBrowsableCollection"/> from all underlying <seealso cref="ICoreObject"/>s.
        /// </summary>
        /// <param name="parent">Parent of the collection.</param>
        /// <param name="relationNames">Provides a concatenation of relations to follow.</param>
        /// <param name="filter">Provides the filter data.</param>
        /// <param name="sorter">Provides the sorting data.</param>
        /// <param name="container">The container with the children.</param>
        /// <returns>Children that match the filter.</returns>
        protected virtual IBrowsableCollection AddFilteredChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, BrowsableCollectionContainerBase container)
        {
            // Only a single relation string is supported; anything else yields the container as it
            // is, without filtering.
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

            // One relation string names a chain separated by '|', e.g. "A|B" follows A, then B
            // from each result.
            var relationChain = fullString.Split('|');
            var coreParent = BusinessLogicHelper.TryGetCoreObjectFromIBrowsable(parent);

            // Parents that are not core objects get no followed children.
            if (coreParent == null)
            {
                return container;
            }

            AddChildren(coreParent, relationChain, container);

            // Filtering wraps the whole container, so a container that already holds a target
            // collection gets it filtered too.
            return new FilteringBrowsableCollection(container, sorter, filter, container.Behavior);
        }

        /// <summary>
        /// Adds children to the collection that should be added. Uses <see cref="BrowsableCollectionTools.CreateCoreObjectCollection"/>
        /// with <see cref="IObjectTypeInfo"/> to <see cref="TypeIterator"/> default transformation and <see cref="IRelationInfo"/> to <see cref="RelationIterator"/>
        /// transformation. Where the resulting collection gets it's <see cref="FilterCollectionFlag"/> using <see cref="BrowsableCollectionTools.ToCollectionFlag"/>.
        /// </summary>
        /// <param name="coreParent">Parent of the collection.</param>
        /// <param name="relationChain">Provides a concatenation of relations to follow.</param>
        /// <param name="container">The container with the children.</param>
        protected virtual void AddChildren(ICoreObject coreParent, string[] relationChain, BrowsableCollectionContainerBase container)
        {
            var coreObjects = BrowsableCollectionTools.CreateCoreObjectCollection(
                coreParent,
                relationChain,
                BrowsableCollectionTools.ToCollectionFlag(container.Behavior),
                CreateTypeIterator,
                CreateRelationIterator);

            container.AddCollection(coreObjects, false);
        }

        /// <summary>
        /// Creates a type iterator from the <paramref name="objectTypeInfo"/>.
        /// </summary>
        /// <param name="objectTypeInfo">Object type information to transform.</param>
        /// <returns>Transformed iterator.</returns>
        protected virtual Iterator CreateTypeIterator(IObjectTypeInfo objectTypeInfo)
        {
            // Both flags are passed as true for every type step in the chain.
            return new TypeIterator(objectTypeInfo, true, true);
        }

        /// <summary>
        /// Creates a relation iterator from the <paramref name="lastIterator"/> and the <paramref name="relationInfo"></paramref>.
        /// </summary>
        /// <param name="lastIterator">Last iterator from the previous relation.</param>
        /// <param name="relationInfo">Relation information to transform.</param>
        /// <returns>Transformed iterator.</returns>
        protected virtual Iterator CreateRelationIterator(Iterator lastIterator, IRelationInfo relationInfo)
        {
            return new RelationIterator(lastIterator, relationInfo);
        }
    }
}
