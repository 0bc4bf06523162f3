// Stands in for the host framework's Siemens.Automation.UI.Controls control TextBox, as the PLC languages name it:
// a text box that may take digits only, may hide its context menu, and may show a drop-down.
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls
{
    public class TextBox : System.Windows.Forms.TextBox
    {
        private bool m_DisplayContextMenu = true;

        /// <summary>Whether the text box takes digits only (and control keys).</summary>
        public bool NumericOnly { get; set; }

        /// <summary>The colour of the box's border.</summary>
        public System.Drawing.Color BorderColor { get; set; }

        /// <summary>The widths of the box's border on each side.</summary>
        public Siemens.Automation.UI.Controls.NCPaintSupport.BorderWidth BorderWidth { get; set; }

        public InputMode InputMode { get; set; } = InputMode.AllValid;

        /// <summary>Whether a right click shows the context menu; without it the text box shows an empty one (none).</summary>
        public bool DisplayContextMenu
        {
            get => m_DisplayContextMenu;
            set
            {
                m_DisplayContextMenu = value;
                ContextMenu = value ? null : new ContextMenu();
            }
        }

        /// <summary>Whether the drop-down of the text box is open.</summary>
        public bool DroppedDown { get; set; }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if ((NumericOnly || InputMode == InputMode.Numeric) && !char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
                e.Handled = true;
            base.OnKeyPress(e);
        }
    }
}
