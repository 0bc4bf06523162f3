/*
 * A borderless, topmost, disabled overlay form that starts hidden and draws a dotted outline used
 * as visual feedback. TypeTransparent selects the shape: a full rectangle (TypeNone), a window
 * outline with a small tab at the bottom (TypeTab), or a single edge line (TypeVSplitter). Both
 * pens paint with a texture brush tiled from one 2x2 bitmap, which gives the checkered line
 * pattern. Dispose releases the bitmap, brush and pens.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    /// <summary>
    /// This form is used as transparent overlay for Floating, Splitter and Tabbing window.
    /// </summary>
    public class TransparentForm : UTAHForm
    {
        private System.Drawing.Brush brushBorder;
        /// <summary>
        /// imageBorder refers to this same bitmap object, so disposing bitmapBorder also releases
        /// imageBorder.
        /// </summary>
        private Bitmap bitmapBorder;
        private System.Drawing.Image imageBorder;
        private Pen penBorder;
        private Pen penTab; /* Used in case of tabbing */
        private int typeTransparent;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public TransparentForm()
        {
            // Required for Windows Form Designer support
            InitializeComponent();

            this.Visible = false;

            // Two opposite pixels are black and the other two are transparent. Tiling this bitmap
            // produces the alternating dot pattern of every border line.
            bitmapBorder = new Bitmap(2, 2, System.Drawing.Imaging.PixelFormat.Format16bppRgb555);
            bitmapBorder.SetPixel(0, 0, Color.Transparent);
            bitmapBorder.SetPixel(1, 1, Color.Transparent);
            bitmapBorder.SetPixel(1, 0, Color.Black);
            bitmapBorder.SetPixel(0, 1, Color.Black);
            imageBorder = bitmapBorder;
            brushBorder = new TextureBrush(imageBorder);
            // The 8-pixel pen draws the outer outline. The thinner 4-pixel pen draws the edges
            // that join the tab to the body.
            penBorder = new Pen(brushBorder, 8);
            penTab = new Pen(brushBorder, 4);
            // Disabling the form keeps it from receiving user input while it is shown over other
            // windows.
            this.Enabled = false;

            typeTransparent = Types.TypeNone;
        }

        /// <summary>
        /// property that returns or changes the type of the transparent form(Default, Tab or VirtualSplitter)
        /// </summary>
        public int TypeTransparent
        {
            get { return typeTransparent; }
            set { typeTransparent = value; }
        }

		/// <summary>
		/// Each resource is set to null after disposal, so a repeated disposing call skips it.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            if (disposing)
            {
                if (bitmapBorder != null)
                {
                    ((Bitmap)bitmapBorder).Dispose();
                    bitmapBorder = null;
                }
                if (brushBorder != null)
                {
                    brushBorder.Dispose();
                    brushBorder = null;
                }
                if (penBorder != null)
                {
                    ((Pen)penBorder).Dispose();
                    penBorder = null;
                }
                if (penTab != null)
                {
                    ((Pen)penTab).Dispose();
                    penTab = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
			base.Dispose( disposing );
		}

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // Any type value other than these three draws no outline, and only the base painting
            // runs.
            switch (typeTransparent)
            {
                case Types.TypeNone:
                    g.DrawRectangle(penBorder, ClientRectangle);
                    break;
                case Types.TypeTab:
                    DrawTabTransparent(e);
                    break;
                case Types.TypeVSplitter:
                    DrawVirtualSpliter(e);
                    break;
            }
            base.OnPaint(e);
        }
        /// <summary>
        /// This function draws tab.
        /// </summary>
        private void DrawTabTransparent(PaintEventArgs e)
        {
            // The body excludes the bottom 20 pixels, and the tab is 30x20 and starts 20 pixels
            // from the left. Example: for a 200x150 client area, the body is (0,0,200,130) and the
            // tab spans x 20 to 50 and y 130 to 150.
            Rectangle rect1 = new Rectangle(0,
                                            0,
                                            ClientRectangle.Width,
                                            ClientRectangle.Height - 20);
            Rectangle rect2 = new Rectangle(20,
                                            ClientRectangle.Height - 20,
                                            30,
                                            20);

            Graphics g = e.Graphics;

            // Only the top, left and right edges of the body use the thick pen. Its bottom edge is
            // drawn in two pieces on either side of the tab, so the tab stays open toward the
            // body.
            g.DrawLine(penBorder, rect1.Left, rect1.Top, rect1.Right, rect1.Top);
            g.DrawLine(penBorder, rect1.Left, rect1.Top, rect1.Left, rect1.Bottom);
            g.DrawLine(penBorder, rect1.Right, rect1.Top, rect1.Right, rect1.Bottom);

            g.DrawLine(penTab, rect1.Left, rect2.Top, rect2.Left, rect2.Top);
            g.DrawLine(penTab, rect2.Right, rect2.Top, rect1.Right, rect2.Top);
            // The tab sides start 2 pixels above the body's bottom edge, so they overlap the thick
            // side lines.
            g.DrawLine(penTab, rect2.Left, rect1.Bottom - 2, rect2.Left, rect2.Bottom);
            g.DrawLine(penTab, rect2.Right, rect1.Bottom - 2, rect2.Right, rect2.Bottom);
            g.DrawLine(penBorder, rect2.Left, rect2.Bottom, rect2.Right, rect2.Bottom);
        }

        /// <summary>
        /// this function draws TransparentForm as Virtual Splitter
        /// </summary>
        private void DrawVirtualSpliter(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Top and Bottom both draw a horizontal line at y 0, and Left and Right both draw a
            // vertical line at x 0. Any other Dock value draws nothing.
            switch (Dock)
            {
                case DockStyle.Bottom: g.DrawLine(penBorder, 0, 0, ClientRectangle.Width, 0);
                    break;
                case DockStyle.Top: g.DrawLine(penBorder, 0, 0, ClientRectangle.Width, 0);
                    break;
                case DockStyle.Left: g.DrawLine(penBorder, 0, 0, 0, ClientRectangle.Height);
                    break;
                case DockStyle.Right: g.DrawLine(penBorder, 0, 0, 0, ClientRectangle.Height);
                    break;
            }
        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TransparencyKey = System.Drawing.Color.Transparent;
            this.Name = "TransparentForm";
            this.Text = "TransparentForm";
		}
		#endregion
    }
}
