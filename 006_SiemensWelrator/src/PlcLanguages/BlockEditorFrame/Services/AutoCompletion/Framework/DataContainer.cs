/*
 * Builds a query fluently. Where and OrderBy record filters and sort orders on the same instance
 * and return it. Select hands the source all filters, joined by AutoCompletionFilter.And, together
 * with the sort orders. Every Where call has to come before the first OrderBy.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
   internal class DataContainer<TData> : IDataContainer<TData>
   {
      private readonly IDataSource<TData> m_Source;
      private readonly IList<AutoCompletionFilter> m_Filter = new PEList<AutoCompletionFilter>();
      private readonly PEList<SortOrder> m_SortOrders = new PEList<SortOrder>();

      public DataContainer(IDataSource<TData> source)
      {
         m_Source = source;
      }

      #region IDataContainer<TData> Members

      public IDataContainer<TData> Where(AutoCompletionFilter filter)
      {
         if (m_SortOrders.Count > 0)
         {
            throw new InvalidOperationException("Operator 'Where' is not allowed after 'OrderBy'-");
         }

         m_Filter.Add(filter);
         return this;
      }

      public IDataContainer<TData> OrderBy(params SortOrder[] orders)
      {
         m_SortOrders.AddRange(orders);
         return this;
      }

      public IDataCollection<TData> Select()
      {
         // Each call runs ExecuteFilter again with everything recorded so far, so calling Select
         // twice queries the source twice.
         return m_Source.ExecuteFilter(AutoCompletionFilter.And(m_Filter), m_SortOrders.ToArray());
      }

      #endregion IDataContainer<TData> Members
   }
}
