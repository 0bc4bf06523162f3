using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
	/// <summary>
	/// The button of a type control that opens the value's editor: dots for a dialog, an arrow for a
	/// drop-down or a list, or the image of the resource the value names.
	/// </summary>
	public class TypeControlOpenEditorButton : Button
	{
		private static Icon iconDotDot;
		private static Icon iconArrow;
		private readonly UITypeControlBase owner;
		private OpenEditorButtonStyle editorButtonStyle;

		public TypeControlOpenEditorButton(UITypeControlBase owner)
		{
			this.owner = owner;
			this.FlatStyle = FlatStyle.Standard;
			this.Width = SystemInformation.VerticalScrollBarWidth;
			this.TabStop = false;
		}

		/// <summary>The three dots of a button that opens a dialog.</summary>
		public static Icon IconDotDot
		{
			get { return iconDotDot ?? (iconDotDot = MakeIcon(false)); }
		}

		/// <summary>The arrow of a button that drops a list down.</summary>
		public static Icon IconArrow
		{
			get { return iconArrow ?? (iconArrow = MakeIcon(true)); }
		}

		/// <summary>The type whose resources hold the custom image.</summary>
		public Type CustomResourceType { get; set; }

		/// <summary>The resource id of the custom image.</summary>
		public string CustomResourceButton { get; set; }

		/// <summary>False where a click must not open the editor (the button only shows).</summary>
		public bool UserCanSelect { get; set; } = true;

		public OpenEditorButtonStyle EditorButtonStyle
		{
			get { return this.editorButtonStyle; }
			set
			{
				this.editorButtonStyle = value;
				this.Visible = value != OpenEditorButtonStyle.None;
				this.Image = this.StyleImage();
			}
		}

		/// <summary>Paints a button with the icon in the middle of the rectangle.</summary>
		public static void PaintControl(Graphics g, Bitmap icon, Rectangle rectangle, Color backColor, bool pressed)
		{
			using (Brush brush = new SolidBrush(backColor))
			{
				g.FillRectangle(brush, rectangle);
			}
			ControlPaint.DrawBorder3D(g, rectangle, pressed ? Border3DStyle.Sunken : Border3DStyle.Raised);
			if (icon != null)
			{
				g.DrawImage(icon, rectangle.Left + (rectangle.Width - icon.Width) / 2, rectangle.Top + (rectangle.Height - icon.Height) / 2);
			}
		}

		private readonly Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TestInfoHolder testInfoHolder = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TestInfoHolder();

		public void SetAutotestInfo(string info)
		{
			this.testInfoHolder.TestInfoText = info;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			this.testInfoHolder.Handle = this.Handle;
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			this.testInfoHolder.Handle = IntPtr.Zero;
			base.OnHandleDestroyed(e);
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (this.UserCanSelect)
			{
				this.owner.DoButtonClick();
			}
		}

		private Image StyleImage()
		{
			switch (this.editorButtonStyle)
			{
				case OpenEditorButtonStyle.Modal:
					return IconDotDot.ToBitmap();
				case OpenEditorButtonStyle.DropDown:
				case OpenEditorButtonStyle.Enum:
					return IconArrow.ToBitmap();
				case OpenEditorButtonStyle.Custom:
					if (this.CustomResourceType != null && !string.IsNullOrEmpty(this.CustomResourceButton))
					{
						object resource = new ResourceManager(this.CustomResourceType).GetObject(this.CustomResourceButton);
						return resource is Icon icon ? icon.ToBitmap() : resource as Image;
					}
					return IconDotDot.ToBitmap();
				default:
					return null;
			}
		}

		private static Icon MakeIcon(bool arrow)
		{
			using (Bitmap bitmap = new Bitmap(16, 16))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					if (arrow)
					{
						g.FillPolygon(Brushes.Black, new[] { new Point(4, 6), new Point(12, 6), new Point(8, 10) });
					}
					else
					{
						for (int x = 3; x <= 11; x += 4)
						{
							g.FillRectangle(Brushes.Black, x, 10, 2, 2);
						}
					}
				}
				return Icon.FromHandle(bitmap.GetHicon());
			}
		}
	}
}
