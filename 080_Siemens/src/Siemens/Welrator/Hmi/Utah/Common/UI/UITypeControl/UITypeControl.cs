using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
	/// <summary>
	/// The control that shows and edits one property of an HMI type in place; its behaviour is in
	/// <see cref="UITypeControlBase"/>. It also draws the small button images of the in-place
	/// editors: the "..." button and the drop-down arrow.
	/// </summary>
	public class UITypeControl : UITypeControlBase
	{
		private const int ImageSize = 16;

		public UITypeControl()
		{
		}

		/// <summary>The border of the control (drawn flat).</summary>
		public System.Windows.Forms.BorderStyle BorderStyleFlat
		{
			get { return this.borderStyle; }
			set
			{
				this.borderStyle = value;
				this.Invalidate();
			}
		}

		public UITypeControl(IContext context) : base(context)
		{
		}

		public UITypeControl(IContext context, Type typePrototype, string propertyName)
			: base(context, typePrototype, propertyName)
		{
		}

		/// <summary>The image of the "..." button: three dots on a transparent 16x16 bitmap.</summary>
		public static Bitmap GetDotDotDotBitmap()
		{
			Bitmap bitmap = new Bitmap(ImageSize, ImageSize);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.Clear(Color.Transparent);
				for (int i = 0; i < 3; i++)
				{
					graphics.FillRectangle(Brushes.Black, 3 + i * 4, 10, 2, 2);
				}
			}
			return bitmap;
		}

		public static Icon GetDotDotDotIcon()
		{
			using (Bitmap bitmap = GetDotDotDotBitmap())
			{
				return ToIcon(bitmap);
			}
		}

		/// <summary>The image of the drop-down button: a small arrow pointing down.</summary>
		public static Icon GetArrowIcon()
		{
			using (Bitmap bitmap = new Bitmap(ImageSize, ImageSize))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(Color.Transparent);
					graphics.SmoothingMode = SmoothingMode.None;
					graphics.FillPolygon(Brushes.Black, new[] { new Point(4, 6), new Point(12, 6), new Point(8, 10) });
				}
				return ToIcon(bitmap);
			}
		}

		private static Icon ToIcon(Bitmap bitmap)
		{
			IntPtr handle = bitmap.GetHicon();
			using (Icon icon = Icon.FromHandle(handle))
			{
				return (Icon)icon.Clone();
			}
		}
	}
}
