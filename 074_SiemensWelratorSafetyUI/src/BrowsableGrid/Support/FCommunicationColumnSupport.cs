/*
 * Describes the seven columns of the FCommunication grid and holds the one column-name-to-position
 * table they all share. The static s_ColumnOrder dictionary drives the index properties, the
 * OrderedProperties sequence, clipboard paste checks and the ordering of the column infos that
 * CreateColumnInfos builds. The grid framework reads ColumnInfos, which is built on first access
 * and then cached. It then asks CreatePainter and CreateEditor for the painter and editor already
 * stored on each column info. DefaultSorter hands back the sorter supplied at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Safety.UI.BrowsableGrid.Sorter;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.UI.PropertyAdapter;
using Siemens.Welrator.Safety.UI.PropertyAdapter.TypeConverters;
using CellEditor = global::Siemens.Automation.UI.Controls.Grid.CellEditor;
using CellPainter = global::Siemens.Automation.UI.Controls.Grid.CellPainter;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid.Support
{
    /// <summary>
    /// Implements IColumnSupport for the FCommunications.
    /// </summary>
    /// <seealso cref="Siemens.Automation.FrameApplication.BrowsableGridSupport.IColumnSupport"/>
    internal class FCommunicationColumnSupport : IColumnSupport
    {
        #region Column Order Properties

        /// <summary>
        /// Each index property looks its column name up in s_ColumnOrder on every access, so
        /// changing a position in that table moves the index too; for example UuidIndex yields 4
        /// and NameIndex yields 0.
        /// </summary>
        public static int UuidIndex { get { return GetColumnIndex("CommunicationGuid"); } }

        public static int TimeoutIndex { get { return GetColumnIndex(CommunicationAdapterNames.CommunicationTimeoutPropertyAdapter); } }

        public static int DirectionIndex { get { return GetColumnIndex(CommunicationAdapterNames.CommunicationDirectionPropertyAdapter); } }

        public static int UdtIndex { get { return GetColumnIndex(CommunicationAdapterNames.CommunicationUdtSelectionPropertyAdapter); } }

        public static int NameIndex { get { return GetColumnIndex(CommunicationAdapterNames.CommunicationNamePropertyAdapter); } }

        /// <summary>
        /// Fixed at 5, which is the number of s_ColumnOrder entries at positions 0 to 4 (name, UDT
        /// selection, direction, timeout and GUID); the send and receive string columns at 5 and 6
        /// are not counted.
        /// </summary>
        public static int CompletePasteColumnCount { get { return 5; } }

        #endregion

        #region Column Order Members

        /// <summary>
        /// Keys are the column names used as BrowsableGridColumnInfo.ColumnName, and values are
        /// positions 0 to 6. Every name that a column info or an index property uses must be a key
        /// here, because lookups go through the indexer and throw KeyNotFoundException for an
        /// unknown name.
        /// </summary>
        private static readonly Dictionary<string, int> s_ColumnOrder = new Dictionary<string, int>
        {
            [CommunicationAdapterNames.CommunicationNamePropertyAdapter] = 0,
            [CommunicationAdapterNames.CommunicationUdtSelectionPropertyAdapter] = 1,
            [CommunicationAdapterNames.CommunicationDirectionPropertyAdapter] = 2,
            [CommunicationAdapterNames.CommunicationTimeoutPropertyAdapter] = 3,
            ["CommunicationGuid"] = 4,
            [CommunicationAdapterNames.CommunicationSendStringPropertyAdapter] = 5,
            [CommunicationAdapterNames.CommunicationRcvStringPropertyAdapter] = 6
        };

        /// <summary>
        /// Gets the ordered properties.
        /// </summary>
        /// <value>The current properties.</value>
        public static IEnumerable<string> OrderedProperties { get { return s_ColumnOrder.Keys; } }

        #endregion

        #region Paste Columns

        /// <summary>
        /// Turns a position into a column name by taking the element at that position in
        /// OrderedProperties, then checks the text with the string overload; for example position 3
        /// picks the fourth key, the timeout column, so "250" passes and "0" fails. A position
        /// outside 0 to 6 makes ElementAt throw ArgumentOutOfRangeException.
        /// </summary>
        public static bool CanHandleClipboardData(int columnIndex, string data)
        {
            return CanHandleClipboardData(OrderedProperties.ElementAt(columnIndex), data);
        }

        /// <summary>
        /// Returns false for text the named column rejects, and throws only for a column name that
        /// the switch does not handle.
        /// </summary>
        public static bool CanHandleClipboardData(string column, string data)
        {
            switch (column)
            {
                case CommunicationAdapterNames.CommunicationNamePropertyAdapter:
                case CommunicationAdapterNames.CommunicationSendStringPropertyAdapter:
                case CommunicationAdapterNames.CommunicationRcvStringPropertyAdapter:
                    // Name, send string and receive string accept 1 to 128 characters; null, empty
                    // or 129-character text is rejected.
                    return !String.IsNullOrEmpty(data) && data.Length <= 128;

                case CommunicationAdapterNames.CommunicationTimeoutPropertyAdapter:
                    int val;
                    // Only a whole number above zero passes: "0", "-5", "1.5" and "2147483648"
                    // (beyond the Int32 range, so TryParse fails) all return false.
                    return Int32.TryParse(data, out val) && val > 0;

                case CommunicationAdapterNames.CommunicationDirectionPropertyAdapter:
                    return DirectionTypeConverter.IsValidDirection(data);

                case "CommunicationGuid":
                    Guid uuid;
                    // Guid.TryParse accepts any of the standard GUID text formats, with or without
                    // hyphens or braces.
                    return Guid.TryParse(data, out uuid);

                case CommunicationAdapterNames.CommunicationUdtSelectionPropertyAdapter:
                    // Any text, including empty or null, is accepted for the UDT selection column.
                    return true;

                // Any other name, including null because a null switch value falls to default,
                // throws InvalidOperationException rather than returning false.
                default: throw new InvalidOperationException(column + " not supported.");
            }
        }

        private static int GetColumnIndex(string columnName)
        {
            return s_ColumnOrder[columnName];
        }

        /// <summary>
        /// Sorts the given column infos by their s_ColumnOrder position, so the result is in grid
        /// order whatever order the arguments arrive in. The list constructor enumerates at once,
        /// so a column name missing from s_ColumnOrder throws here.
        /// </summary>
        private IList<BrowsableGridColumnInfo> GetOrderedColumnInfos(params BrowsableGridColumnInfo[] columns)
        {
            var orderedColumInfos = new List<BrowsableGridColumnInfo>(columns.OrderBy(t => s_ColumnOrder[t.ColumnName]));

            return orderedColumInfos;
        }

        #endregion

        #region Members - CreateColumnInfos
        /// <summary>
        /// Builds one column info per s_ColumnOrder entry, each with a caption, width, editor and
        /// painter. The send and receive string columns are the only read-only ones, and the UDT
        /// selection and direction columns use combo box editors while the others use string
        /// editors.
        /// </summary>
        private IList<BrowsableGridColumnInfo> CreateColumnInfos()
        {
            var nameColumnInfo =
                new BrowsableGridColumnInfo
                {
                    Caption = new MultiLanguageString("Name", typeof(FailsafeCommunicationsLeaf)),
                    ColumnWidth = 180,
                    ColumnName = CommunicationAdapterNames.CommunicationNamePropertyAdapter,
                    CanChangeVisibility = true,
                    AllowResize = true,
                    CanBeOptimized = true,
                    CellEditor = new StringCellEditor(),
                    CellPainter = new StringCellPainter(),
                    ReadOnly = false
                };

            var communicationSendStringPropertyAdapter = new BrowsableGridColumnInfo
            {
                Caption = new MultiLanguageString("ConnectionSendString", typeof(FailsafeCommunicationsLeaf)),
                ColumnWidth = 220,
                ColumnName = CommunicationAdapterNames.CommunicationSendStringPropertyAdapter,
                CanChangeVisibility = true,
                AllowResize = true,
                CanBeOptimized = true,
                CellEditor = new StringCellEditor(),
                CellPainter = new StringCellPainter(),
                ReadOnly = true
            };

            var communicationRcvStringPropertyAdapter = new BrowsableGridColumnInfo
            {
                Caption = new MultiLanguageString("ConnectionRcvString", typeof(FailsafeCommunicationsLeaf)),
                ColumnWidth = 220,
                ColumnName = CommunicationAdapterNames.CommunicationRcvStringPropertyAdapter,
                CanChangeVisibility = true,
                AllowResize = true,
                CanBeOptimized = true,
                CellEditor = new StringCellEditor(),
                CellPainter = new StringCellPainter(),
                ReadOnly = true
            };

            var uDtPropertyAdapterColumnInfo = new BrowsableGridColumnInfo
            {
                Caption = new MultiLanguageString("UdtSelection", typeof(FailsafeCommunicationsLeaf)),
                ColumnWidth = 160,
                ColumnName = CommunicationAdapterNames.CommunicationUdtSelectionPropertyAdapter,
                CanChangeVisibility = true,
                AllowResize = true,
                CanBeOptimized = true,
                CellEditor = new ComboBoxCellEditor(),
                CellPainter = new ComboBoxCellPainter(),
                ReadOnly = false
            };

            var timeoutColumnInfo = new BrowsableGridColumnInfo
            {
                Caption = new MultiLanguageString("Timeout", typeof(FailsafeCommunicationsLeaf)),
                ColumnWidth = 100,
                ColumnName = CommunicationAdapterNames.CommunicationTimeoutPropertyAdapter,
                CanChangeVisibility = true,
                AllowResize = true,
                CanBeOptimized = true,
                CellEditor = new StringCellEditor(),
                CellPainter = new StringCellPainter(),
                ReadOnly = false
            };

            var communicationDirectionColumnInfo = new BrowsableGridColumnInfo
            {
                Caption = new MultiLanguageString("CommunicationDirection", typeof(FailsafeCommunicationsLeaf)),
                ColumnWidth = 80,
                ColumnName = CommunicationAdapterNames.CommunicationDirectionPropertyAdapter,
                CanChangeVisibility = true,
                AllowResize = true,
                CanBeOptimized = true,
                CellEditor = new ComboBoxCellEditor(),
                CellPainter = new ComboBoxCellPainter(),
                ReadOnly = false
            };

            var communicationGuidColumnInfo = new BrowsableGridColumnInfo
            {
                Caption = new MultiLanguageString("Uuid", typeof(FailsafeCommunicationsLeaf)),
                ColumnWidth = 250,
                ColumnName = "CommunicationGuid",
                CanChangeVisibility = true,
                AllowResize = true,
                CanBeOptimized = true,
                CellEditor = new StringCellEditor(),
                CellPainter = new StringCellPainter(),
                ReadOnly = false
            };

            var orderedColumInfos = new List<BrowsableGridColumnInfo>(GetOrderedColumnInfos(nameColumnInfo,
                uDtPropertyAdapterColumnInfo,
                communicationDirectionColumnInfo,
                timeoutColumnInfo,
                communicationGuidColumnInfo,
                communicationSendStringPropertyAdapter,
                communicationRcvStringPropertyAdapter));

            // Every column gets an ascending ColumnFCommunicationSorter keyed by its own column
            // name, matching the ascending entries that FCommunicationSortingSupport builds for
            // the same names.
            orderedColumInfos.ForEach(t => t.SetAscendingSorter(
                new ColumnFCommunicationSorter(t.ColumnName, SortDirection.Ascending)));

            return orderedColumInfos;
        }
        #endregion

        #region Private Members
        private readonly DefaultFCommunicationSorter m_DefaultFCommunicationSorter;
        /// <summary>
        /// Null until ColumnInfos is first read; after that it holds the built list, which later
        /// reads return.
        /// </summary>
        private IList<BrowsableGridColumnInfo> m_ColumnInfos;
        #endregion

        #region Implementation of IColumnSupport
        /// <summary>
        /// Initializes a new instance of the <see cref="FCommunicationColumnSupport" /> class.
        /// </summary>
        /// <param name="defaultFCommunicationSorter">The default sorter to use if no valid <see cref="T:Siemens.Automation.FrameApplication.BrowsableGridSupport.BrowsableGridColumnInfo"/> is available.</param>
        public FCommunicationColumnSupport(DefaultFCommunicationSorter defaultFCommunicationSorter)
        {
            // A null sorter is rejected here, so DefaultSorter never returns null.
            if (defaultFCommunicationSorter == null)
            {
                throw new ArgumentNullException("defaultFCommunicationSorter");
            }

            m_DefaultFCommunicationSorter = defaultFCommunicationSorter;
        }

        /// <see cref="Siemens.Automation.FrameApplication.BrowsableGridSupport.IColumnSupport.CreatePainter"/>
        public CellPainter CreatePainter(BrowsableGridColumnInfo columnInfo)
        {
            if (columnInfo == null)
            {
                throw new ArgumentNullException("columnInfo");
            }

            // Returns the painter carried by the column info instead of creating one, so for
            // columns built here every call yields the same painter made in CreateColumnInfos;
            // CreateEditor does the same for editors.
            return columnInfo.CellPainter;
        }

        /// <see cref="Siemens.Automation.FrameApplication.BrowsableGridSupport.IColumnSupport.CreateEditor"/>
        public CellEditor CreateEditor(BrowsableGridColumnInfo columnInfo)
        {
            if (columnInfo == null)
            {
                throw new ArgumentNullException("columnInfo");
            }

            return columnInfo.CellEditor;
        }

        /// <see cref="Siemens.Automation.FrameApplication.BrowsableGridSupport.IColumnSupport.ColumnInfos"/>
        public IList<BrowsableGridColumnInfo> ColumnInfos { get { return m_ColumnInfos ?? (m_ColumnInfos = CreateColumnInfos()); } }

        /// <see cref="Siemens.Automation.FrameApplication.BrowsableGridSupport.IColumnSupport.DefaultSorter"/>
        public IBrowsingSorter DefaultSorter { get { return m_DefaultFCommunicationSorter; } }
        #endregion
    }
}
