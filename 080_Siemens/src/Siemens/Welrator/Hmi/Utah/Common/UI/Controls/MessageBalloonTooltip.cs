using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.CommCtrl;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// A balloon with a message that points at a rectangle of a control (e.g. a cell of a grid), at
	/// the corner the alignment names.
	/// </summary>
	public class MessageBalloonTooltip : BalloonTooltipCore
	{
		private readonly System.Windows.Forms.ToolTip balloon = new System.Windows.Forms.ToolTip { IsBalloon = true };

		public MessageBalloonTooltip(Control parent, Rectangle tooltipRect)
			: base(parent)
		{
			this.TooltipRect = tooltipRect;
		}

		public BalloonAlignment Alignment { get; set; }

		/// <summary>True: the rectangle is taken as it is; false: it is moved to the control's origin.</summary>
		public bool UseAbsolutePositioning { get; set; }

		public Rectangle TooltipRect { get; set; }

		public void Show()
		{
			this.balloon.ToolTipTitle = this.Title ?? string.Empty;
			this.balloon.ToolTipIcon = this.TooltipIcon == TooltipIcon.Error ? ToolTipIcon.Error
				: this.TooltipIcon == TooltipIcon.Warning ? ToolTipIcon.Warning
				: this.TooltipIcon == TooltipIcon.Info ? ToolTipIcon.Info : ToolTipIcon.None;
			Rectangle rect = this.UseAbsolutePositioning ? this.TooltipRect : new Rectangle(Point.Empty, this.TooltipRect.Size);
			Point at;
			switch (this.Alignment)
			{
				case BalloonAlignment.TopLeft: at = new Point(rect.Left, rect.Top); break;
				case BalloonAlignment.TopMiddle: at = new Point(rect.Left + rect.Width / 2, rect.Top); break;
				case BalloonAlignment.TopRight: at = new Point(rect.Right, rect.Top); break;
				case BalloonAlignment.LeftMiddle: at = new Point(rect.Left, rect.Top + rect.Height / 2); break;
				case BalloonAlignment.RightMiddle: at = new Point(rect.Right, rect.Top + rect.Height / 2); break;
				case BalloonAlignment.BottomLeft: at = new Point(rect.Left, rect.Bottom); break;
				case BalloonAlignment.BottomMiddle: at = new Point(rect.Left + rect.Width / 2, rect.Bottom); break;
				default: at = new Point(rect.Right, rect.Bottom); break;
			}
			if (this.ParentControl != null)
			{
				this.balloon.Show(this.Text ?? string.Empty, this.ParentControl, at);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.balloon.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
