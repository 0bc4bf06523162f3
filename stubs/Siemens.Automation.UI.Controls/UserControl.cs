// Stands in for the host framework's Siemens.Automation.UI.Controls.UserControl.
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls
{
    public class UserControl : System.Windows.Forms.UserControl
    {
        /// <summary>The theme the control is drawn in (the one in use).</summary>
        public Siemens.Automation.UI.Theming.Theme Theme => Siemens.Automation.UI.Theming.ThemeManager.Instance.GetTheme();

        /// <summary>Draws the control's content; called on every paint after the background.</summary>
        protected virtual void OnDraw(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            OnDraw(e);
        }

        /// <summary>Whether the control shows tool tips.</summary>
        public bool ToolTipRequired { get; set; }

        /// <summary>What draws the control's scroll bars in the theme's manner; null for the plain ones.</summary>
        public object ScrollBarCustomizer { get; set; }
    }
}
