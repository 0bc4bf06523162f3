/*
 * Paints column header cells. OnPaint resets the light bars and sets fixed theme borders, then
 * creates a fresh Graphics on the grid image translated to the cell's origin. It fills the
 * background and borders and, for a sorted column, draws the ascending or descending image at the
 * right and narrows the usable width by 16. It draws the caption, then clips and translates the
 * Graphics to the usable rectangle before returning it to the caller.
 */
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies
{
	public class UtahColumnHeaderPainter : CellPainter
	{
		#region Private Members

		private Image				ascOrderImage;
		private Image				descOrderImage;
		private const int			sortShapeWidth = 16;
		private const int			sortShapeHeight = 16;
		/// <summary>
		/// Updated only by the SortShapeRect getter, and only while the column is sorted.
		/// </summary>
		protected Rectangle			sortShapeRect=new Rectangle(0,0,0,0);
		/// <summary>
		/// Fill color for the area inside the borders, initialized from the theme header
		/// background.
		/// </summary>
		private Color				cellBackColor=Color.Empty;

		#endregion

		#region Constructors

		public UtahColumnHeaderPainter()
		{
			// Both sort images are loaded from the Grid type's resources when the painter is
			// constructed.
			System.Resources.ResourceManager restext = new System.Resources.ResourceManager(typeof(Grid));
			ascOrderImage = (Image)restext.GetObject("Grid.SortAscOrder");
			descOrderImage= (Image)restext.GetObject("Grid.SortDescOrder");
			InitilizeDefaults();
		}

		#endregion

		#region Private Methods

		private void InitilizeDefaults()
		{
			cellBackColor=Theme.Colors.GridColumnHeaderBackground;
			// Captions are left-aligned, vertically centered, kept on one line and not trimmed.
			StringFormat.Alignment = StringAlignment.Near;	
			StringFormat.LineAlignment = StringAlignment.Center;
			StringFormat.FormatFlags |= StringFormatFlags.NoWrap;
			StringFormat.Trimming = StringTrimming.None;
		}
		private int SortShapeWidth
		{
			get
			{
				return sortShapeWidth;
			}
		}
		private int SortShapeHeight
		{
			get
			{
				return sortShapeHeight;
			}
		}
		#endregion

        #region Public Properties

        public Color CellBackColor
        {
            get { return cellBackColor; }
            set { cellBackColor = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Fills the whole client area with BackColor, then the in-border area with cellBackColor.
        /// The right border is drawn as a 1-pixel line in the right border's color at width minus
        /// RightBorder.Width: for a width of 100 and the 3-pixel border, the line is at x = 97.
        /// </summary>
        protected  void DrawBackColorAndBorderLines()
		{
			// For a height of 20 and a 1-pixel lower border: 20 - (1+1)/2 = 19.
			int rect_LowerBorder=clientRectangle.Height	-(LowerBorder.Width+1)/2;
			int rect_Leftborder	=LeftBorder.Width/2;
			int rect_UpperBorder=UpperBorder.Width/2;
			int rect_Height		=clientRectangle.Height;
			int rect_Width		=clientRectangle.Width;

			StockSolidBrush	.Color	=	BackColor;
			graphics.FillRectangle (StockSolidBrush	,ClientRectangle);
			
			StockSolidBrush	.Color	=	cellBackColor;
			graphics.FillRectangle (StockSolidBrush	,InBorderRectangle);

			
			BorderAttribute BothSidesRightBorder = new BorderAttribute();
			BothSidesRightBorder.Color		= RightBorder.Color;
			BothSidesRightBorder.LineStyle	= RightBorder.LineStyle;
			BothSidesRightBorder.Width		= 1;

			DrawBorderLine (LeftBorder		,rect_Leftborder-1,UpperBorder.Width,rect_Leftborder-1			,rect_Height-LowerBorder.Width-1	);
			DrawBorderLine (BothSidesRightBorder, rect_Width-(RightBorder.Width)									,UpperBorder.Width,rect_Width-(RightBorder.Width)								,rect_Height-LowerBorder.Width		);
			DrawBorderLine (LowerBorder		, -1							,rect_LowerBorder,rect_Width-(RightBorder.Width)	+1						,rect_LowerBorder					);
			DrawBorderLine (UpperBorder		, 0								,rect_UpperBorder,rect_Width+1						,rect_UpperBorder					);
		}

		/// <summary>
		/// The right border takes the header background color and is 3 pixels wide; the other three
		/// are 1-pixel dark lines.
		/// </summary>
		private void SetBorderLinesAndColors()
		{
			UpperBorder.Color		= Theme.Colors.GridBorderDark;
			UpperBorder.Width		= 1;
			UpperBorder.LineStyle	= LineStyles.Normal;

			LeftBorder.Color		= Theme.Colors.GridBorderDark;
			LeftBorder.Width		= 1;
			LeftBorder.LineStyle	= LineStyles.Normal;

			RightBorder.Color		= Theme.Colors.GridColumnHeaderBackground;
			RightBorder.Width		= 3;
			RightBorder.LineStyle	= LineStyles.Normal;

			LowerBorder.Color		= Theme.Colors.GridBorderDark;
			LowerBorder.Width		= 1;
			LowerBorder.LineStyle	= LineStyles.Normal;
		}

		private void SetLightBar()
		{
			LeftLightBar			= false	;
			TopLightBar				= false	;
		}

		/// <summary>
		/// Draws the painter's cell string, anti-aliased and in the painter's ForeColor, into a
		/// rectangle of the usable size at (0,0) of the current transform.
		/// </summary>
		protected override void DrawCenterArea()
		{
			string cellContent = AssociatedCell.Painter.GetCellString(graphics,ReadCellDataToString());
			StockSolidBrush.Color = AssociatedCell.Painter.ForeColor;
			graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			graphics.DrawString(cellContent, Font, StockSolidBrush, new Rectangle(0, 0, UsableRectangle.Width, UsableRectangle.Height),StringFormat);
		}

		public override Graphics OnPaint(object sender, CellPaintEventArgs e)
		{
			AssociatedCell = (Cell)sender;

			SetLightBar();
			SetBorderLinesAndColors();
			
			InitializeRectangles(e.CellRectangle);

			// Disposes the Graphics from the previous paint before creating a new one on this
			// paint's grid image.
			if (graphics != null)
			{
				graphics.Dispose();
			}
			this.graphics = Graphics.FromImage(e.GridImage);
			graphics.TranslateTransform(e.CellRectangle.Location .X, e.CellRectangle.Location .Y);

			DrawBackColorAndBorderLines();

			if(AssociatedCell.AssociatedColumn.SortOrder!=Column.ColumnSortOrder.None)
			{
				// The width shrinks before SortShapeRect is read, so the shape sits at the right
				// edge of the narrowed area. For usable X = 2 and width 100, the width becomes 84
				// and the shape starts at x = 2 + 84 - 1 = 85.
				usableRectangle.Width-=SortShapeWidth;
				Point	DrawPoint = new Point(SortShapeRect.Left, SortShapeRect.Top-1);
				
				if(AssociatedCell.AssociatedColumn.SortOrder==Column.ColumnSortOrder.Descending)
				{			
					graphics.DrawImage(descOrderImage,DrawPoint);
				}
				else
				{
					graphics.DrawImage(ascOrderImage,DrawPoint);
				}
			}
			DrawCenterArea();
			graphics.SetClip(usableRectangle);
			graphics.TranslateTransform(usableRectangle.Location .X, usableRectangle.Y);
			DisposeStockObjects();
			return graphics;
		}
		/// <summary>
		/// Recomputed only for a sorted column; otherwise it returns the last stored rectangle,
		/// which starts out empty.
		/// </summary>
		public Rectangle SortShapeRect
		{
			get
			{
				if(AssociatedCell.AssociatedColumn.SortOrder!=Column.ColumnSortOrder.None)
				{
					Point location = new Point(UsableRectangle.Right-1, UsableRectangle.Top);
					Size size = new Size(SortShapeWidth, SortShapeHeight);
					sortShapeRect.Location=location;
					sortShapeRect.Size=size;
				}
				return sortShapeRect;
			}
		}
		#endregion
	}
}
