/*
 * A flat button that paints itself from three private flags (pressed, focused and hovered) plus
 * Enabled. Each mouse and focus override updates one flag and calls Invalidate. OnPaint then picks
 * one draw method: pressed first, then focus or hover, then normal, then disabled. The fill colors
 * are blends of system colors, recomputed on every read, and any centered Image is skipped when it
 * is larger than the client area.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class VSNetButton : System.Windows.Forms.Button
    {
        private static Color VSNetSelectionColor
        {
            get
            {
                // Highlight is weighted 70/255 (about 27%) over Window. For example, a highlight
                // channel of 0 over a window channel of 255 gives 0 + 255 * 185/255 = 185.
                return CalculateColor(System.Drawing.SystemColors.Highlight, System.Drawing.SystemColors.Window, 70);
            }
        }

        private static Color VSNetPressedColor
        {
            get
            {
                // Blending highlight again over the selection color moves the pressed fill further
                // toward highlight. In the example above, 0 over 185 gives 185 * 185/255, which is
                // about 134.
                return CalculateColor(System.Drawing.SystemColors.Highlight, VSNetSelectionColor, 70);
            }
        }

        private bool gotFocus = false;
        private bool mouseDown = false;
        private bool mouseEnter = false;
        private bool useDisableImage = true;

        public VSNetButton()
        {
            // Opaque stops the background being erased before painting, so every draw method fills
            // the whole client rectangle itself. UserPaint routes all drawing through OnPaint.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.Opaque | ControlStyles.UserPaint, true);
        }

        public bool UseDisableImage
        {
            get
            {
                return useDisableImage;
            }
            set
            {
                useDisableImage = value;
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

            Graphics g = pe.Graphics;

            if (mouseDown)
            {
                DrawSelectedState(g, VSNetPressedColor);
            }
            else if (gotFocus || mouseEnter)
            {
                DrawSelectedState(g, VSNetSelectionColor);
            }
            else if (Enabled)
            {
                DrawNormalState(pe.Graphics);
            }
            else
            {
                DrawDisableState(pe.Graphics);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            mouseEnter = true;
            base.OnMouseEnter(e);
            // Each flag change is followed by Invalidate because OnPaint reads only the flags;
            // without it the look would lag until some unrelated repaint.
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            mouseEnter = false;
            base.OnMouseLeave(e);
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            mouseDown = true;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            mouseDown = false;
            Invalidate();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            gotFocus = true;
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            gotFocus = false;
            Invalidate();
        }

        private static Color CalculateColor(Color front, Color back, int alpha)
        {
            // Forcing both inputs to full alpha makes the blend use only RGB, and the result is
            // always opaque.
            Color frontColor = Color.FromArgb(255, front);
            Color backColor = Color.FromArgb(255, back);

            float sourceRed = frontColor.R;
            float sourceGreen = frontColor.G;
            float sourceBlue = frontColor.B;

            float backRed = backColor.R;
            float backGreen = backColor.G;
            float backBlue = backColor.B;

            // The front weight is alpha/255 and the back weight is (255-alpha)/255, so alpha 0
            // returns back and 255 returns front. The weighted sum stays within 0..255 for the
            // byte cast.
            byte fusionRed = (byte)((sourceRed * alpha / 255) + backRed * ((255 - alpha) / 255f));
            byte fusionGreen = (byte)((sourceGreen * alpha / 255) + backGreen * ((255 - alpha) / 255f));
            byte fusionBlue = (byte)((sourceBlue * alpha / 255) + backBlue * ((255 - alpha) / 255f));

            return Color.FromArgb(255, fusionRed, fusionGreen, fusionBlue);
        }

        private void DrawNormalState(Graphics g)
        {
            Rectangle rectangle = this.ClientRectangle;
            g.FillRectangle(SystemBrushes.Control, rectangle);
            if (Image != null)
            {
                SizeF size = Image.PhysicalDimension;
                int imageWidth = (int)size.Width;
                int imageHeight = (int)size.Height;

                // An image that does not fit is not drawn at all, leaving only the filled
                // background.
                if (imageWidth > rectangle.Width || imageHeight > rectangle.Height)
                {
                    return;
                }

                // Centering uses the control's full Width and Height. For example, a 16 px image
                // in a 24 px button starts at (24-16)/2 = 4.
                int x = (Width - imageWidth) / 2;
                int y = (Height - imageHeight) / 2;

                g.DrawImage(Image, x, y, imageWidth, imageHeight);
            }
        }

        private void DrawDisableState(Graphics g)
        {
            Rectangle rectangle = this.ClientRectangle;
            g.FillRectangle(SystemBrushes.Control, rectangle);
            g.DrawRectangle(SystemPens.ControlDark, rectangle.Left, rectangle.Top, rectangle.Width - 1, rectangle.Height - 1);

            if (Image != null)
            {
                SizeF size = Image.PhysicalDimension;
                int imageWidth = (int)size.Width;
                int imageHeight = (int)size.Height;

                if (imageWidth > rectangle.Width || imageHeight > rectangle.Height)
                {
                    return;
                }

                int x = (Width - imageWidth) / 2;
                int y = (Height - imageHeight) / 2;

                ControlPaint.DrawImageDisabled(g, Image, x, y, SystemColors.Control);
            }
        }

        private void DrawSelectedState(Graphics g, Color selColor)
        {
            Rectangle rectangle = this.ClientRectangle;

            using (SolidBrush selBrush = new SolidBrush(selColor))
            {
                g.FillRectangle(selBrush, rectangle);
            }
            g.DrawRectangle(SystemPens.Highlight, rectangle.Left, rectangle.Top, rectangle.Width - 1, rectangle.Height - 1);

            if (Image != null)
            {
                SizeF size = Image.PhysicalDimension;
                int imageWidth = (int)size.Width;
                int imageHeight = (int)size.Height;

                if (imageWidth > rectangle.Width || imageHeight > rectangle.Height)
                {
                    return;
                }

                int x = (Width - imageWidth) / 2;
                int y = (Height - imageHeight) / 2;
                int offset = 1;

                // A press is recognised by comparing against a freshly computed pressed color,
                // since only the color is passed in.
                if (selColor != VSNetPressedColor)
                {
                    if (useDisableImage)
                    {
                        // On hover with UseDisableImage set, a grey copy is drawn at the center
                        // and the real image 1 px up and left of it, so the grey copy shows along
                        // the lower right. Otherwise the image is drawn centered.
                        ControlPaint.DrawImageDisabled(g, Image, x, y, SystemColors.Control);
                    }
                    else
                    {
                        offset = 0;
                    }
                }
                else
                {
                    offset = 0;
                }

                g.DrawImage(Image, x - offset, y - offset, imageWidth, imageHeight);
            }
        }
    }
}
