using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.Win32;
namespace Siemens.Welrator.Safety.UI.Controls
{
	/// <summary>
	/// This label is an extended version of the standard PE label. It adds a painting routine that draws a line at the
	/// bottom of the label under its text.
	/// </summary>
	internal class FailsafeHeaderLabel : Automation.UI.Controls.Label
    {
        /// <summary>
        /// Gap in pixels left between the end of the text and the start of the underline.
        /// </summary>
        private const int OFFSET = 4;
        private float m_Width;
        private bool m_WidthChanged = true;

		[DllImport("gdi32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool GetTextExtentPointW(IntPtr hdc, string lpString, int cbString, ref Size lpSize);

        /// <summary>
        /// Adds the code to the standard PE label that draws a line at the bottom of the label. The line is painted over
        /// the width of the control.
        /// </summary>
        /// <param name="e">Event arguments for the <code>OnDrawControl</code> method.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="e">paint event arguments</paramref> are null.
        /// </exception>
        protected override void OnDrawControl(PaintEventArgs e)
		{
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            base.OnDrawControl(e);

            // The text width is measured only after the text or font changed, so repeated paints
            // reuse the cached value instead of calling into GDI each time.
            if (m_WidthChanged)
            {
                m_Width = GetStringWidth(e.Graphics);
                m_WidthChanged = false;
            }

            // The pen width is scaled with the DPI so the line keeps its visual thickness on high
            // DPI displays.
            using (Pen pen = new Pen(this.ForeColor, DpiAwarenessHelper.GetScaledValue(1.0f)))
            {
                // The line starts right after the measured text plus OFFSET and runs to the right
                // edge, three pixels above the bottom, so it never crosses the text itself.
                e.Graphics.DrawLine(pen, m_Width, Height - 3, Width, Height - 3);
            }
		}

        /// <summary>
        /// The method handles the <code>FontChanged</code> event and sets the flag to recalculate the elements width.
        /// </summary>
        /// <param name="e">Event arguments for the <code>FontChanged</code> method.</param>
        protected override void OnFontChanged(EventArgs e)
        {
            // Forces the cached underline start to be measured again on the next paint.
            m_WidthChanged = true;
            base.OnFontChanged(e);
        }

        /// <summary>
        /// The method handles the <code>TextChanged</code> event and sets the flag to recalculate the elements width.
        /// </summary>
        /// <param name="e">Event arguments for the <code>TextChanged</code> method.</param>
        protected override void OnTextChanged(EventArgs e)
        {
            m_WidthChanged = true;
            base.OnTextChanged(e);
        }

        /// <summary>
        /// This method calculates the width for the label text.
        /// </summary>
        /// <param name="graphics">The graphic context that is required to calculate the elements width.</param>
        /// <returns>The text width.</returns>
        private int GetStringWidth(Graphics graphics)
        {
            Size size = MeasureText(graphics, this.Text, this.Font);
            return size.Width + OFFSET;
        }

        /// <summary>
        /// For speed, calling this method calls Windows directly.
        /// </summary>
        /// <param name="graphics">The graphic context that is required to calculate the elements width.</param>
        /// <param name="text">The text to measure.</param>
        /// <param name="font"> The font to measure with. </param>
        /// <returns>Width and height.</returns>
		public static Size MeasureText(Graphics graphics, string text, Font font)
		{
            if (graphics == null)
            {
                throw new ArgumentNullException("graphics");
            }
            if (text == null)
			{
                throw new ArgumentNullException("text");
			}
			if (font == null)
			{
                throw new ArgumentNullException("font");
			}
   
			// The HDC must be released before the Graphics object is used again; every GDI call
			// here has to happen between GetHdc and ReleaseHdc.
			IntPtr hdc = graphics.GetHdc();		
			IntPtr hfnOld =  UnsafeNativeMethods.SelectObject(hdc, font.ToHfont());
			Size sz = Size.Empty;
			// The result is in device units of the selected font; an empty string gives a width of
			// zero.
			GetTextExtentPointW(hdc, text, text.Length, ref sz);
			// Selecting the old font back returns the HFONT created by ToHfont, which is then
			// deleted; without this each measurement would leak a GDI font handle.
			UnsafeNativeMethods.DeleteObject(UnsafeNativeMethods.SelectObject(hdc, hfnOld));
			graphics.ReleaseHdc(hdc);
			return sz;
		}
    }
}
