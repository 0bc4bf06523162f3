/*
 * A CheckBox that clears its area with BackColor before the standard paint, and lets callers run
 * that paint on their own PaintEventArgs through PaintBitmap.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
	/// <summary>
	/// Summary description for UICheckBox.
	/// </summary>
	internal class UICheckBox : CheckBox
	{
		public UICheckBox()
		{
		}

		#region Overrides

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(this.BackColor);

			base.OnPaint (e);
		}

		#endregion

		public void PaintBitmap(PaintEventArgs e)
		{
			this.OnPaint(e);
		}
	}
}
