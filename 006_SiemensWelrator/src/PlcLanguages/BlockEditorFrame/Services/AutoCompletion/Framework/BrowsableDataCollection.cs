/*
 * Base for read-only views that turn the items of an IBrowsableCollection into typed data, with
 * subclasses supplying the conversion through GetData. Count and the indexer go straight to the
 * wrapped collection. Enumeration maps every item through GetData lazily and passes the results
 * through ExcludeNull. FreeResources disposes the wrapped collection, and the view should not be
 * used after that.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.PlcLanguages.Utilities;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
   internal abstract class BrowsableDataCollection<TData> : IDataCollection<TData> where TData : class
   {
      private readonly IBrowsableCollection m_Collection;

      #region Public Members

      public int Count => m_Collection.Count;

      public TData this[int index]
      {
         get
         {
            var browsable = m_Collection[index];
            // GetData runs again on every access; nothing is cached.
            return GetData(browsable);
         }
      }

      #endregion Public Members

      #region Constructors

      protected BrowsableDataCollection(IBrowsableCollection collection)
      {
         m_Collection = collection;
      }

      #endregion Constructors

      #region Protected Methods

      protected abstract TData GetData(IBrowsable browsable);

      #endregion Protected Methods

      #region IEnumerable<TData> Members

      public IEnumerator<TData> GetEnumerator()
      {
         // Cast throws InvalidCastException on any element that is not an IBrowsable.
         return m_Collection.Cast<IBrowsable>().Select(GetData).ExcludeNull<TData>().GetEnumerator();
      }

      #endregion IEnumerable<TData> Members

      #region IEnumerable Members

      IEnumerator IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }

      public void FreeResources()
      {
         m_Collection.Dispose();
      }

      #endregion IEnumerable Members
   }
}
