/*
 * Places the primary grid, a beamer column and the secondary grid side by side from left to right,
 * splitting the width that remains after offsets and beamer by a percentage ratio. SetBeamer aims
 * the beam from the primary grid's right edge to the secondary grid's label, and MoveRightGrid
 * centres the secondary grid vertically on the beam origin within the primary grid's span.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.PriSecGridsViewBase
{
    public class VerticalLayoutAdapter : LayoutAdapterBase, ILayoutAdapter
	{
		#region Layout

		/// <summary>
		/// Pixel offset and beamer width, plus the primary and secondary shares in percent, which
		/// always add up to 100; a ratio of 30 gives 30 and 70.
		/// </summary>
		protected class Layout
		{
			public int offset;
			public int primaryGrid;
			public int secondaryGrid;
			public int beamer;
			public Layout()
			{
				offset = 3;
				beamer = 40;
				primaryGrid = 50;
				secondaryGrid = 100 - primaryGrid;
			}
			public Layout(int primaryGridRatio)
			{
				offset = 3;
				beamer = 40;
				primaryGrid = primaryGridRatio;
				secondaryGrid = 100 - primaryGrid;
			}
		}
		#endregion

		private VerticalBeamerControl beamercontrol;
		private VerticalLayoutAdapter.Layout layout;

		public VerticalLayoutAdapter()
		{
			beamercontrol = new VerticalBeamerControl();
			layout = new VerticalLayoutAdapter.Layout();
		}

        public VerticalLayoutAdapter(int primaryWidthRatio)
		{
			beamercontrol = new VerticalBeamerControl();
			layout = new VerticalLayoutAdapter.Layout(primaryWidthRatio);
		}

		public Control BeamerControl
		{
			get
			{
				return beamercontrol;
			}
		}


		/// <summary>
		/// Example at x 0 with width 500, height 400 and the default ratio: 454 pixels remain, the
		/// primary grid spans 3 to 230 and is 397 high, the beamer spans 230 to 270, and the
		/// secondary grid spans 270 to 497. Integer division can lose a pixel: ratio 30 gives
		/// widths 136 and 317.
		/// </summary>
		public virtual void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified, bool noViewData)
		{
			int beamerLeftOffset = layout.offset;
			int beamerTopOffset = layout.offset;
			int restTotalWidth = width - 2 * beamerLeftOffset - layout.beamer;
			// primary grid control
			PrimaryGridBase.Left = x + beamerLeftOffset ;
			PrimaryGridBase.Top = y;
			PrimaryGridBase.Width = restTotalWidth * layout.primaryGrid / 100;
			PrimaryGridBase.Height = height - beamerTopOffset;
			// beamer control
			beamercontrol.Left = PrimaryGridBase.Right;
			beamercontrol.Top = PrimaryGridBase.Top;
			beamercontrol.Width = layout.beamer;
			beamercontrol.Height = PrimaryGridBase.Height;

			// Secondary grid Control
			SecondaryGridBase.Left = beamercontrol.Right;
			SecondaryGridBase.Width = restTotalWidth * layout.secondaryGrid / 100;

			SecondaryGridBase.Top = this.PrimaryGridBase.Top;
			if (noViewData == true)
				this.SecondaryGridBase.Top = this.PrimaryGridBase.Top;


		}

        /// <summary>
        /// Both ends are converted from the view's client coordinates to screen coordinates.
        /// </summary>
        public void SetBeamer(int beamOrigin)
		{
			Point[] beamPoints = new Point[2];
			// begin point for beamer line
			// sorry this is hardcoded
			beamPoints[0] = this.PriSecGridsViewBase.PointToScreen(new Point(this.PrimaryGridBase.Right, beamOrigin));

			// endpoint for beam
			// sorry this is hardcoded
			beamPoints[1] = this.PriSecGridsViewBase.PointToScreen(new Point(this.SecondaryGridBase.Left, this.SecondaryGridBase.Top + this.SecondaryGridBase.Label.Height / 2));

			beamercontrol.BeamPoints = beamPoints;
		}

		/// <summary>
		/// With the primary grid from 0 to 397 and a secondary grid 100 high, origin 200 gives top
		/// 150, origin 30 clamps to top 0 and origin 380 to top 297. A grid at least as tall as the
		/// view height minus the offset is top-aligned; exceptions are logged.
		/// </summary>
		private void MoveRightGrid(int BeamOrigin)
		{
			try
			{
				//if the grid is smaller than the window-height
				int DesktopHeight = this.PriSecGridsViewBase.Height - this.layout.offset;
				if (this.SecondaryGridBase.Height < DesktopHeight)
				{
					//check if the grid is completly visible
					int TempTopCoord = BeamOrigin - (this.SecondaryGridBase.Height / 2);
					int TempBottomCoord = BeamOrigin + (this.SecondaryGridBase.Height / 2);
					if ((TempTopCoord < this.PrimaryGridBase.Top) || (TempBottomCoord > this.PrimaryGridBase.Bottom))
					{
						//if not move it up / down
						if (TempTopCoord < this.PrimaryGridBase.Top)
						{
							this.SecondaryGridBase.Top = this.PrimaryGridBase.Top;
						}
						else if (TempBottomCoord > this.PrimaryGridBase.Bottom)
						{
							this.SecondaryGridBase.Top = (this.PrimaryGridBase.Bottom - this.SecondaryGridBase.Height);
						}
					}
					else
					{
						this.SecondaryGridBase.Top = TempTopCoord;
					}
				}
				else
				{
					this.SecondaryGridBase.Top = this.PrimaryGridBase.Top;
				}
			}
			catch (Exception ex)
			{
				PriSecGridsViewBaseDebug.LogException(this, ex);
			}
		}
    }
}
