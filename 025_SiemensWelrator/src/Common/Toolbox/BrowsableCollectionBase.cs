/*
 * Adapts a concrete collection of browsable items to IBrowsableCollection, ICollection and
 * IEnumerable by routing each explicit interface member to an internal abstract member that
 * subclasses implement. The base itself only keeps the current filter, the preload attribute array
 * and the page size. It reports itself as read-only and offers no filter or sorter cloning.
 * Subclasses react to filter changes through the FilterChanged hook.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.Common.Toolbox
{
    public abstract class BrowsableCollectionBase : IBrowsableCollection, ICollection, IEnumerable, IDisposable
    {
        /// <summary>
        /// Held exactly as passed to SetPreloadAttributes and returned unchanged; null until it is
        /// first set.
        /// </summary>
        private string[] m_PreloadAttributes;

        protected IBrowsingFilter Filter { get; set; }

        internal virtual void FilterChanged(IBrowsingFilter oldFilter, IBrowsingFilter mFilter)
        {
        }

      /// <summary>
      /// When the same filter reference is passed, it returns at once and the hook is skipped.
      /// Otherwise Filter is replaced before FilterChanged runs, so the hook gets the previous
      /// filter as oldFilter. Both paths return true.
      /// </summary>
      public bool ApplyFilter(IBrowsingFilter filter)
      {
        if (filter == Filter)
        {
          return true;
        }
        IBrowsingFilter oldFilter = Filter;
        Filter = filter;
        FilterChanged(oldFilter, Filter);
        return true;
      }

      protected bool ApplySorter(IBrowsingSorter sorter)
      {
        return false;
      }

      #region IBrowsable Members

      IBrowsable IBrowsableCollection.this[int index]
      {
        get { return this[index]; }
      }

      /// <summary>
      /// Only stored here; nothing in this class reads it.
      /// </summary>
      int IBrowsableCollection.PageSize { get; set; }

      string[] IBrowsableCollection.GetPreloadAttributes()
      {
        return m_PreloadAttributes;
      }

      void IBrowsableCollection.SetPreloadAttributes(string[] attributes)
      {
        m_PreloadAttributes = attributes;
      } 
      #endregion

      #region IBrowsable Members

      Siemens.Automation.Basics.Browsing.BrowsableCollectionBehavior IBrowsableCollection.Behavior
      {
        get { return BrowsableCollectionBehavior.ReadOnly; }
      }

      bool IBrowsableCollection.Contains(IBrowsable value)
      {
        return Contains(value);
      }

      int IBrowsableCollection.IndexOf(IBrowsable value)
      {
        return IndexOf(value);
      }

      void IBrowsableCollection.Refresh()
      {
        Refresh();
      }

      IBrowsingFilter IBrowsableCollection.CloneFilter()
      {
        // not supported
        return null;
      }

      IBrowsingSorter IBrowsableCollection.CloneSorter()
      {
        // not supported
        return null;
      }

      bool IBrowsableCollection.ApplySorter(IBrowsingSorter sorter)
      {
        return true;
      }
      #endregion

      #region ICollection Members

      /// <summary>
      /// Array copying is not offered; callers get NotSupportedException.
      /// </summary>
      void ICollection.CopyTo(Array array, int index)
      {
        throw new NotSupportedException();
      }

      int ICollection.Count
      {
        get { return Count; }
      }

      bool ICollection.IsSynchronized
      {
        get { return false; }
      }

      object ICollection.SyncRoot
      {
        get { return null; }
      }
      #endregion

      #region IEnumerable Members

      IEnumerator IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }
      #endregion

      /// <summary>
      /// Subclasses supply these members; the explicit interface members above forward to them.
      /// </summary>
      internal abstract IEnumerator GetEnumerator();

      internal abstract IBrowsable this[int index] {get;}
     
      internal abstract bool Contains(IBrowsable value);

      internal abstract int IndexOf(IBrowsable value);

      internal abstract void Refresh();

      internal abstract int Count { get; }

      #region IDisposable Members

      /// <summary>
      /// Suppressing finalization after Dispose(true) keeps cleanup from running a second time;
      /// subclasses release their resources by overriding Dispose(bool).
      /// </summary>
      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }

      protected virtual void Dispose(bool disposing)
      {
      }

      #endregion
  }
}
