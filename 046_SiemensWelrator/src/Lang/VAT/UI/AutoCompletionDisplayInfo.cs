/*
 * Describes the layout of the auto-completion popup as a list of text columns named Column0,
 * Column1 and so on, with preset widths for the first four. Lookups by virtual column name all
 * search this same list. A virtual name that exists is also its own real attribute name.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Lang.VAT.UI
{
    /// <summary>
    /// Contains information how to present auto completion popup window.
    /// </summary>
    internal class AutoCompletionDisplayInfo : IAutoCompletionDisplayInfo
    {
        private readonly IList<AutoCompleteSolutionColumn> m_Columns;

        /// <summary>
        /// Builds one text column per requested count, so a count of zero or less leaves the list
        /// empty. Columns past the fourth keep whatever width a new AutoCompleteSolutionColumn
        /// starts with.
        /// </summary>
        internal AutoCompletionDisplayInfo(int columns)
        {
            //Define sizes 25,150,50,50

            m_Columns = new List<AutoCompleteSolutionColumn>();

            for (int i = 0; i < columns; i++)
            {
                // Names are Column plus the index, e.g. i = 2 gives Column2;
                // ModifyValueDialogAutoCompletionFactory builds its entry columns with the same
                // names, so name lookups line up.
                AutoCompleteSolutionColumn column = new AutoCompleteSolutionColumn("Column" + i, AutoCompleteSolutionColumnType.TextColumn);

                switch (i)
                {
                    case 0:
                        {
                            column.ColumnWidth = 25;
                            break;
                        }
                    case 1:
                        {
                            column.ColumnWidth = 150;
                            break;
                        }
                    case 2:
                        {
                            column.ColumnWidth = 50;
                            break;
                        }
                    case 3:
                        {
                            column.ColumnWidth = 50;
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }

                m_Columns.Add(column);
            }
        }

        /// <summary>
        /// Names are compared with ordinal string equality, and an unknown name yields null.
        /// </summary>
        public AutoCompleteSolutionColumn GetColumn(string virtualColumnName)
        {
            return m_Columns.FirstOrDefault(a => a.ColumnName == virtualColumnName);
        }

        /// <summary>
        /// Virtual and real names are the same here, so a known name comes back unchanged and an
        /// unknown one gives null.
        /// </summary>
        public string GetRealAttributeName(string virtualColumnName)
        {
            if (m_Columns.Any(a => a.ColumnName == virtualColumnName))
                return virtualColumnName;
            else
                return null;
        }

        /// <summary>
        /// A new collection is built on each call, in column order.
        /// </summary>
        public StringCollection GetVirtualDisplayColumnNames()
        {
            StringCollection columnNames = new StringCollection();

            columnNames.AddRange(m_Columns.Select(a => a.ColumnName).ToArray());

            return columnNames;
        }
    }
}
