// Stand-in for the host framework: Siemens.Automation.UI.Controls.Grid.SessionMemoryHelper, which keeps the
// layout of a grid (here the widths of its columns, by column identifier) over a switch of views.
using System.Collections.Generic;

namespace Siemens.Automation.UI.Controls.Grid
{
    public static class SessionMemoryHelper
    {
        /// <summary>The widths of the grid's columns, by their identifiers.</summary>
        public static object CreateLayoutSessionState(IGrid grid)
        {
            var widths = new Dictionary<object, int>();
            foreach (Column column in grid.Columns)
            {
                if (column.Identifier != null)
                    widths[column.Identifier] = column.Width;
            }
            return widths;
        }

        /// <summary>Gives the grid's columns the widths a session state holds; other columns keep theirs.</summary>
        public static void ApplyLayoutSessionState(object sessionState, IGrid grid)
        {
            if (grid == null || !(sessionState is Dictionary<object, int> widths))
                return;
            foreach (Column column in grid.Columns)
            {
                if (column.Identifier != null && widths.TryGetValue(column.Identifier, out int width))
                    column.Width = width;
            }
        }
    }
}
