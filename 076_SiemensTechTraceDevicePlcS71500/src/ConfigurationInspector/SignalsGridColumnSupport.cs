/*
 * Defines the five columns of the signal grid and hands them to the grid framework. The static
 * constructor builds the column list once through CreateColumnInfos, and OnColumnInfos returns
 * that one shared list for every instance. Because CreateColumnInfos is public, other callers get
 * a fresh, separate list on each call. Each column names the value it shows through ColumnName and
 * carries its own painter and, except the symbol column, its own editor. The fallback overrides
 * return no editor and a plain string painter.
 */
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using CellEditor = Siemens.Automation.UI.Controls.Grid.CellEditor;
using CellPainter = Siemens.Automation.UI.Controls.Grid.CellPainter;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
    /// <summary>
    /// Implements an IColumnSupport for the SignalInspector.
    /// </summary>
    class SignalsGridColumnSupport : AbstractColumnSupport
    {
        #region Private Members

        /// <summary>
        /// The Grid Column Informations.
        /// </summary>
        private static readonly IList<BrowsableGridColumnInfo> m_ColumnInfos;

        #endregion

        #region Constructor

        /// <summary>
        /// Static Constructor.
        /// </summary>
        static SignalsGridColumnSupport()
        {
            // Runs once before the type is first used, so every instance of this class shares the
            // same column list.
            m_ColumnInfos = CreateColumnInfos();
        }

        #endregion

        #region ColumnInfos

        /// <summary>
        /// Builds new column info objects on every call; the order of the returned list is the
        /// display order.
        /// </summary>
        public static IList<BrowsableGridColumnInfo> CreateColumnInfos()
        {
            // A 19 pixel symbol column with no caption that users cannot hide, resize or optimize.
            // It is locked and paints an image. SignalGridDragDropSupport selects pasted lines by
            // the column name "SignalSymbol", so renaming it here needs the same change there.
            var symbolColumn = new BrowsableGridColumnInfo 
            { 
                Caption = string.Empty,
                ToolTipText = new MultiLanguageString("ToolTipText_Signal_ColumnHeader_TagLineSymbol", typeof(Resources)),
                ToolTipCascadeUri = "oh-hlp:CTTFTraceS71215/5020",
                ColumnName = "SignalSymbol",
                ColumnWidth = 19,
                CanChangeVisibility = false,
                AllowResize = false,
                CanBeOptimized = false,
                CellPainter = new ImageCellPainter(),
                Lock = true,
                AllowImmediateDragDrop = true
            };
            #region NAME

            // The only column with DisplaysHierarchy set, so the signal tree is shown in it; at
            // 300 pixels it is also the widest.
            var nameColumn = new BrowsableGridColumnInfo 
            { 
                Caption = new MultiLanguageString("SignalColumn_Name", typeof(Resources)),
                ToolTipText = new MultiLanguageString("ToolTipText_Signal_ColumnHeader_Name", typeof(Resources)),
                ToolTipCascadeUri = "oh-hlp:CTTFTraceS71215/5021",
                DisplaysHierarchy = true,
                ColumnName = "Name",
                ColumnWidth = 300,
                CellPainter = new StringCellPainter(),
                CellEditor = new StringCellEditor(),
            };
            #endregion

            #region DATATYPE

            // Data type and address columns both use 70 pixels with string painter and editor.
            var typeColumn = new BrowsableGridColumnInfo 
            { 
                Caption = new MultiLanguageString("SignalColumn_DataType", typeof(Resources)),
                ToolTipText = new MultiLanguageString("ToolTipText_Signal_ColumnHeader_DataType", typeof(Resources)),
                ToolTipCascadeUri = "oh-hlp:CTTFTraceS71215/5022",
                ColumnName = "DataType",
                ColumnWidth = 70,
                CellPainter = new StringCellPainter(),
                CellEditor = new StringCellEditor()
            };
            #endregion

            #region ADDRESS

            var addressColumn = new BrowsableGridColumnInfo 
            { 
                Caption = new MultiLanguageString("SignalColumn_Address", typeof(Resources)),
                ToolTipText = new MultiLanguageString("ToolTipText_Signal_ColumnHeader_Address", typeof(Resources)),
                ToolTipCascadeUri = "oh-hlp:CTTFTraceS71215/5023",
                ColumnName = "Address",
                ColumnWidth = 70,
                CellPainter = new StringCellPainter(),
                CellEditor = new StringCellEditor()
            };
            #endregion

            #region COMMENT

            // Comment column, 240 pixels wide.
            var commentColumn = new BrowsableGridColumnInfo 
            { 
                Caption = new MultiLanguageString("SignalColumn_Comment", typeof(Resources)), 
                ToolTipText = new MultiLanguageString("ToolTipText_Signal_ColumnHeader_Comment", typeof(Resources)),
                ToolTipCascadeUri = "oh-hlp:CTTFTraceS71215/5025",
                ColumnName = "Comment",
                ColumnWidth = 240,
                CellPainter = new StringCellPainter(),
                CellEditor = new StringCellEditor()
            };
            #endregion

            // Final order: symbol, name, data type, address, comment.
            return new List<BrowsableGridColumnInfo>(new[] { symbolColumn, nameColumn, typeColumn, addressColumn, commentColumn });
        }
        #endregion

        #region IColumnSupport Member

        /// <summary>
        /// The GridColumnInfos
        /// </summary>
        /// <see cref="AbstractColumnSupport.OnColumnInfos"/>
        protected override IList<BrowsableGridColumnInfo> OnColumnInfos
        {
            // Returns the static list itself, so a change made to it through one instance is seen
            // by all instances.
            get { return m_ColumnInfos; }
        }

        /// <summary>
        /// This function creates editors for different data types.
        /// In fact no editing is possible in the change colum, but we still need that function.
        /// </summary>
        /// <param name="columnInfo">Information about the current grid column.</param>
        /// <returns></returns>
        /// <see cref="AbstractColumnSupport.OnCreateEditor(BrowsableGridColumnInfo)"/>
        protected override CellEditor OnCreateEditor(BrowsableGridColumnInfo columnInfo)
        {
            // Returns no editor for any column; the string editors set on the column infos above
            // are separate from this override.
            return null;
        }

        /// <summary>
        /// This function creates painters for different data types.
        /// </summary>
        /// <param name="columnInfo">Information about the current grid column</param>
        /// <returns>The created painter.</returns>
        /// <see cref="AbstractColumnSupport.OnCreatePainter(BrowsableGridColumnInfo)"/>
        protected override CellPainter OnCreatePainter(BrowsableGridColumnInfo columnInfo)
        {
            // Gives the same kind of string painter for every column, whatever columnInfo is
            // passed.
            return new StringCellPainter();
        }
        #endregion
    }
}
