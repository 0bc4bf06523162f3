using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Interfaces
{
    /// <summary>
    /// The cell tip of the PLC languages' lists (named by BreakpointListControl): one tip, shared by
    /// all, that shows the whole text of an item cut off in its cell at the cell's place.
    /// </summary>
    public class CellTipHelper
    {
        private static CellTipHelper s_Instance;

        private readonly ToolTip m_ToolTip = new ToolTip { ShowAlways = true, UseAnimation = false, UseFading = false };
        private Control m_Owner;

        /// <summary>The one cell tip.</summary>
        public static CellTipHelper Instance => s_Instance ?? (s_Instance = new CellTipHelper());

        /// <summary>Shows the text at the given screen position over the control.</summary>
        public void Show(Control owner, string text, Point screenPosition)
        {
            Hide();
            if (owner == null || owner.IsDisposed)
            {
                return;
            }
            m_Owner = owner;
            m_ToolTip.Show(text, owner, owner.PointToClient(screenPosition));
        }

        /// <summary>Hides the tip where it shows.</summary>
        public void Hide()
        {
            if (m_Owner != null && !m_Owner.IsDisposed)
            {
                m_ToolTip.Hide(m_Owner);
            }
            m_Owner = null;
        }
    }
}
