// Stands in for the host framework's Siemens.Automation.UI.Controls control ListBox, as the PLC languages name it: a list box
// that lets a derived list edit its context menu and updates the tool tip of the item under the mouse; it may show icons.
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls
{
    public class ListBox : System.Windows.Forms.ListBox, ISupportListBoxAccessibleObject
    {
        /// <summary>Whether the items show an icon before their text.</summary>
        public bool DisplayIcons { get; set; }

        /// <summary>What draws the items (their icon and text).</summary>
        public DefaultListBoxItemRenderer ItemRenderer { get; set; }

        /// <summary>Whether a right click shows the list's context menu.</summary>
        public bool DisplayContextMenu { get; set; }

        /// <summary>The theme the list draws with.</summary>
        public Siemens.Automation.UI.Theming.Theme Theme => Siemens.Automation.UI.Theming.ThemeManager.Instance.GetTheme();

        /// <summary>What the drawing of an item needs to know of the list (whether icons show).</summary>
        protected ListBoxDrawItemHint DrawItemHint => new ListBoxDrawItemHint { DisplayIcons = DisplayIcons };

        /// <summary>Draws the list double-buffered (an owner-drawn list then doesn't flicker).</summary>
        protected void UpdateOptimizedDrawing()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        /// <summary>Lets the list change the items of its context menu before the menu is shown.</summary>
        public virtual void EditContextMenuItems(ContextMenuEventArgs contextMenuEventArgs)
        {
        }

        /// <summary>Updates the tool tip for the item under the mouse (-1: no item).</summary>
        protected virtual void UpdateToolTip(int itemIndex)
        {
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            UpdateToolTip(IndexFromPoint(e.Location));
        }
    }
}
