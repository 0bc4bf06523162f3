using Siemens.Automation.Basics.Browsing;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockLogic.Openness
{
   /// <summary>
   /// This class implements a decorator for brwosablecollections to wrap PLCTypes.
   /// </summary>
   internal sealed class PlcTypeBrowsableCollection : IBrowsableCollection, ICollection, IEnumerable, IDisposable, IServiceProvider, IBrowsableCollectionEvents
   {
      private readonly IBrowsableCollection m_BrowsableCollection;

      public PlcTypeBrowsableCollection(IBrowsableCollection browsableCollection)
      {
         if (browsableCollection == null)
         {
            throw new ArgumentNullException("browsableCollection", "browsableCollection must not be null");
         }

         m_BrowsableCollection = browsableCollection;
      }

      /// <summary>Gets the <see cref="IBrowsable"/> with the specified index.</summary>
      IBrowsable IBrowsableCollection.this[int index]
      {
         get
         {
            // Each indexer access creates a new wrapper, so two reads of the same index give
            // different instances and reference equality does not hold.
            return new PlcStructWrapper(m_BrowsableCollection[index]);
         }
      }

      /// <summary>
      /// Gets the <see cref="BrowsableCollectionBehavior"/> for this collection.
      /// </summary>
      BrowsableCollectionBehavior IBrowsableCollection.Behavior
      {
         get { return m_BrowsableCollection.Behavior; }
      }

      /// <summary>
      /// Gets or sets the pagesize of this instance.
      /// </summary>
      int IBrowsableCollection.PageSize
      {
         get { return m_BrowsableCollection.PageSize; }
         set { m_BrowsableCollection.PageSize = value; }
      }

      /// <summary>
      /// This method causes the CPU to apply a user defined refining of the collection.
      /// </summary>
      /// <param name="filter">
      /// The <see cref="IBrowsingFilter"/>, which describes the
      ///  the refining.</param>
      bool IBrowsableCollection.ApplyFilter(IBrowsingFilter filter)
      {
         return m_BrowsableCollection.ApplyFilter(filter);
      }

      /// <summary>
      /// Forces the CPU to apply a user defined sorting of the collection.
      /// </summary>
      /// <param name="sorter">
      /// The<see cref="IBrowsingSorter"/>, which describes the sorting.
      /// </param>
      bool IBrowsableCollection.ApplySorter(IBrowsingSorter sorter)
      {
         return m_BrowsableCollection.ApplySorter(sorter);
      }

      /// <summary>
      /// The method returns a copy of the filter associated with this collection.
      /// </summary>
      /// <returns>
      /// A copy of the filter, which is used by this collection.
      /// </returns>
      IBrowsingFilter IBrowsableCollection.CloneFilter()
      {
         return m_BrowsableCollection.CloneFilter();
      }

      /// <summary>
      /// The method returns a copy of the sorter associated with this collection.
      /// </summary>
      /// <returns>
      /// A copy of the sorter, which is used by this collection.
      /// </returns>
      IBrowsingSorter IBrowsableCollection.CloneSorter()
      {
         return m_BrowsableCollection.CloneSorter();
      }

      /// <summary>
      /// Determines whether an <see cref="IBrowsable"/> is in the <see cref="IBrowsableCollection"/>.
      /// </summary>
      /// <param name="value">
      /// The <see cref="IBrowsable"/> to locate in the <see cref="IBrowsableCollection"/>. The value
      /// can be a null reference when searching in a collection of reference types.
      /// </param>
      bool IBrowsableCollection.Contains(IBrowsable value)
      {
         // Contains and IndexOf work on the inner collection, so a wrapper returned from this
         // collection may not be found by reference; callers need the unwrapped object.
         return m_BrowsableCollection.Contains(value);
      }

      /// <summary>
      /// Gets the preload attributes.
      /// </summary>
      string[] IBrowsableCollection.GetPreloadAttributes()
      {
         return m_BrowsableCollection.GetPreloadAttributes();
      }

      /// <summary>
      /// Searches for the specified object and returns the index of the first occurrence within the entire
      /// <see cref="IBrowsableCollection"/>.
      /// </summary>
      /// <param name="value">
      /// The <see cref="IBrowsable"/> to locate in the <see cref="IBrowsableCollection"/>. The value
      /// can be a null reference when searching in a collection of reference types.
      /// </param>
      int IBrowsableCollection.IndexOf(IBrowsable value)
      {
         return m_BrowsableCollection.IndexOf(value);
      }

      /// <summary>
      /// This method refreshes the collection in case it has a dynamic filter or behavior snapshot.
      /// </summary>
      void IBrowsableCollection.Refresh()
      {
         m_BrowsableCollection.Refresh();
      }

      /// <summary>
      /// Sets the preload attributes.
      /// </summary>
      /// <param name="value">The attributes.</param>
      void IBrowsableCollection.SetPreloadAttributes(string[] value)
      {
         m_BrowsableCollection.SetPreloadAttributes(value);
      }

      /// <summary>
      /// Releases all resources used by the <see cref="IBrowsableCollection"/> and its enumerators.
      /// </summary>
      void IDisposable.Dispose()
      {
         ((IDisposable)m_BrowsableCollection).Dispose();
      }

      /// <summary>
      /// Gets the number of elements contained in the <see cref="ICollection"/>.
      /// </summary>
      int ICollection.Count
      {
         // Count, IsSynchronized, SyncRoot and Dispose cast the inner collection and throw
         // InvalidCastException if it does not implement ICollection or IDisposable.
         get { return ((ICollection)m_BrowsableCollection).Count; }
      }

      /// <summary>
      /// Gets a value indicating whether access to the <see cref="ICollection"/> is synchronized (thread safe).
      /// </summary>
      bool ICollection.IsSynchronized
      {
         get { return ((ICollection)m_BrowsableCollection).IsSynchronized; }
      }

      /// <summary>
      /// Gets an object that can be used to synchronize access to the <see cref="ICollection"/>.
      /// </summary>
      object ICollection.SyncRoot
      {
         get { return ((ICollection)m_BrowsableCollection).SyncRoot; }
      }

      /// <summary>
      /// Copies the elements of the <see cref="ICollection"/> to an <see cref="Array"/>, starting at a particular
      /// index.
      /// </summary>
      /// <param name="array">
      /// The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see
      /// cref="ICollection"/>. The <see cref="Array"/> must have zero-based indexing.
      /// </param>
      /// <param name="index">
      /// The zero-based index in <paramref name="array"/> at which copying begins.
      /// </param>
      void ICollection.CopyTo(Array array, int index)
      {
         // Wraps into a list first so the array receives wrappers, not raw items, matching what
         // enumeration yields.
         var wrappedBrowsables = new List<IBrowsable>();
         foreach (IBrowsable browsable in (IEnumerable)m_BrowsableCollection)
         {
            wrappedBrowsables.Add(new PlcStructWrapper(browsable));
         }
         ((ICollection)wrappedBrowsables).CopyTo(array, index);
      }

      /// <summary>
      /// Returns an enumerator that iterates through a collection.
      /// </summary>
      /// <returns>
      /// An <see cref="IEnumerator"/> object that can be used to iterate through the collection.
      /// </returns>
      IEnumerator IEnumerable.GetEnumerator()
      {
         // Lazy iterator: every enumeration wraps the items again, so instances are never reused
         // between passes.
         foreach (IBrowsable browsable in (IEnumerable)m_BrowsableCollection)
         {
            yield return new PlcStructWrapper(browsable);
         }
      }

      object IServiceProvider.GetService(Type serviceType)
      {
         // Only the events service is offered; every other service type yields null, with no
         // fallthrough to the inner collection.
         if (serviceType == typeof(IBrowsableCollectionEvents))
         {
            return this; //because we implement IBrowsableCollectionEvents
         }
         return null;
      }

      event BrowsableCollectionChangedEventHandler IBrowsableCollectionEvents.CollectionChangedEvent
      {
         add
         {
            // Subscriptions go straight to the inner collection, so handlers receive events with
            // the unwrapped sender and items.
            BrowsableCollectionEvents.CollectionChangedEvent += value;
         }
         remove
         {
            BrowsableCollectionEvents.CollectionChangedEvent -= value;
         }
      }

      private IBrowsableCollectionEvents BrowsableCollectionEvents
      {
         get
         {
            // The inner collection must be an IServiceProvider offering the events service,
            // otherwise subscribing throws.
            IServiceProvider provider = (IServiceProvider)m_BrowsableCollection;
            return (IBrowsableCollectionEvents)provider.GetService(typeof(IBrowsableCollectionEvents));
         }
      }
   }
}
