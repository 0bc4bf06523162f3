/*
 * Gives the undo service a display name for a grid, fixed at construction and returned unchanged
 * by DisplayName.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.TechTrace.Editor.Common.BrowsableGridSupports
{
    public class GridUndoDisplayContext : IUndoDisplayContext
    {
        private MultiLanguageString m_DisplayName;

        public GridUndoDisplayContext(MultiLanguageString gridDisplayName)
        {
            m_DisplayName = gridDisplayName;
        }

        public MultiLanguageString DisplayName
        {
            get { return m_DisplayName; }
        }
    }
}
