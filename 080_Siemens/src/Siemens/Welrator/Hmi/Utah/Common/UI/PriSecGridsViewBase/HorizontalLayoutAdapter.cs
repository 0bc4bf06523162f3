/*
 * Lays out a beamer column on the left, with the primary grid above the secondary grid to its
 * right, and aims the beam from a point on the primary grid to the secondary grid's label.
 * SetControlRefereces must run first, since both methods use the referenced grids and view.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.PriSecGridsViewBase
{
    class HorizontalLayoutAdapter : LayoutAdapterBase, ILayoutAdapter
	{
		/// <summary>
		/// Fixed pixel sizes, with PrimaryGrid a percentage of the available height.
		/// </summary>
		private struct Layout
		{
			public static int Offset = 3;
			public static int PrimaryGrid = 50;
			public static int SecondaryGrid = 100 - PrimaryGrid;
			public static int Gap = 20;
			public static int Beamer = 20;
		}
		private HorizontalBeamerControl beamercontrol;
        public HorizontalLayoutAdapter()
		{
			beamercontrol = new HorizontalBeamerControl();
		}

		public Control BeamerControl
		{
			get
			{
				return beamercontrol;
			}
		}


		/// <summary>
		/// Example with width 400 and height 300: 374 pixels of width and 277 of height remain, the
		/// beamer starts at x+3 and is 20 by 277, the primary grid starts at x+23 and is 138 high
		/// (277*50/100, truncated), and the secondary grid top is y+158.
		/// </summary>
		public void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified, bool NoViewData)
		{
			int resultantWidth = width - 2 * HorizontalLayoutAdapter.Layout.Offset - HorizontalLayoutAdapter.Layout.Beamer;
			int resultantHeight = height - HorizontalLayoutAdapter.Layout.Offset - HorizontalLayoutAdapter.Layout.Gap;
			// beamer control
			this.beamercontrol.Left = x + HorizontalLayoutAdapter.Layout.Offset;
			this.beamercontrol.Top = y;
			this.beamercontrol.Width = HorizontalLayoutAdapter.Layout.Beamer;
			this.beamercontrol.Height = resultantHeight;

			// primary grid control
			this.PrimaryGridBase.Left = this.beamercontrol.Right;
			this.PrimaryGridBase.Top = y;
			this.PrimaryGridBase.Height = resultantHeight * HorizontalLayoutAdapter.Layout.PrimaryGrid / 100;
			this.PrimaryGridBase.Width = resultantWidth;
			// Secondary grid Control
			this.SecondaryGridBase.Left = this.beamercontrol.Right;
			this.SecondaryGridBase.Top = this.PrimaryGridBase.Bottom + HorizontalLayoutAdapter.Layout.Gap;
			this.SecondaryGridBase.Width = resultantWidth;
		}

        /// <summary>
        /// BeamOrigin is a y coordinate in the view's client space; both ends are converted to
        /// screen coordinates before the beamer control gets them.
        /// </summary>
        public void SetBeamer(int BeamOrigin)
		{
			Point[] beamPoints = new Point[2];
			// begin point for beamer line
			// sorry this is hardcoded
			beamPoints[0] = this.PriSecGridsViewBase.PointToScreen(new Point(this.PrimaryGridBase.Left, BeamOrigin));

			// endpoint for beam
			// sorry this is hardcoded
			beamPoints[1] = this.PriSecGridsViewBase.PointToScreen(new Point(this.SecondaryGridBase.Left, this.SecondaryGridBase.Top + this.SecondaryGridBase.Label.Height / 2));

			beamercontrol.BeamPoints = beamPoints;
		}
    }
}
