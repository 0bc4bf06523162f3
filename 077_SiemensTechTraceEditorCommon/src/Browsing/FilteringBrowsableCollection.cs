using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.TechTrace.Editor.Common.Browsing
{
    /// <summary>
    /// BrowsableCollection that filters the provided collection using strong typed filters .
    /// </summary>
    /// <remarks>
    /// Please note: Due to performance issues the collection should not modify elements that are currently contained in the collection!
    /// </remarks>
    public class FilteringBrowsableCollection : Siemens.Automation.Basics.Browsing.BrowsableCollection, IBrowsableCollection
    {
        /// <summary>
        /// A read only empty collection to init the base class.
        /// </summary>
        private static ICollection m_EmptyCollection = new ReadOnlyEmptyCollection();

        /// <summary>
        /// A simple implementation of <see cref="ICollection"/> that does not allow to add elements and is always empty.
        /// </summary>
        private class ReadOnlyEmptyCollection : System.Collections.ReadOnlyCollectionBase
        {
            /// <summary>
            /// <see cref="System.Collections.ReadOnlyCollectionBase.Count"/>
            /// </summary>
            public override int Count { get { return 0; } }
        }

        /// <summary>
        /// Maps the observed property containers to their browsable elements.
        /// </summary>
        private readonly IDictionary<IPropertyContainer, IBrowsable> m_BrowsableLookup;

        /// <summary>
        /// The source collection whose changes are observed.
        /// </summary>
        private IBrowsableCollectionEvents m_BrowsableCollectionEventSource;

        /// <summary>
        /// The current filter.
        /// </summary>
        private IBrowsingFilter m_Filter;

        /// <summary>
        /// Constructs the filterable collection.
        /// </summary>
        /// <param name="collection">This collection will be filtered.</param>
        /// <param name="sorter">The sorter to use.</param>
        /// <param name="filter">The filter to use.</param>
        /// <param name="behavior">The behaviour this collection should have.</param>
        public FilteringBrowsableCollection(ICollection collection, IBrowsingSorter sorter, IBrowsingFilter filter, BrowsableCollectionBehavior behavior)
            : base(m_EmptyCollection, sorter, filter, behavior)
        {
            // The base is built over an always empty collection; the real elements are added
            // through Init so each one is filtered and observed.
            ExceptionHelper.ThrowIfNull(collection, nameof(collection));

            this.m_BrowsableLookup = new PEDictionary<IPropertyContainer, IBrowsable>();

            // Stored before Init because AddElement consults m_Filter for every initial element.
            this.m_Filter = filter;
            this.Init(collection);
        }

        /// <summary>
        /// <see cref="IBrowsableCollection.ApplyFilter"/>
        /// </summary>
        bool IBrowsableCollection.ApplyFilter(IBrowsingFilter filter)
        {
            // The field is set before re-evaluation so ApplyFilter(element) tests against the new
            // filter.
            m_Filter = filter;

            base.ApplyFilter(filter);

            // Every observed element is re-tested, including ones currently hidden, so newly
            // matching elements reappear.
            foreach (var element in m_BrowsableLookup.Values)
            {
                ApplyFilter(element);
            }

            return true;
        }

        /// <summary>
        /// Always returns false. This collection is read only.
        /// </summary>
        /// <param name="element">Element that should be added to the collection.</param>
        /// <returns>True if Adding was successful. Always false.</returns>
        public bool Add(IBrowsable element)
        {
            return false;
        }

        /// <summary>
        /// Always returns false. This collection is read only.
        /// </summary>
        /// <param name="collection">Collection containing elements that should be added to the collection.</param>
        /// <param name="sorted">true if the object order in collection will be add as it is; true if the object order will be cleared and
        /// depents to use the sorter to sort them again.</param>
        /// <returns>True if adding was successful. Always false.</returns>
        public bool Add(ICollection collection, bool sorted)
        {
            return false;
        }

        /// <summary>
        /// Always returns false. This collection is read only.
        /// </summary>
        /// <param name="element">Element that should be removed from the collection.</param>
        /// <returns>True if removal was successful. Always false.</returns>
        public bool Remove(IBrowsable element)
        {
            return false;
        }

        /// <summary>
        /// Always returns false. This collection is read only.
        /// </summary>
        /// <param name="index">The location of element that should be removed. [0, FilteringBrowsableCollection.Count-1].</param>
        /// <returns>True if removal was successful. Always false.</returns>
        public bool RemoveAt(int index)
        {
            return false;
        }

        /// <summary>
        /// Creates a new filter instance that is initialized to the current filter.
        /// </summary>
        /// <returns>The cloned filter.</returns>
        public IBrowsingFilter CloneFilter()
        {
            if (null == m_Filter)
            {
                return null;
            }

            return m_Filter.Clone();
        }

        /// <summary>
        /// <see cref="BrowsableCollection.Dispose(bool)"/>
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Captured before the reference is cleared so the source can still be disposed after
            // unsubscribing.
            var toDispose = m_BrowsableCollectionEventSource as IDisposable;

            if (m_BrowsableCollectionEventSource != null)
            {
                m_BrowsableCollectionEventSource.CollectionChangedEvent -= CollectionChangedEvent;
                m_BrowsableCollectionEventSource = null;
            }

            // Handlers are removed from every observed container before the lookup is cleared, so
            // no element keeps a reference to this collection.
            foreach (var element in m_BrowsableLookup.Keys)
            {
                element.ObjectChanged -= ObjectChanged;
            }

            m_BrowsableLookup.Clear();

            if (toDispose != null)
            {
                toDispose.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Inits the collection with the elements stored in the <parmref name="collection"/>.
        /// </summary>
        /// <param name="collection">Collection to use as initialization.</param>
        private void Init(ICollection collection)
        {
            var collectionEvents = collection as IBrowsableCollectionEvents;

            // The source must raise collection events; a collection without them is rejected
            // rather than filtered statically.
            ExceptionHelper.ThrowIfNull(collectionEvents, "collection as IBrowsableCollectionEvents");

            m_BrowsableCollectionEventSource = collectionEvents;
            // Subscribed before the initial fill; a change raised during the loop is handled by
            // the same add path.
            m_BrowsableCollectionEventSource.CollectionChangedEvent += CollectionChangedEvent;

            foreach (var element in collection)
            {
                // Every element must be an IBrowsable; any other element makes the cast throw.
                AddElement((IBrowsable)element);
            }
        }

        /// <summary>
        /// Attaches to the structural relevant events that leads to a filter evaluation.
        /// </summary>
        /// <param name="element">Element that should be observed.</param>
        private void Attach(IBrowsable element)
        {
            var propertyContainer = GetPropertyContainer(element);

            // Elements with no property container are shown if they match but are never
            // re-filtered on change; a container already present is not observed twice.
            if (propertyContainer != null &&
                !m_BrowsableLookup.ContainsKey(propertyContainer))
            {
                m_BrowsableLookup.Add(propertyContainer, element);
                propertyContainer.ObjectChanged += ObjectChanged;
            }
        }

        /// <summary>
        /// Detaches from the structural relevant events that would lead to a filter evaluation.
        /// </summary>
        /// <param name="element">Element that should not be observed furder.</param>
        private void Detach(IBrowsable element)
        {
            var propertyContainer = GetPropertyContainer(element);

            // Remove returns false for unknown containers, so the handler is only detached when it
            // was attached.
            if (propertyContainer != null &&
                m_BrowsableLookup.Remove(propertyContainer))
            {
                propertyContainer.ObjectChanged -= ObjectChanged;
            }
        }

        /// <summary>
        /// Gets the <see cref="IPropertyContainer"/> of the provided <parmref name="element"/>.
        /// </summary>
        /// <param name="element">Searches the corresponding <see cref="IPropertyContainer"/> of this element.</param>
        /// <returns>The searched <see cref="IPropertyContainer"/> related to <parmref name="element"/>.</returns>
        private IPropertyContainer GetPropertyContainer(IBrowsable element)
        {
            var propertyContainer = element as IPropertyContainer;

            if (propertyContainer == null)
            {
                var serviceProvider = element as IServiceProvider;

                if (serviceProvider != null)
                {
                    propertyContainer = serviceProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
                }
            }

            return propertyContainer;
        }

        /// <summary>
        /// Gets the <see cref="IBrowsable"/> of the provided <parmref name="element"/>.
        /// </summary>
        /// <param name="element">Searches the corresponding <see cref="IBrowsable"/> of this element.</param>
        /// <returns>The searched <see cref="IBrowsable"/> related to <parmref name="element"/>.</returns>
        private IBrowsable GetBrowsable(object element)
        {
            var browsable = element as IBrowsable;

            if (browsable == null)
            {
                var serviceProvider = element as IServiceProvider;

                if (serviceProvider != null)
                {
                    browsable = serviceProvider.GetService(typeof(IBrowsable)) as IBrowsable;
                }
            }

            return browsable;
        }

        /// <summary>
        /// Adds an element to the collection using the filter construct.
        /// </summary>
        /// <param name="element">Element to add.</param>
        private void AddElement(IBrowsable element)
        {
            Attach(element);

            // A null filter accepts everything.
            if (m_Filter == null || m_Filter.MatchesFilter(element))
            {
                base.Add(element);
            }
        }

        /// <summary>
        /// Removes an element from the collection.
        /// </summary>
        /// <param name="element">Element to remove.</param>
        private void RemoveElement(IBrowsable element)
        {
            Detach(element);

            // Removal from the visible list happens even when the element was hidden by the
            // filter.
            base.Remove(element);
        }

        /// <summary>
        /// Applies the filter on an element.
        /// </summary>
        /// <param name="element">Element to filter.</param>
        private void ApplyFilter(IBrowsable element)
        {
            // Moves an element between visible and hidden according to the current filter, without
            // touching observation.
            if (this.Contains(element))
            {
                if (m_Filter != null && !m_Filter.MatchesFilter(element))
                {
                    base.Remove(element);
                }
            }
            else
            {
                if (m_Filter == null || m_Filter.MatchesFilter(element))
                {
                    base.Add(element);
                }
            }
        }

        /// <summary>
        /// The handler is responsible to apply filter for incoming <see cref="IBrowsable"/> and tidy up when an <see cref="IBrowsable"/>
        /// will be removed.
        /// </summary>
        /// <param name="sender">Events source.</param>
        /// <param name="e">Information of collection change.</param>
        private void CollectionChangedEvent(object sender, BrowsableCollectionChangedEventArgs e)
        {
            // With hints only the named elements change; deleted and reset hints are ignored here.
            if (e.HasHints)
            {
                foreach (var hint in e.Hints)
                {
                    var element = hint.Object;

                    switch (hint.Reason)
                    {
                        case BrowsableCollectionEventReason.ObjectAdded:
                            AddElement(element);
                            break;

                        case BrowsableCollectionEventReason.ObjectRemoved:
                            RemoveElement(element);
                            break;

                        case BrowsableCollectionEventReason.ObjectDeleted:
                            break;

                        case BrowsableCollectionEventReason.Reset:
                            break;

                        default:
                            break;
                    }
                }
            }
            else
            {
                var collection = m_BrowsableCollectionEventSource as IBrowsableCollection;

                // Without hints the whole source is reconciled; the values are copied first
                // because RemoveElement changes the lookup during the loop.
                foreach (var element in new PEList<IBrowsable>(m_BrowsableLookup.Values))
                {
                    if (!collection.Contains(element))
                    {
                        RemoveElement(element);
                    }
                }

                foreach (IBrowsable element in collection)
                {
                    // Elements without a property container are never in the lookup, so they are
                    // only added when not already in the visible list.
                    if (!m_BrowsableLookup.Values.Contains(element) && !this.Contains(element))
                    {
                        AddElement(element);
                    }
                }
            }
        }

        /// <summary>
        /// The handler is responsible to apply filter when a service property an <see cref="IBrowsable"/> changes.
        /// </summary>
        /// <param name="sender">Events source.</param>
        /// <param name="e">Change event parameters.</param>
        private void ObjectChanged(object sender, EventArgs e)
        {
            // With no filter nothing can change visibility, so property changes are ignored.
            if (m_Filter == null)
            {
                return;
            }

            var propertyContainer = sender as IPropertyContainer;

            IBrowsable element;

            // Falls back to asking the sender for its IBrowsable when it is not a tracked
            // container.
            if (propertyContainer == null ||
                !m_BrowsableLookup.TryGetValue(propertyContainer, out element))
            {
                element = GetBrowsable(sender);
            }

            if (element != null)
            {
                ApplyFilter(element);
            }
        }
    }
}
