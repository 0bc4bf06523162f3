/*
 * Wraps one named value as an auto-completion entry whose Solution is the value's name and whose
 * display data is the entry itself. One property adapter per column, keyed by column name, is
 * built lazily on the first read of Properties or the indexer. The adapters are filled in column
 * order with a blank, the name, the data type text and the value string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.VAT.UI.PropertyAdapter;

namespace Siemens.Welrator.Lang.VAT.UI
{
    /// <summary>
    /// Container of all displayable cells.
    /// </summary>
    internal class AutoCompletionSolution : IAutoCompleteSolution, IPropertyContainer
    {
        private readonly INamedValue                                m_NamedValue;
        private readonly IEnumerable<AutoCompleteSolutionColumn>    m_Columns;
        private readonly IGridColumnPropertyAdapterFactory          m_GridColumnPropertyAdapterFactory;

        private IDictionary<string, IPropertyAdapter> m_PropertyAdapters;

        private IDictionary<string, IPropertyAdapter> PropertyAdapters
        {
            get
            {
                // Built once and then cached, so the columns are read only at that moment; two
                // columns with the same name make Dictionary.Add throw ArgumentException.
                if (m_PropertyAdapters == null)
                {
                    m_PropertyAdapters = new Dictionary<string, IPropertyAdapter>();

                    // The i-th entry goes into the i-th column, e.g. the second column shows the
                    // name and the fourth the value string.
                    List<string> values = new List<string>()
                    {
                        " ",
                        m_NamedValue.Name,
                        m_NamedValue.Value.DataType.ToString(),
                        m_NamedValue.Value.ValueString
                    };
                    int index = 0;
                    foreach (AutoCompleteSolutionColumn column in m_Columns)
                    {
                        IPropertyAdapter propertyAdapter = m_GridColumnPropertyAdapterFactory.Create(column.ColumnName);
                        // Columns past the fourth keep whatever value a new adapter starts with.
                        if (index < values.Count)
                            propertyAdapter.PropertyValue = values[index];
                        m_PropertyAdapters.Add(column.ColumnName, propertyAdapter);
                        index++;
                    }
                }
                return m_PropertyAdapters;
            }
        }

        internal AutoCompletionSolution(INamedValue namedValue, IEnumerable<AutoCompleteSolutionColumn> columns, IGridColumnPropertyAdapterFactory gridColumnPropertyAdapterFactory)
        {
            m_NamedValue = namedValue ?? throw new ArgumentNullException("namedValue");
            m_Columns = columns ?? throw new ArgumentNullException("columns");
            m_GridColumnPropertyAdapterFactory = gridColumnPropertyAdapterFactory ?? throw new ArgumentNullException("gridColumnPropertyAdapterFactory");
        }

        #region IAutoCompleteSolution

        public IPropertyContainer DisplayData => this;

        public bool IsIntermediate => false;

        /// <summary>
        /// The name is what gets written to the text box and what the provider sorts by.
        /// </summary>
        public object Solution => m_NamedValue.Name;

        #endregion

        #region IPropertyContainer

        public IList<string> Properties => PropertyAdapters.Keys.ToList();

        public event EventHandler ObjectChanged;

        public IPropertyAdapter this[string name]
        {
            get
            {
                // An unknown property name gives null instead of throwing.
                if (!PropertyAdapters.TryGetValue(name, out IPropertyAdapter result))
                    return null;

                return result;
            }
        }

        #endregion IPropertyContainer
    }
}
