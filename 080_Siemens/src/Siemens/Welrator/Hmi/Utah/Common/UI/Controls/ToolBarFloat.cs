/*
 * Provides a borderless, taskbar-free form that hosts a floating CommandBar, paints its own title
 * strip with a close glyph, and turns left-button mouse input into either a close click or a drag.
 * A left press inside CloseRectangle arms the close button through CloseSelected and CloseDown.
 * Any other left press records a drag offset in the command bar, and the following moves call
 * MoveBar. Release closes the form only if the pointer is still over the close area. CmdBar must
 * be set before any drag or UpdateSize call, because both use it directly.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    public class ToolBarFloat : Form
    {
        /// <summary>
        /// True from a left press inside CloseRectangle until the left button is released; while
        /// true, mouse moves track the close button instead of dragging the bar.
        /// </summary>
        protected bool CloseSelected;
        /// <summary>
        /// Whether the pointer is over CloseRectangle during an armed press; it alone decides
        /// whether releasing closes the form.
        /// </summary>
        protected bool CloseDown;
        private enum CurrentButtonState
        {
            Highlighted,
            Selected,
            None
        }

        private CommandBar commandBar;

        /// <summary>
        /// Setting an owner keeps this form above that form and lets it minimize with it; manual
        /// start position makes the caller's Location take effect.
        /// </summary>
        public ToolBarFloat(Form form)
        {
            this.ShowInTaskbar = false;
            this.Owner = form;
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
        }

        public ToolBarFloat()
        {
            this.ShowInTaskbar = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
        }



        public CommandBar CmdBar
        {
            get
            {
                return commandBar;
            }
            set
            {
                commandBar = value;
            }
        }

        /// <summary>
        /// Returning early on a close press keeps the drag offset and the SizeAll cursor from being
        /// set.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Zuerst nachprüfen, ob der Punkt im Schließrechteck liegt
            if (e.Button == MouseButtons.Left)
            {
                if (CloseRectangle.Contains(e.X, e.Y))
                {
                    CloseSelected = true;
                    CloseDown = true;
                    return;
                }

                // Stores the cursor position relative to this form so that MoveBar can keep the
                // grab point under the cursor.
                commandBar.DragPos = this.PointToClient(Cursor.Position);
                this.Cursor = Cursors.SizeAll;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Close Button anzeigen
            if (e.Button == MouseButtons.Left)
            {
                if (CloseSelected)
                {
                    bool pt = (CloseRectangle.Contains(e.X, e.Y));
                    // Repaints only when the pointer crosses the close area's edge, and only that
                    // rectangle; Update paints it at once rather than waiting for the message
                    // queue.
                    if (pt != CloseDown)
                    {
                        CloseDown = pt;
                        this.Invalidate(CloseRectangle);
                        this.Update();
                    }
                }
                else if (e.Button == MouseButtons.Left)
                {
                    commandBar.MoveBar();
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Left)
            {
                // CloseButton plattmachen
                if (CloseSelected)
                {
                    CloseSelected = false;
                    // Releasing after dragging off the close area cancels the close.
                    if (CloseDown)
                    {
                        CloseDown = false;
                        // and finally close dialog
                        this.Close();
                    }
                }
                else
                {
                    // Cursor zurücksetzen
                    this.Cursor = Cursors.Default;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            string s = this.Text;
            // Titelleisten-Rechteck zeichnen
            Rectangle rec = new Rectangle(4, 4, this.Width - 8, 15);
            ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle,
                SystemColors.AppWorkspace,
                ButtonBorderStyle.Solid);
            // The second border is inset by one pixel, which gives a 2-pixel frame.
            ControlPaint.DrawBorder(e.Graphics,
                Rectangle.Inflate(this.ClientRectangle, -1, -1),
                SystemColors.AppWorkspace,
                ButtonBorderStyle.Solid);

            e.Graphics.FillRectangle(NiceStyle.AppWorkspaceBrush, rec);

            Size size = e.Graphics.MeasureString(this.Text, this.Font).ToSize();
            // A caption wider than the form is cut to its first 5 characters plus "...", so
            // "Formatting" becomes "Forma..."; text of 5 or fewer characters is drawn whole.
            if (size.Width > this.Size.Width)
            {
                if (this.Text.Length > 5)
                    s = this.Text.Remove(5, this.Text.Length - 5) + "...";
            }
            e.Graphics.DrawString(s, this.Font, SystemBrushes.ActiveCaptionText, 3.0f, 6.0f);

            DrawCaptionButton(e.Graphics, rec);

            // Ecken dunkeln
            e.Graphics.FillRectangle(NiceStyle.AppWorkspaceBrush,
                ClientRectangle.X + 2, ClientRectangle.Y + 2, 1, 1);
            // Darkens one pixel two in from each corner to soften the frame's corners.
            e.Graphics.FillRectangle(NiceStyle.AppWorkspaceBrush,
                ClientRectangle.Right - 3, ClientRectangle.Y + 2, 1, 1);
            e.Graphics.FillRectangle(NiceStyle.AppWorkspaceBrush,
                ClientRectangle.X + 2, ClientRectangle.Y + ClientRectangle.Height - 3,
                1, 1);
            e.Graphics.FillRectangle(NiceStyle.AppWorkspaceBrush,
                ClientRectangle.Right - 3, ClientRectangle.Y + ClientRectangle.Height - 3,
                1, 1);

        }

        private void DrawCaptionButton(Graphics g, Rectangle rec)
        {
            int x, y;
            // Rechten oberen Rand bestimmen
            x = rec.Right;
            y = rec.Y;
            // Malwerkzeuge anfordern
            Brush b = NiceStyle.AppWorkspaceBrush;
            Pen p = SystemPens.ActiveCaptionText;

            // Schließfeld in der rechten oberen Ecke zeichnen
            g.FillRectangle(b, x - 15, y + 2, 12, 12);
            // Each stroke is drawn twice, one pixel apart, to make a 2-pixel-thick cross on the
            // 12x12 patch.
            g.DrawLine(p, new Point(x - 12, y + 11), new Point(x - 5, y + 4));
            g.DrawLine(p, new Point(x - 11, y + 11), new Point(x - 4, y + 4));
            g.DrawLine(p, new Point(x - 12, y + 4), new Point(x - 5, y + 11));
            g.DrawLine(p, new Point(x - 11, y + 4), new Point(x - 4, y + 11));


        }

        protected Rectangle CloseRectangle
        {
            get
            {
                // Hit area 13 pixels square near the top right; for a width of 100 it spans x 82
                // to 95 and y 5 to 18, covering the drawn glyph.
                return new Rectangle(this.Width - 13 - 5, 5, 13, 13);
            }
        }

        public void UpdateSize()
        {
            // Compacting the controls first means the bar's Width and Height reflect the new
            // layout before they are read.
            commandBar.ShiftControlsLeft();
            // Adds 10 pixels for the side frame and 21 for the title strip and the bottom frame.
            this.Size = new Size(commandBar.Width + 10, commandBar.Height + 21);
            if (this.Size.Width < 23)
            {
                // The 23-pixel minimum keeps the close glyph and its hit area inside the form when
                // the bar is empty or narrow.
                this.Size = new Size(23, this.Size.Height);
            }
            this.Refresh();
        }


    }
}
