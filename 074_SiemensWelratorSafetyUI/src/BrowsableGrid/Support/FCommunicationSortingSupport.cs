/*
 * Pre-builds one ascending and one descending ColumnFCommunicationSorter for every name in
 * FCommunicationColumnSupport.OrderedProperties, then hands them out by column name and direction.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Welrator.Safety.UI.BrowsableGrid.Sorter;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid.Support
{
    /// <summary>
    /// Implements ISortingSupport for the FCommunications.
    /// </summary>
    /// <seealso cref="Siemens.Automation.FrameApplication.BrowsableGridSupport.ISortingSupport"/>
    internal class FCommunicationSortingSupport : ISortingSupport
    {
        #region Implementation of ISortingSupport
        /// <summary>
        /// Initializes a new instance of the <see cref="FCommunicationSortingSupport" /> class.
        /// </summary>
        public FCommunicationSortingSupport()
        {
            // The seven ordered properties give fourteen map entries; each name is a unique
            // dictionary key there, so no (name, direction) pair is added twice.
            foreach (string property in FCommunicationColumnSupport.OrderedProperties)
            {
                m_SortingMap.Add(Tuple.Create(property, SortDirection.Ascending),
                    new ColumnFCommunicationSorter(property, SortDirection.Ascending));

                m_SortingMap.Add(Tuple.Create(property, SortDirection.Descending),
                    new ColumnFCommunicationSorter(property, SortDirection.Descending));
            }
        }

        /// <see cref="Siemens.Automation.FrameApplication.BrowsableGridSupport.ISortingSupport.CreateBrowsingSorter"/>
        public IBrowsingSorter CreateBrowsingSorter(IColumnSupport columnSupport, string sortColumn, SortDirection sortDirection)
        {
            if (columnSupport == null)
            {
                throw new ArgumentNullException("columnSupport");
            }

            IBrowsingSorter sorter;
            // The tuple key compares by value, so a newly created tuple finds the stored sorter,
            // and repeated requests get the same instance. An unknown column name or direction
            // yields null instead of an exception. columnSupport is only null-checked and is not
            // otherwise used.
            return m_SortingMap.TryGetValue(Tuple.Create(sortColumn, sortDirection), out sorter) ? sorter : null;
        }
        #endregion

        #region Private Members

        /// <summary>
        /// The field initializer runs before the constructor body, so the map exists when the
        /// constructor fills it.
        /// </summary>
        private readonly Dictionary<Tuple<string, SortDirection>, IBrowsingSorter> m_SortingMap =
            new Dictionary<Tuple<string, SortDirection>, IBrowsingSorter>();
        #endregion
    }
}
