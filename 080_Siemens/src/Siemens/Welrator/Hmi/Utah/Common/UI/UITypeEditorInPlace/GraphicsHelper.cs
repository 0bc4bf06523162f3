using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// Pictures of controls (an editor drawn into a grid cell).
	/// </summary>
	public static class GraphicsHelper
	{
		/// <summary>The picture of the control, drawn while it stands (hidden) in the holder.</summary>
		public static Bitmap GetBitmapFromControl(Control controlHolder, Control control)
		{
			if (control.Width <= 0 || control.Height <= 0)
			{
				return null;
			}
			bool added = false;
			if (control.Parent == null)
			{
				control.Visible = false;
				controlHolder.Controls.Add(control);
				added = true;
			}
			try
			{
				Bitmap bitmap = new Bitmap(control.Width, control.Height);
				control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
				return bitmap;
			}
			finally
			{
				if (added)
				{
					controlHolder.Controls.Remove(control);
				}
			}
		}
	}
}
