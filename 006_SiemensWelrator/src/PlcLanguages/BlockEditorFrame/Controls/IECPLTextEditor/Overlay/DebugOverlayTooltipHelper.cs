using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.View;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay
{
    /// <summary>
    /// Helper functions for overlays drawn in the editor.
    /// </summary>
    internal static class DebugOverlayTooltipHelper
    {
        /// <summary>
        /// Get the lineNo of the current overlay.
        /// </summary>
        /// <param name="textViewCtrl">text editor control</param>
        /// <param name="location"> mouse location </param>
        /// <returns>line index within the overlay</returns>
        public static int GetOverlayLine(IPLITextView textViewCtrl, Point location)
        {
            int overlayLine = 0;

            // Integer division floors toward zero, so with BorderTopPX 4 and LineHeightTotalPX 20,
            // Y 47 gives line 2; a Y above the border can still give line 0 because truncation
            // rounds toward zero.
            overlayLine = (location.Y - textViewCtrl.OverlayManager.BorderTopPX)
                / textViewCtrl.LineHeightTotalPX;    // LineCount from 0
            return overlayLine;
        }

        /// <summary>
        /// Get the rectangle containing the mouse location
        /// </summary>
        /// <param name="textViewCtrl">text editor control</param>
        /// <param name="overlay">drawn overlay from overlaymanager</param>
        /// <param name="infoOverlayColumns">columns of info overlay</param>
        /// <param name="location">location of mouse in editor</param>
        /// <returns>containing rectangle of mouse</returns>
        public static Rectangle GetContainingCellRectangle(IPLITextView textViewCtrl, OverlayBase overlay, Dictionary<string, InfoOverlayColumn> infoOverlayColumns, Point location)
        {
            // is mouse in the overlay ?
            // implicit: x, y is greater than offset
            if (location.X < overlay.LeftPX || location.X > (overlay.LeftPX + overlay.WidthPX))
            {
                // Both edges count as inside here, unlike the strict comparisons used for columns.
                return Rectangle.Empty;
            }
            if (location.Y < overlay.TopPX || location.Y > (overlay.TopPX + overlay.HeightPX))
            {
                return Rectangle.Empty;
            }

            // get column
            string columnName;
            InfoOverlayColumn column;
            // A point on a column edge or in a gap between columns finds no column and gives an
            // empty rectangle, even inside the overlay.
            if (!GetOverlayColumn(overlay, infoOverlayColumns, location, out columnName, out column))
            {
                return Rectangle.Empty;
            }

            // get line
            int overlayLine = GetOverlayLine(textViewCtrl, location);

            // X is shifted by the overlay left and padding, and Y is the line index times line
            // height plus the top border, with no overlay top added.
            return new Rectangle(column.Left + GetStartingOffset(overlay), overlayLine * textViewCtrl.LineHeightTotalPX + textViewCtrl.OverlayManager.BorderTopPX, column.Width, textViewCtrl.LineHeightTotalPX);
        }
        /// <summary>
        /// Get the columnname from the mouse location
        /// </summary>
        /// <param name="overlay">drawn overlay from overlaymanager</param>
        /// <param name="infoOverlayColumns">columns of info overlay</param>
        /// <param name="location">location of mouse in editor</param>
        /// <param name="columnName">name of column, containing mouse position</param>
        /// <returns> true, if the mouse is in a cell, otherwise, false</returns>
        public static bool GetOverlayColumnName(OverlayBase overlay, Dictionary<string, InfoOverlayColumn> infoOverlayColumns, Point location, out string columnName)
        {
            InfoOverlayColumn column;
            return GetOverlayColumn(overlay, infoOverlayColumns, location, out columnName, out column);
        }
        /// <summary>
        /// Get the columnname from the mouse location
        /// </summary>
        /// <param name="overlay">drawn overlay from overlaymanager</param>
        /// <param name="infoOverlayColumns">columns of info overlay</param>
        /// <param name="location">location of mouse in editor</param>
        /// <param name="columnName">name of column, containing mouse position</param>
        /// <param name="column">column, containing mouse position</param>
        /// <returns> true, if the mouse is in a cell, otherwise, false</returns>
        private static bool GetOverlayColumn(OverlayBase overlay, Dictionary<string, InfoOverlayColumn> infoOverlayColumns, Point location, out string columnName,
            out InfoOverlayColumn column)
        {
            columnName = string.Empty;
            column = null;

            int startingOffset = GetStartingOffset(overlay);
            // Dictionary order decides the result when columns overlap; the first match wins.
            foreach (KeyValuePair<string, InfoOverlayColumn> pair in infoOverlayColumns)
            {
                // Column Left is relative to the padded overlay start, so with LeftPX 100, padding
                // 2, Left 10 and Width 30, X 113 to 141 hits and X 112 or 142 misses.
                if ((location.X > startingOffset + pair.Value.Left) && (location.X < startingOffset + pair.Value.Left + pair.Value.Width))
                {
                    columnName = pair.Key;
                    column = pair.Value;
                    return true;
                }
            }

            // On a miss, columnName stays empty and column stays null.
            return false;
        }

        private static int GetStartingOffset(OverlayBase overlay)
        {
            // Must match the offset the columns are drawn from, or hit testing and the returned
            // rectangle drift.
            return overlay.LeftPX + overlay.PaddingLeftPX;
        }
    }
}
