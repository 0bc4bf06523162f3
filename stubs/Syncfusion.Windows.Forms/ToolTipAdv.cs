// Stands in for the Syncfusion control library (no registry serves it): a tip that shows its text
// with a border in a small borderless window at a point on the screen.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public class ToolTipAdv : Control
    {
        readonly Control m_Owner;
        Form m_Popup;

        public ToolTipAdv(Control owner)
        {
            m_Owner = owner;
            BorderStyle = BorderStyle.FixedSingle;
            BorderSingle = ButtonBorderStyle.Solid;
            Border3DStyle = Border3DStyle.Sunken;
            BackColor = SystemColors.Info;
            ForeColor = SystemColors.InfoText;
            SetStyle(ControlStyles.Selectable, false);
        }

        public BorderStyle BorderStyle { get; set; }

        public Border3DStyle Border3DStyle { get; set; }

        public ButtonBorderStyle BorderSingle { get; set; }

        /// <summary>The widest the tip grows, in pixels; 0 leaves the width to the text.</summary>
        public int RestrictWidth { get; set; }

        /// <summary>A tip shown beside this one; it is hidden with it.</summary>
        public ToolTipAdv CurrentPopupChild { get; set; }

        /// <summary>The tip this one is shown beside.</summary>
        public ToolTipAdv PopupParent { get; set; }

        public bool IsShowing()
        {
            return m_Popup != null && m_Popup.Visible;
        }

        /// <summary>Shows the tip with its top left corner at <paramref name="screenLocation"/>.</summary>
        public void ShowPopup(Point screenLocation)
        {
            if (m_Popup == null)
            {
                m_Popup = new Form
                {
                    FormBorderStyle = FormBorderStyle.None,
                    ShowInTaskbar = false,
                    StartPosition = FormStartPosition.Manual,
                    TopMost = true
                };
                m_Popup.Controls.Add(this);
            }
            Size size;
            using (Graphics g = CreateGraphics())
            {
                size = RestrictWidth > 0
                    ? g.MeasureString(Text, Font, RestrictWidth).ToSize()
                    : g.MeasureString(Text, Font).ToSize();
            }
            size += new Size(6, 4);
            Location = Point.Empty;
            Size = size;
            Visible = true;
            m_Popup.Bounds = new Rectangle(screenLocation, size);
            if (m_Owner != null && m_Owner.FindForm() is Form owner && owner != m_Popup)
            {
                m_Popup.Owner = owner;
            }
            m_Popup.Show();
        }

        public void HidePopup()
        {
            CurrentPopupChild?.HidePopup();
            if (m_Popup != null)
            {
                m_Popup.Hide();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = ClientRectangle;
            using (Brush back = new SolidBrush(BackColor))
            {
                e.Graphics.FillRectangle(back, r);
            }
            if (BorderStyle == BorderStyle.Fixed3D)
            {
                ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle);
            }
            else if (BorderStyle == BorderStyle.FixedSingle)
            {
                ControlPaint.DrawBorder(e.Graphics, r, SystemColors.WindowFrame, BorderSingle);
            }
            r.Inflate(-3, -2);
            TextRenderer.DrawText(e.Graphics, Text, Font, r, ForeColor, TextFormatFlags.WordBreak);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Popup != null)
            {
                m_Popup.Controls.Remove(this);
                m_Popup.Dispose();
                m_Popup = null;
            }
            base.Dispose(disposing);
        }
    }
}
