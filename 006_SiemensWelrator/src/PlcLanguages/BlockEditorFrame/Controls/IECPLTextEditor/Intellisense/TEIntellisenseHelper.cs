using System.Drawing;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.PLLogic;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Intellisense
{
    /// <summary>
    /// This class provides support for custom IntellisenseWrapper implementations.
    /// </summary>
    internal static class TEIntellisenseHelper
    {
        /// <summary>
        /// This funtion returns the location.
        /// </summary>
        /// <returns>Location Point</returns>
        public static Point GetLocation(IECPLTextEditor iecplTextEditor)
        {
            IPLICaretHandler ch = iecplTextEditor.CaretHandler;
            // Converts the caret's row and column into editor pixels.
            Point point = ch.VirtualRCToPX(new Point(ch.CaretPositionRC.X, ch.CaretPositionRC.Y));

            // Take AutoScrollPosition into account. If the Row/Column is left of 
            // the viewable screen coords, the AutoScroll position is wrong.
            if (point.X >= iecplTextEditor.OverlayManager.BorderLeftPX
                && point.Y >= iecplTextEditor.OverlayManager.BorderTopPX)
            {
                Point autoScrollPos = iecplTextEditor.DetermineCombinedAutoScrollPositions();
                point.X = point.X + ((iecplTextEditor.LocationOffset.X + autoScrollPos.X));
                point.Y = point.Y + ((iecplTextEditor.LocationOffset.Y + autoScrollPos.Y));
            }

            // The host location turns the point into the host's coordinates; adding the line
            // height places the popup below the caret line.
            point.X = point.X + (iecplTextEditor.HostSite.Location.X);
            point.Y = point.Y
                + (iecplTextEditor.HostSite.Location.Y)
                + (iecplTextEditor.LineHeightTotalPX - 5); // Remove some pixels to make the window look better positioned.

            return new Point(point.X, point.Y);
        }
    }
}
