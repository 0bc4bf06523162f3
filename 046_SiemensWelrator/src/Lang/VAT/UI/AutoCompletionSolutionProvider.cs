/*
 * Supplies the auto-completion popup with entries built from a set of named values. SetFilter
 * keeps the values whose name contains the filter text, ignoring case. It turns each match into an
 * entry through the solution factory, sorts the entries by name and stores the result. Count and
 * the indexer read that stored sequence, and SolutionsAvailable signals that it was replaced.
 * GetService hands out the display info and the separator service given at construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.VAT.UI.PropertyAdapter;

namespace Siemens.Welrator.Lang.VAT.UI
{
    /// <summary>
    /// SolutionProvider provides suggestions for auto completion based on filter.
    /// </summary>
    internal class AutoCompletionSolutionProvider : IAutoCompletionSolutionProvider
    {
        private readonly ISeparatorService                              m_SeparatorService;
        private readonly IAutoCompletionSolutionFactory                 m_AutoCompletionSolutionFactory;
        private readonly IEnumerable<INamedValue>                       m_NamedValues;
        private readonly IAutoCompletionDisplayInfo                     m_DisplayInfo;
        /// <summary>
        /// The same columns are passed to every entry the factory creates.
        /// </summary>
        public           IEnumerable<AutoCompleteSolutionColumn>        m_Columns;

        /// <summary>
        /// Starts empty, so Count is zero and the indexer returns null before the first filter.
        /// </summary>
        private IEnumerable<IAutoCompleteSolution>                      m_OrderedSolutions = new List<IAutoCompleteSolution>();

        public AutoCompletionSolutionProvider(IEnumerable<INamedValue> namedValues, IEnumerable<AutoCompleteSolutionColumn> columns, IAutoCompletionDisplayInfo displayInfo, ISeparatorService separatorService, IAutoCompletionSolutionFactory autoCompletionSolutionFactory)
        {
            m_NamedValues = namedValues ?? throw new ArgumentNullException(nameof(namedValues));
            m_Columns = columns ?? throw new ArgumentNullException(nameof(columns));
            m_DisplayInfo = displayInfo ?? throw new ArgumentNullException(nameof(displayInfo));
            m_SeparatorService = separatorService ?? throw new ArgumentNullException(nameof(separatorService));
            m_AutoCompletionSolutionFactory = autoCompletionSolutionFactory ?? throw new ArgumentNullException(nameof(autoCompletionSolutionFactory));
        }

        #region IAutoCompletionSolutionProvider Members

        public bool CanContainIntermediateSolution => true;

        /// <summary>
        /// The stored sequence is a deferred OrderBy query rather than a materialized list, so each
        /// read enumerates that query again.
        /// </summary>
        public int Count => m_OrderedSolutions.Count();

        public event EventHandler SolutionsAvailable;

        public void FreeResources()
        {
        }

        public IAutoCompleteSolution this[int index]
        {
            get
            {
                try
                {
                    // Any out-of-range index, negative ones included, returns null instead of
                    // throwing.
                    return m_OrderedSolutions.ElementAt(index);
                }
                catch (ArgumentOutOfRangeException)
                {
                    return null;
                }
            }
        }

        public void SetFilter(AutoCompletionFilterInfo filterInfo)
        {
            if (filterInfo == null)
            {
                throw new ArgumentNullException(nameof(filterInfo));
            }

            List<IAutoCompleteSolution> filteredSolutions = new List<IAutoCompleteSolution>();

            foreach (INamedValue namedValue in m_NamedValues)
            {
                // Both sides are lower-cased in the current UI culture before the substring test,
                // e.g. filter "mo" matches "Motor1" and "ServoMode"; an empty filter text matches
                // every name.
                if (namedValue.Name.ToLower(CultureInfo.CurrentUICulture).Contains(filterInfo.FilterText.ToLower(CultureInfo.CurrentUICulture)))
                {
                    filteredSolutions.Add(m_AutoCompletionSolutionFactory.Create(namedValue, m_Columns));
                }
            }

            // Solution is the name string, so entries are ordered through the string's
            // IComparable, which compares by culture.
            IOrderedEnumerable<IAutoCompleteSolution> resultingList = filteredSolutions.OrderBy(a => a.Solution);

            // An empty result replaces the previous suggestions. The event fires
            // only when the sorted list differs from the current one, and it is compared by
            // reference because each call creates new solution objects.
            if (!m_OrderedSolutions.SequenceEqual(resultingList))
            {
                m_OrderedSolutions = resultingList;

                // Raised only after the stored sequence is replaced, so handlers already see the
                // new entries through Count and the indexer.
                SolutionsAvailable?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Any service type other than these two yields null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IAutoCompletionDisplayInfo))
            {
                return m_DisplayInfo;
            }

            if (serviceType == typeof(ISeparatorService))
            {
                return m_SeparatorService;
            }

            return null;
        }

        #endregion IAutoCompletionSolutionProvider Members
    }
}
