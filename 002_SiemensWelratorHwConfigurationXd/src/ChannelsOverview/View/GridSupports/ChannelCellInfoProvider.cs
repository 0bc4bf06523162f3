/*
 * Maps a column's style text to the grid pieces that render and edit it: a painter, an editor, a
 * display style and a default width. Styles are matched exactly and case-sensitively. An unknown
 * or null style gets no painter or editor, the standard display style and a width of 60.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using CellEditor = Siemens.Automation.UI.Controls.Grid.CellEditor;
using CellPainter = Siemens.Automation.UI.Controls.Grid.CellPainter;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.View.GridSupports
{
    class ChannelCellInfoProvider
    {
        /// <summary>
        /// Primitive numeric types that get a numeric text editor; char and bool are not among
        /// them.
        /// </summary>
        readonly HashSet<Type> m_NumTypes = new HashSet<Type>() {
                        typeof(int),  typeof(double),  typeof(decimal),
                        typeof(long), typeof(short),   typeof(sbyte),
                        typeof(byte), typeof(ulong),   typeof(ushort),
                        typeof(uint), typeof(float) };

        internal CellPainter CreateCellPainter(string style)
        {
            CellPainter painter = null;
            switch (style)
            {
                case "COMBOBOX":
                    painter = new ComboBoxCellPainter();
                    break;
                case "CHECKBOX":
                    painter = new CheckBoxCellPainter();
                    break;
            }
            return painter;
        }
        internal CellEditor CreateCellEditor(string style, Type type)
        {
            CellEditor editor = null;

            switch (style)
            {
                case "COMBOBOX":
                    editor = new ComboBoxCellEditor();
                    break;
                case "TEXTBOX":
                    // Only numeric TEXTBOX columns get an editor here; a TEXTBOX column of any
                    // other type leaves the editor null.
                    if (IsNumeric(type))
                    {
                        editor = new NumericTextBoxEditor();
                    }
                    break;
                
            }
            return editor;
        }
        internal ColumnDisplayStyle ProvideDisplayStyle(string style)
        {
            ColumnDisplayStyle displayStypeForColumn = ColumnDisplayStyle.Standard;
            if (style == "CHECKBOX")
            {
                displayStypeForColumn = ColumnDisplayStyle.Checkbox;
            }
            return displayStypeForColumn;
        }
        internal int GetColumnWidth(string style)
        {
            // Default width; CHECKBOX narrows it to 20 and COMBOBOX widens it to 100.
            int columnWidth = 60;
            switch (style)
            {
                case "CHECKBOX":
                    columnWidth = 20;
                    break;
                case "COMBOBOX":
                    columnWidth = 100;
                    break;
            }
            return columnWidth;
        }
        bool IsNumeric(System.Type myType)
        {
            // Nullable types are unwrapped first, so int? counts as numeric while string does not.
            return m_NumTypes.Contains(Nullable.GetUnderlyingType(myType) ?? myType);

        }
    }
}
