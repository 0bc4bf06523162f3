/*
 * Presents an IObservableList of TSource as an IObservableList of TElement without copying it:
 * reads map each source item through GetElement, and writes map the element back through GetSource
 * into the source list, which holds the real items. By default both directions resolve the other
 * object through IServiceProvider and BusinessLogicHelper.GetService, and an object that is not a
 * service provider maps to null. CollectionChanged is forwarded lazily: the map subscribes to the
 * source's event only while m_EventRegistrations is above zero, and it rebuilds each event's item
 * lists as elements. ReplaceSource moves that subscription to a new source list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.TechTrace.Editor.Interfaces;

namespace Siemens.TechTrace.Editor.Common
{
	[DebuggerDisplay("Count = {Source.Count}")]
	class ObservableListMap<TSource, TElement> : IObservableList<TElement> where TSource : class where TElement : class
  {
    /// <summary>
    /// Counts registrations made through AddEventRegistration; the map is subscribed to the
    /// source's CollectionChanged exactly while this is above zero.
    /// </summary>
    int m_EventRegistrations;

    protected IObservableList<TSource> Source { get; private set; }

    public ObservableListMap(IObservableList<TSource> sourceList)
    {
      ExceptionHelper.ThrowIfNull(sourceList, "sourceList");

      this.Source = sourceList;
    }

    /// <summary>
    /// Starts with an empty ObservableList that the map owns until ReplaceSource swaps it out.
    /// </summary>
    public ObservableListMap()
    {
      this.Source = new ObservableList<TSource>();
    }

    #region IObservableList<ElementClass> members

    /// <summary>
    /// The element is mapped to its source item before the move, so an element that is not a
    /// service provider is looked up as null.
    /// </summary>
    bool IObservableList<TElement>.Move(TElement item, int index)
    {
      TSource sourceItem = this.GetSource(item);

      return this.Source.Move(sourceItem, index);
    }

    #endregion

    #region IList<ElementClass> members

    int IList<TElement>.IndexOf(TElement item)
    {
      TSource sourceItem = this.GetSource(item);
      return this.Source.IndexOf(sourceItem);
    }

    void IList<TElement>.Insert(int index, TElement item)
    {
      TSource sourceItem = this.GetSource(item);
      this.Source.Insert(index, sourceItem);
    }

    /// <summary>
    /// No mapping is needed here, because indexes of the map and the source are the same.
    /// </summary>
    void IList<TElement>.RemoveAt(int index)
    {
      ((IList<TSource>)this.Source).RemoveAt(index);
    }

    int IObservableList<TElement>.Count => ((ICollection<TElement>)this).Count;

    TElement IObservableList<TElement>.this[int index]
    {
      get { return ((IList<TElement>)this)[index]; }
      set { ((IList<TElement>)this)[index] = value; }
    }

    /// <summary>
    /// Get maps the source item at the index to an element; set maps the element back and replaces
    /// the source item at the same index.
    /// </summary>
    TElement IList<TElement>.this[int index]
    {
      get
      {
        TSource sourceItem = ((IList<TSource>)this.Source)[index];
        return this.GetElement(sourceItem);
      }
      set
      {
        TSource sourceItem = this.GetSource(value);
        ((IList<TSource>)this.Source)[index] = sourceItem;
      }
    }

    #endregion

    #region IList members

    /// <summary>
    /// The position comes from a second IndexOf, which returns the first match; for a source [a, b]
    /// where the new element maps to a, the result is 0, not the position of the item just added.
    /// </summary>
    int IList.Add(Object value)
    {
      ObservableListMap<TSource, TElement> map = this;

      TElement item = GetItem(value);
      ((ICollection<TElement>)map).Add(item);

      return ((IList<TElement>)map).IndexOf(item);
    }

    void IList.Clear()
    {
      ((ICollection<TElement>)this).Clear();
    }

    /// <summary>
    /// GetItem throws for null or for a value that is not a TElement, so this Contains throws for
    /// those values instead of returning false.
    /// </summary>
    bool IList.Contains(Object value)
    {
      ObservableListMap<TSource, TElement> map = this;

      TElement item = GetItem(value);

				return ((ICollection<TElement>)map).Contains(item);
			}

			int IList.IndexOf(Object value)
    {
      ObservableListMap<TSource, TElement> map = this;

      TElement item = GetItem(value);

				return ((IList<TElement>)map).IndexOf(item);
			}

			void IList.Insert(int index, Object value)
    {
      ObservableListMap<TSource, TElement> map = this;

      TElement item = GetItem(value);

				((IList<TElement>)map).Insert(index, item);
			}

			/// <summary>
			/// Reports fixed size exactly when the source is read-only.
			/// </summary>
			bool IList.IsFixedSize
    {
      get
      {
        return ((IList)this).IsReadOnly;
      }
    }

    bool IList.IsReadOnly
    {
      get
      {
        return ((ICollection<TElement>)this).IsReadOnly;
      }
    }

    void IList.Remove(Object value)
    {
      ObservableListMap<TSource, TElement> map = this;

      TElement item = GetItem(value);

				((ICollection<TElement>)map).Remove(item);
			}

			void IList.RemoveAt(int index)
    {
      ((IList<TElement>)this).RemoveAt(index);
    }

    Object IList.this[int index]
    {
      get
      {
        return ((IList<TElement>)this)[index];
      }
      set
      {
        ObservableListMap<TSource, TElement> map = this;

        TElement item = GetItem(value);

				((IList<TElement>)map)[index] = item;
      }
		}

	  void ICollection<TElement>.Add(TElement item)
	  {
		  TSource sourceItem = this.GetSource(item);

		  this.Source.Add(sourceItem);
	  }

	  /// <summary>
	  /// Clearing is routed through OnClear so that derived classes can override it.
	  /// </summary>
	  void ICollection<TElement>.Clear()
	  {
		  this.OnClear();
	  }

	  bool ICollection<TElement>.Contains(TElement item)
	  {
		  TSource sourceItem = this.GetSource(item);
		  return this.Source.Contains(sourceItem);
	  }

	  /// <summary>
	  /// The bounds check uses the source count; with 3 items and an array of length 5, arrayIndex
	  /// 2 passes (2 + 3 = 5) and 3 throws. Each element is mapped during enumeration.
	  /// </summary>
	  void ICollection<TElement>.CopyTo(TElement[] array, int arrayIndex)
	  {
		  ExceptionHelper.ThrowIfNull(array, "array");
		  if (arrayIndex < 0)
			  throw new ArgumentOutOfRangeException("arrayIndex");
		  if (array.Rank != 1)
			  throw new ArgumentException("array.Rank");
		  if (arrayIndex + ((IList<TSource>)this.Source).Count > array.Length)
			  throw new ArgumentException("array.Length");

		  foreach (TElement item in this)
		  {
			  array[arrayIndex] = item;
			  ++arrayIndex;
		  }
	  }

	  int ICollection<TElement>.Count
	  {
		  get
		  {
			  return ((IList<TSource>)this.Source).Count;
		  }
	  }

	  bool ICollection<TElement>.IsReadOnly
	  {
		  get
		  {
			  return ((IList<TSource>)this.Source).IsReadOnly;
		  }
	  }

	  bool ICollection<TElement>.Remove(TElement item)
	  {
		  TSource sourceItem = this.GetSource(item);
		  return this.Source.Remove(sourceItem);
	  }

	  #endregion

	  #region ICollection members

	  /// <summary>
	  /// Array.SetValue throws InvalidCastException when the array's element type cannot hold a
	  /// TElement.
	  /// </summary>
	  void ICollection.CopyTo(Array array, int arrayIndex)
	  {
		  ExceptionHelper.ThrowIfNull(array, "array");
		  if (arrayIndex < 0)
			  throw new ArgumentOutOfRangeException("arrayIndex");
		  if (array.Rank != 1)
			  throw new ArgumentException("array.Rank");
		  if (arrayIndex + ((IList<TSource>)this.Source).Count > array.Length)
			  throw new ArgumentException("array.Length");

		  foreach (TElement item in this)
		  {
			  array.SetValue(item, arrayIndex);
			  ++arrayIndex;
		  }
	  }

	  int ICollection.Count
	  {
		  get
		  {
			  return ((ICollection<TElement>)this).Count;
		  }
	  }

	  bool ICollection.IsSynchronized
	  {
		  get
		  {
			  return false;
		  }
	  }

	  /// <summary>
	  /// The source list object serves as SyncRoot; IsSynchronized is false, so callers must lock
	  /// on it themselves.
	  /// </summary>
	  Object ICollection.SyncRoot
	  {
		  get
		  {
			  return this.Source;
		  }
	  }

	  #endregion

	  #region IEnumerable<Track> Members

	  /// <summary>
	  /// The enumeration is lazy: each source item is mapped when the enumerator reaches it, not in
	  /// advance.
	  /// </summary>
	  System.Collections.Generic.IEnumerator<TElement> System.Collections.Generic.IEnumerable<TElement>.GetEnumerator()
	  {
		  foreach (TSource sourceItem in this.Source)
		  {
			  yield return this.GetElement(sourceItem);
		  }
	  }

	  #endregion

	  #region IEnumerable Members

	  IEnumerator IEnumerable.GetEnumerator()
	  {
		  return ((System.Collections.Generic.IEnumerable<TElement>)this).GetEnumerator();
	  }

	  #endregion

	  #region INotifyCollectionChanged Members

	  /// <summary>
	  /// Adding h1 makes the count go from 0 to 1 and subscribes to the source; adding h2 changes
	  /// nothing; removing h1 leaves h2, so nothing changes; removing h2 empties the delegate and
	  /// unsubscribes. Removing a handler when none is attached does not decrement.
	  /// </summary>
	  event System.Collections.Specialized.NotifyCollectionChangedEventHandler INotifyCollectionChanged.CollectionChanged
	  {
		  add
		  {
			  if (value != null && this.m_CollectionChanged == null)
				  this.AddEventRegistration();
			  this.m_CollectionChanged += value;
		  }
		  remove
		  {
			  bool removeRegistration = this.m_CollectionChanged != null;
			  this.m_CollectionChanged -= value;
			  if (removeRegistration == true && this.m_CollectionChanged == null)
				  this.RemoveEventRegistration();
		  }
	  }

	  event System.Collections.Specialized.NotifyCollectionChangedEventHandler m_CollectionChanged;

	  #endregion

	  /// <summary>
	  /// A null source becomes an empty list. The subscription is moved from the old list to the
	  /// new one, and the old list is returned. No CollectionChanged event is raised for the swap.
	  /// </summary>
	  protected virtual IObservableList<TSource> ReplaceSource (IObservableList<TSource> newSource)
    {
      if (newSource == null)
        newSource = new ObservableList<TSource>();

      IObservableList<TSource> currentSource = this.Source;

      if (this.m_EventRegistrations > 0)
        this.OnLastEventUnregistration();

      this.Source = newSource;

      if (this.m_EventRegistrations > 0)
        this.OnFirstEventRegistration();

      return currentSource;
    }

    protected virtual void OnClear()
    {
      ((IList<TSource>)this.Source).Clear();
    }

    /// <summary>
    /// Returns null when the element is not an IServiceProvider, so lookups and writes then act on
    /// null.
    /// </summary>
    protected virtual TSource GetSource(TElement element)
    {
      var serviceProvider = element as IServiceProvider;

      if (serviceProvider == null)
        return default(TSource);

      return BusinessLogicHelper.GetService<TSource>(serviceProvider);
    }

    protected virtual TElement GetElement(TSource source)
    {
      return this.DefaultElement(source);
    }

    /// <summary>
    /// Old items of Remove and Replace events go through this hook instead of GetElement, so a
    /// derived class can treat departing items separately.
    /// </summary>
    protected virtual TElement RemoveElement(TSource source)
    {
      return this.DefaultElement(source);
    }

    private TElement DefaultElement(TSource source)
    {
      var serviceProvider = source as IServiceProvider;

      if (serviceProvider == null)
        return default(TElement);

      return BusinessLogicHelper.GetService<TElement>(serviceProvider);
    }

    /// <summary>
    /// Translates a source event into element terms. Move passes the new index before the old one,
    /// as the event-args constructor expects. Replace reports OldStartingIndex as its position. An
    /// action not listed returns without forwarding anything.
    /// </summary>
    private void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      IList oldItems = null;
      IList newItems = null;

	    NotifyCollectionChangedEventArgs eventArgs;

	    switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          newItems = (IList)this.GetElements(e.NewItems);
	        eventArgs = new NotifyCollectionChangedEventArgs(e.Action, newItems, e.NewStartingIndex);
	        break;
        case NotifyCollectionChangedAction.Move:
          oldItems = (IList)this.GetElements(e.OldItems);
	        eventArgs = new NotifyCollectionChangedEventArgs(e.Action, oldItems, e.NewStartingIndex, e.OldStartingIndex);
	        break;
        case NotifyCollectionChangedAction.Remove:
          oldItems = (IList)this.RemoveElements(e.OldItems);
	        eventArgs = new NotifyCollectionChangedEventArgs(e.Action, oldItems, e.OldStartingIndex);
	        break;
        case NotifyCollectionChangedAction.Replace:
          oldItems = (IList)this.RemoveElements(e.OldItems);
          newItems = (IList)this.GetElements(e.NewItems);
	        eventArgs = new NotifyCollectionChangedEventArgs(e.Action, newItems, oldItems, e.OldStartingIndex);
	        break;
        // Reset is forwarded with the source's own arguments, since it carries no items to map.
        case NotifyCollectionChangedAction.Reset:
           eventArgs = e;
          break;
        default:
          return;
      }

      // Reset leaves both lists null, so the derived hook runs only for events that carry items.
      if (oldItems != null || newItems != null)
      {
	      this.OnSourceCollectionChanged(oldItems, newItems, e);
      }

      // Handlers receive this map as sender, not the source list.
      if (this.m_CollectionChanged != null)
        this.m_CollectionChanged(this, eventArgs);
    }


	  protected virtual void OnSourceCollectionChanged(IList oldItems, IList newItems, NotifyCollectionChangedEventArgs e)
	  {
	  }

    protected virtual void OnFirstEventRegistration()
    {
      this.Source.CollectionChanged += this.SourceCollectionChanged;
    }

    protected virtual void OnLastEventUnregistration()
    {
      this.Source.CollectionChanged -= this.SourceCollectionChanged;
    }

    protected void AddEventRegistration()
    {
      if (this.m_EventRegistrations == 0)
        this.OnFirstEventRegistration();
      ++this.m_EventRegistrations;
    }

    /// <summary>
    /// Calls must pair with AddEventRegistration; an extra call drives the count below zero.
    /// </summary>
    protected void RemoveEventRegistration()
    {
      --this.m_EventRegistrations;
      if (this.m_EventRegistrations == 0)
        this.OnLastEventUnregistration();
    }

    /// <summary>
    /// Each item is cast to TSource in the foreach, so a null item maps to null through GetElement.
    /// </summary>
    private IList<TElement> GetElements(IList items)
    {
      var elements = new PEList<TElement>( items.Count );
      foreach (TSource sourceItem in items)
        elements.Add(this.GetElement(sourceItem));

      return elements;
    }

    /// <summary>
    /// Rejects null and values that are not TElement, so every untyped IList member fails fast with
    /// an exception.
    /// </summary>
    private static TElement GetItem(Object value)
    {
      ExceptionHelper.ThrowIfNull (value, "value");
      var item = value as TElement;
      if (item == null)
        throw new ArgumentException ("value is not of type TElement!", "value");

      return item;
    }

    private IList<TElement> RemoveElements(IList items)
    {
      var removedElements = new PEList<TElement>( items.Count );
      foreach (TSource sourceItem in items)
        removedElements.Add(this.RemoveElement(sourceItem));

      return removedElements;
    }
  }
}
