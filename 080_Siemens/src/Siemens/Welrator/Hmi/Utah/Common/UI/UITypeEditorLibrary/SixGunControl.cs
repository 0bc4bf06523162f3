/*
 * Builds a colour picker from two stacked panels. The upper panel shows either a 127-cell
 * hexagonal palette generated from HSL values or, when the count passed in is 256, a 16×16 grid of
 * the caller's palette. The lower panel holds 17 grey hexagons running from black to white. The
 * constructor computes cell geometry into point or rectangle lists, paints each cell once into a
 * bitmap used as the panel background, and records each cell's colour in an array with the same
 * index. Clicks hit-test those lists, store the picked index and raise ColorChanged, while Paint
 * only outlines the selected cell over the background.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	public class SixGunControl : Control
	{
		public event ColorChangedEventHandler ColorChanged;
		/// <summary>
		/// Vertex arrays of the hexagon cells, six points each, ordered top, upper right, lower
		/// right, bottom, lower left, upper left. List index i matches sixGunColors[i] and the
		/// index returned by Contain6.
		/// </summary>
		private ArrayList listPoint;
		/// <summary>
		/// Same layout for the grey cells. Index 0 is the large black hexagon at the left and the
		/// last entry is the large white one at the right, matching sixGunColorsBW.
		/// </summary>
		private ArrayList listPointBW;
		/// <summary>
		/// Scratch slot for the array being built or drawn; every cell gets a newly allocated
		/// array, so list entries never share one.
		/// </summary>
		private Point[] myPoint;
		private Point[] myPointBW;
		/// <summary>
		/// Cell geometry: side is the vertical edge of a hexagon or the edge of a grid square,
		/// halfx is half the hexagon width, and halfy is the rise of a slanted edge. In grid mode
		/// halfy doubles as the gap between squares.
		/// </summary>
		private int side;
		private int halfx;
		private int halfy;
		private Color[] sixGunColors;
		private Color[] sixGunColorsBW;
		/// <summary>
		/// Selected cell in the upper panel, or -1. In grid mode it indexes rect256 and
		/// colorPalette; otherwise it indexes listPoint and sixGunColors.
		/// </summary>
		private int selColorIdx;
		/// <summary>
		/// Selected grey cell, or -1. The Color setter and both click handlers reset the other
		/// index, so at most one outline is drawn.
		/// </summary>
		private int selBWColorIdx;
		private Color color;
		private Image sixGunImage;
		private Image sixGunImageBW;
		private Panel sixGunPanelBW;
		private Panel sixGunPanel;
		private Color[] colorPalette;
		public Color[] ColorPalette { get { return colorPalette; } }
		/// <summary>
		/// A value of 256 selects the rectangular grid fed from colorPalette; any other value
		/// selects the generated hexagon palette.
		/// </summary>
		private int nColors;
		/// <summary>
		/// Grid squares for the 256 mode, stored as boxed Rectangle values in column-major order.
		/// </summary>
		private ArrayList rect256;

		/// <summary>
		/// Initializes a new instance of the <see cref="SixGunControl"/> class.
		/// </summary>
		public SixGunControl(int numColors, Color[] MyColorPalette, Color selColor)
		{
			// Any exception while building is logged and swallowed, which can leave the control
			// without some images, handlers or child panels.
			try
			{
				colorPalette = MyColorPalette;
				nColors = numColors;
				this.selColorIdx = -1;
				this.selBWColorIdx = -1;
				this.sixGunPanel = new Panel();
				this.sixGunPanelBW = new Panel();
				this.sixGunPanelBW.BackColor = Color.LightBlue;
				this.sixGunPanel.BackColor = Color.White;
                this.listPoint = new System.Collections.ArrayList();
                this.listPointBW = new System.Collections.ArrayList();
                // The geometry fields must be set before the Initialize call that reads them, and
                // the Draw call needs the lists that Initialize filled.
                if (nColors == 256)
                {
                    this.side = 10;
                    this.halfx = 5;
                    this.halfy = 2;
                    this.Initialize256RectCells(16, 16);
                    this.Draw256RectGrid();
                }
                else
                {
                    this.side = 8;
                    this.halfx = 7;
                    this.halfy = 4;
                    this.InitializeSixGunCells();
                    this.DrawSixGuns();
                }
                // Both modes share these handlers, which branch on nColors.
                this.sixGunPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SixGunPanel_MouseDown);
                this.sixGunPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.SixGunPanel_Paint);
				this.sixGunPanel.Layout += new LayoutEventHandler(this.SixGunPanel_Layout);
				
				// Reset to the hexagon sizes because the grey row always uses them, even after
				// grid mode set 10, 5 and 2. rect256 is already built, so its 10-pixel squares are
				// unaffected.
				this.side = 8;
				this.halfx = 7;
				this.halfy = 4;
				this.InitializeBlackAndWhite();
				this.DrawSixGunsBW();
				// Panels take their size from their bitmaps (200×200 and 240×60), which the Draw
				// calls above must already have assigned.
				this.sixGunPanel.Width = this.sixGunPanel.BackgroundImage.Width;
				this.sixGunPanel.Height = this.sixGunPanel.BackgroundImage.Height;
				this.sixGunPanelBW.Width = this.sixGunPanelBW.BackgroundImage.Width;
				this.sixGunPanelBW.Height = this.sixGunPanelBW.BackgroundImage.Height;
				this.sixGunPanelBW.Paint += new PaintEventHandler(this.SixGunPanelBW_Paint);
				this.sixGunPanelBW.MouseDown += new MouseEventHandler(this.SixGunPanelBW_MouseDown);
				this.sixGunPanelBW.Layout += new LayoutEventHandler(this.SixGunPanelBW_Layout);
				// Places the grey panel directly below the upper one.
				this.sixGunPanelBW.Location = new Point(0, this.sixGunPanel.Height);
				
				this.Controls.AddRange(new Control[] { this.sixGunPanel, this.sixGunPanelBW });

				// Set last so the palette arrays exist when the setter searches them; the setter
				// also invalidates both panels.
				this.Color = selColor;
				this.sixGunPanel.Invalidate();
				this.sixGunPanelBW.Invalidate();
			}
			catch (System.Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
			
		}
		
		/// <summary>
		/// Gets or sets the color.
		/// </summary>
		/// <value>The color.</value>
		public Color Color
		{
			// Grey colours (R = G = B) are looked up only among the grey cells, even in grid mode.
			// Other colours are looked up in colorPalette in 256 mode and in sixGunColors
			// otherwise. The index comes from ColorDialog.GetPaletteIndex, and setting Color does
			// not raise ColorChanged.
			set
			{
				this.color = value;
				if (this.color.R == this.color.G && this.color.G == this.color.B)
				{
					this.selColorIdx = -1;
					this.selBWColorIdx = -1;
					if (this.sixGunColorsBW != null)
						this.selBWColorIdx = ColorDialog.GetPaletteIndex(this.sixGunColorsBW, this.color);
				}
                else if (nColors == 256)
                {
                    this.selColorIdx = -1;
                    this.selBWColorIdx = -1;
                    if (this.colorPalette != null)
                        this.selColorIdx = ColorDialog.GetPaletteIndex(this.colorPalette, this.color);
                }
                else
                {
                    this.selColorIdx = -1;
					this.selBWColorIdx = -1;
					if (this.sixGunColors != null)
						this.selColorIdx = ColorDialog.GetPaletteIndex(this.sixGunColors, this.color);
				}
				if (this.sixGunPanel != null)
					this.sixGunPanel.Invalidate();
				if (this.sixGunPanelBW != null)
					this.sixGunPanelBW.Invalidate();
			}
			get{return this.color;}
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		/// <filterpriority>1</filterpriority>
		protected override void Dispose(bool disposing)
		{
			// Unhooks the panel handlers and frees both bitmaps. The panels are child controls, so
			// base.Dispose disposes them.
			if (disposing)
			{
                if (this.sixGunPanel != null)
                {
                    this.sixGunPanel.MouseDown -= new MouseEventHandler(this.SixGunPanel_MouseDown);
                    this.sixGunPanel.Paint -= new PaintEventHandler(this.SixGunPanel_Paint);
                    this.sixGunPanel.Layout -= new LayoutEventHandler(this.SixGunPanel_Layout);
                }
                if (this.sixGunPanelBW != null)
                {
                    this.sixGunPanelBW.Paint -= new PaintEventHandler(this.SixGunPanelBW_Paint);
                    this.sixGunPanelBW.MouseDown -= new MouseEventHandler(this.SixGunPanelBW_MouseDown);
                    this.sixGunPanelBW.Layout -= new LayoutEventHandler(this.SixGunPanelBW_Layout);
                }
                if (this.sixGunImage != null)
                    this.sixGunImage.Dispose();
                if (this.sixGunImageBW != null)
                    this.sixGunImageBW.Dispose();
            }
			
			
			base.Dispose(disposing);
		}

		/// <summary>
		/// Raises ColorChanged synchronously; with no subscribers nothing happens.
		/// </summary>
		private void OnColorChanged(ColorChangedEventArgs e)
		{
			if (this.ColorChanged != null)
				this.ColorChanged(this, e);
		}

		/// <summary>
		/// Takes HSL on a 0–240 scale, dividing hue by 239 and saturation and luminance by 240.
		/// Example: (0, 240, 120) becomes (0, 1, 0.5). HSLToRgb then gives M2 = 1 and M1 = 0, and
		/// red samples hue 1/3, which yields 255, so the result is (255, 0, 0).
		/// </summary>
		private Color HslRangeToRgb(double H, double S, double L)
		{
			int range = 240;
			return this.HSLToRgb(H / (range - 1), S / range, L / range);
		}

		/// <summary>
		/// HSL to RGB on 0–1 inputs. Zero saturation gives a grey of round(255·L). Otherwise M2 and
		/// M1 bound the channel range, and the three channels sample the hue a third of a turn
		/// apart.
		/// </summary>
		private Color HSLToRgb(double H, double S, double L)
		{
			double R, G, B;
			if (S == 0)
			{
				R = Math.Round(255.0 * L);
				G = R;
				B = R;
			}
			else
			{
				double M1, M2;
				if (L <= 0.5)
					M2 = L * (1.0 + S);
				else
					M2 = L + S - L * S;

				M1 = 2.0 * L - M2;
				R = this.HueToColorValue(H + 1.0 / 3.0, M1, M2);
				G = this.HueToColorValue(H, M1, M2);
				B = this.HueToColorValue(H - 1.0 / 3.0, M1, M2);
			}
			// Channels are already rounded values in 0–255 for inputs in 0–1, so the conversion
			// only changes the type.
			return Color.FromArgb(Convert.ToInt32(R), Convert.ToInt32(G), Convert.ToInt32(B));
		}

		/// <summary>
		/// Wraps the hue once into 0–1, then returns a piecewise-linear value. It rises from M1 to
		/// M2 over the first sixth, stays at M2 up to one half, falls back to M1 by two thirds and
		/// stays at M1 after that. The value is scaled and rounded to 0–255.
		/// </summary>
		private double HueToColorValue(double Hue, double M1, double M2)
		{
			if (Hue < 0.0)
				Hue = Hue + 1.0;

			else if (Hue > 1.0)
				Hue = Hue - 1.0;

			double V;
			if (6.0 * Hue < 1.0)
				V = M1 + (M2 - M1) * Hue * 6.0;

			else if (2.0 * Hue < 1.0)
				V = M2;

			else if (3.0 * Hue < 2.0)
				V = M1 + (M2 - M1) * (2.0 / 3.0 - Hue) * 6.0;

			else
				V = M1;

			return Math.Round(255.0 * V);
		}

		/// <summary>
		/// Builds 17 grey cells. Two honeycomb rows hold 8 and 7 hexagons, the second row shifted
		/// right by halfx and down by halfy + side = 12. Two double-size hexagons are then inserted
		/// at the front and appended at the end.
		/// </summary>
		private void InitializeBlackAndWhite()
		{
			int anz = 8;
			int myCol = 0;
			int myRow = 0;
			for (int j = 0; j < 2; j++)
			{
				// With halfx 7, the first row's first centre is at x = 45 + 14 = 59 and the second
				// row's at 52 + 14 = 66, so second-row cells sit between those above.
				myCol = 45 + halfx * j;
				myRow = myRow + halfy + side;
				for (int i = 0; i < anz; i++)
				{
					this.myPointBW = new Point[6];
					myCol = myCol + halfx * 2;
					this.myPointBW[0] = new Point(myCol, myRow);
					this.myPointBW[1] = new Point(myCol + halfx, myRow + halfy);
					this.myPointBW[2] = new Point(myCol + halfx, myRow + side + halfy);
					this.myPointBW[3] = new Point(myCol, myRow + side + 2 * halfy);
					this.myPointBW[4] = new Point(myCol - halfx, myRow + side + halfy);
					this.myPointBW[5] = new Point(myCol - halfx, myRow + halfy);
					this.listPointBW.Add(myPointBW);
				}
				anz--;
			}

			// Large cells: i = 0 gives centre x = -5 + 28 = 23 and i = 1 gives 23 + 28 + 140 =
			// 191, flanking the rows. Their bottom vertex at 10 + 16 + 16 = 42 fits inside the
			// 60-pixel bitmap.
			myCol = -5;
			myRow = 10;
			for (int i = 0; i < 2; i++)
			{
				this.myPointBW = new Point[6];
				myCol = myCol + 2 * halfx * 2 + i * 140;
				this.myPointBW[0] = new Point(myCol, myRow);
				this.myPointBW[1] = new Point(myCol + 2 * halfx, myRow + 2 * halfy);
				this.myPointBW[2] = new Point(myCol + 2 * halfx, myRow + 2 * side + 2 * halfy);
				this.myPointBW[3] = new Point(myCol, myRow + 2 * side + 2 * halfy * 2);
				this.myPointBW[4] = new Point(myCol - 2 * halfx, myRow + 2 * side + 2 * halfy);
				this.myPointBW[5] = new Point(myCol - 2 * halfx, myRow + 2 * halfy);
				
				if (i == 0)
					this.listPointBW.Insert(0, myPointBW);
				else
					this.listPointBW.Add(myPointBW);
			}

		}
		
		/// <summary>
		/// Builds 127 hexagons as six triangular blocks of 28, 21, 21, 21, 21 and 15 cells. Each
		/// block starts from myCol and myRow as the previous block left them, so changing one block
		/// moves every later block. DrawSixGuns depends on these block sizes for its hue changes.
		/// </summary>
		private void InitializeSixGunCells()
		{
			// initialize list with cell-coordinates for the triangle
			int anz = 7;
			int myCol = 0;
			int myRow = 1;
			// Rows of 7 cells down to 1; each row starts halfx further right and halfy + side
			// lower, forming a triangle.
			for (int j = 0; j < 7; j++)
			{
				myCol = 49 + halfx * j;
				myRow = myRow + halfy + side;
				for (int i = 0; i < anz; i++)
				{
					this.myPoint = new Point[6];
					myCol = myCol + halfx * 2;
					this.myPoint[0] = new Point(myCol, myRow);
					this.myPoint[1] = new Point(myCol + halfx, myRow + halfy);
					this.myPoint[2] = new Point(myCol + halfx, myRow + side + halfy);
					this.myPoint[3] = new Point(myCol, myRow + side + 2 * halfy);
					this.myPoint[4] = new Point(myCol - halfx, myRow + side + halfy);
					this.myPoint[5] = new Point(myCol - halfx, myRow + halfy);
					this.listPoint.Add(myPoint);
				}
				anz--;
			}

			int storeCol = myCol;
			int storeRow = myRow;
			anz = 6;
			for (int j = 0; j < 6; j++)
			{
				myCol = storeCol + halfx * j;
				myRow = storeRow - (halfy + side) * j;
				for (int i = anz; i > 0; i--)
				{
					this.myPoint = new Point[6];
					myCol = myCol + halfx * 2;
					this.myPoint[0] = new Point(myCol, myRow);
					this.myPoint[1] = new Point(myCol + halfx, myRow + halfy);
					this.myPoint[2] = new Point(myCol + halfx, myRow + side + halfy);
					this.myPoint[3] = new Point(myCol, myRow + side + 2 * halfy);
					this.myPoint[4] = new Point(myCol - halfx, myRow + side + halfy);
					this.myPoint[5] = new Point(myCol - halfx, myRow + halfy);
					this.listPoint.Add(myPoint);
				}
				anz--;
			}

			storeCol = myCol + 3 * (2 * halfx);
			storeRow = myRow + 3 * (side + 2 * halfy) + 3 * (side);
			anz = 6;
			for (int j = 0; j < 6; j++)
			{
				myCol = storeCol - halfx * j;
				myRow = storeRow + (halfy + side) * j;
				for (int i = 0; i < anz; i++)
				{
					this.myPoint = new Point[6];
					myCol = myCol - halfx * 2;
					this.myPoint[0] = new Point(myCol, myRow);
					this.myPoint[1] = new Point(myCol + halfx, myRow + halfy);
					this.myPoint[2] = new Point(myCol + halfx, myRow + side + halfy);
					this.myPoint[3] = new Point(myCol, myRow + side + 2 * halfy);
					this.myPoint[4] = new Point(myCol - halfx, myRow + side + halfy);
					this.myPoint[5] = new Point(myCol - halfx, myRow + halfy);
					this.listPoint.Add(myPoint);
				}
				anz--;
			}

			storeCol = myCol;
			storeRow = myRow;
			anz = 6;
			for (int j = 0; j < 6; j++)
			{
				myCol = storeCol - halfx * j;
				myRow = storeRow - (halfy + side) * j;
				for (int i = 0; i < anz; i++)
				{
					this.myPoint = new Point[6];
					myCol = myCol - halfx * 2;
					this.myPoint[0] = new Point(myCol, myRow);
					this.myPoint[1] = new Point(myCol + halfx, myRow + halfy);
					this.myPoint[2] = new Point(myCol + halfx, myRow + side + halfy);
					this.myPoint[3] = new Point(myCol, myRow + side + 2 * halfy);
					this.myPoint[4] = new Point(myCol - halfx, myRow + side + halfy);
					this.myPoint[5] = new Point(myCol - halfx, myRow + halfy);
					this.listPoint.Add(myPoint);
				}
				anz--;
			}

			storeCol = myCol + halfx;
			storeRow = myRow - (halfy + side);
			anz = 6;
			for (int j = 0; j < 6; j++)
			{
				myCol = storeCol - halfx * j;
				myRow = storeRow + (halfy + side) * j;
				for (int i = 0; i < anz; i++)
				{
					this.myPoint = new Point[6];
					myCol = myCol - halfx * 2;
					this.myPoint[0] = new Point(myCol, myRow);
					this.myPoint[1] = new Point(myCol + halfx, myRow + halfy);
					this.myPoint[2] = new Point(myCol + halfx, myRow + side + halfy);
					this.myPoint[3] = new Point(myCol, myRow + side + 2 * halfy);
					this.myPoint[4] = new Point(myCol - halfx, myRow + side + halfy);
					this.myPoint[5] = new Point(myCol - halfx, myRow + halfy);
					this.listPoint.Add(myPoint);
				}
				anz--;
			}

			storeCol = myCol + 3 * (2 * halfx);
			storeRow = myRow - (3 * (side + 2 * halfy) + 3 * (side));
			// The last block has rows of 5 down to 1, bringing the total to 28 + 4·21 + 15 = 127.
			anz = 5;
			for (int j = 0; j < 5; j++)
			{
				myCol = storeCol - halfx * j;
				myRow = storeRow - (halfy + side) * j;
				for (int i = 0; i < anz; i++)
				{
					this.myPoint = new Point[6];
					myCol = myCol - halfx * 2;
					this.myPoint[0] = new Point(myCol, myRow);
					this.myPoint[1] = new Point(myCol + halfx, myRow + halfy);
					this.myPoint[2] = new Point(myCol + halfx, myRow + side + halfy);
					this.myPoint[3] = new Point(myCol, myRow + side + 2 * halfy);
					this.myPoint[4] = new Point(myCol - halfx, myRow + side + halfy);
					this.myPoint[5] = new Point(myCol - halfx, myRow + halfy);
					this.listPoint.Add(myPoint);
				}
				anz--;
			}
		}

        /// <summary>
        /// Lays out xDim × yDim squares column by column, so index = column·yDim + row. With side
        /// 10 and a step of side + halfy = 12, the 16th square ends at 5 + 15·12 + 10 = 195, inside
        /// the 200-pixel bitmap.
        /// </summary>
        private void Initialize256RectCells(int xDim, int yDim)
        {
            int myCol = 5;
            int myRow = 5;
            int startRow = myRow;
            this.rect256 = new ArrayList();
            for (int i = 0; i < xDim; i++)
            {
                for (int j = 0; j < yDim; j++)
                {
                    rect256.Add(new Rectangle(myCol, myRow, this.side, this.side));
                    
                    myRow = myRow + this.side + halfy;
                } 
                myRow = startRow;
                myCol = myCol + this.side + halfy;
            }
        }
        
        /// <summary>
        /// Fills squares only when colorPalette holds exactly one colour per square; otherwise the
        /// bitmap stays the plain Control colour.
        /// </summary>
        private void Draw256RectGrid()
        {
            this.sixGunImage = new Bitmap(200, 200, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

            Graphics graphics = Graphics.FromImage(this.sixGunImage);
            graphics.FillRectangle(SystemBrushes.Control, 0, 0, 200, 200);

            if ((this.rect256 != null) && (this.rect256.Count > 0) && (this.ColorPalette != null) && (this.ColorPalette.Length == this.rect256.Count))
            {
                for (int i = 0; i < this.rect256.Count; i++)
                {
                    System.Drawing.Brush myBrush = null;
                    try
                    {
                        myBrush = new SolidBrush(this.ColorPalette[i]);
                        graphics.FillRectangle(myBrush, (Rectangle)this.rect256[i]);
                    }
                    finally
                    {
                        if (myBrush != null)
                            myBrush.Dispose();
                    }
                }
            }

            graphics.Dispose();
            this.sixGunPanel.BackgroundImage = this.sixGunImage;
        }
        
		/// <summary>
		/// Colours cells in listPoint order using a running counter. Counts 1–28 use hue 0 with
		/// luminance 240 − lum, where lum grows by 8, so luminance runs from 240 down to 24.
		/// </summary>
		private void DrawSixGuns()
		{

			// initialize image in form of an equilateral triangle
			this.sixGunImage = new Bitmap(200, 200, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

			Graphics graphics = Graphics.FromImage(this.sixGunImage);
			graphics.FillRectangle(SystemBrushes.Control, 0, 0, 200, 200);

			// initialize list with Standard-Colors (Cardinal HSL)
			// Hue = 0, Saturation = 240, Luminate = 240 (Red)
			this.sixGunColors = new Color[this.listPoint.Count];
			double lum = 0;
			double hue = 0;
			int count = 0;
			for (int i = 0; i < this.listPoint.Count; i++)
			{
				this.myPoint = (Point[])this.listPoint[i];
				Brush myBrush = null;
				count++;
				// These counts are the first cells of blocks 2–6 (28 + 1, then every 21). Each
				// raises hue by 40 on the 0–240 scale and resets lum to 20.
				if (count == 29 || count == 50 || count == 71 || count == 92 || count == 113)
				{
					lum = 20;
					hue = hue + 40.0;
				}

				Color myColor;
				// Hues 40 and 80 (counts 29–70) climb from luminance 20 to 220 in steps of 10.
				if (count  >= 29 && count < 50)
				{
					myColor = this.HslRangeToRgb(hue, 240, lum);
					lum = lum + 10;
					myBrush = new System.Drawing.SolidBrush(myColor);
					graphics.FillPolygon(myBrush, this.myPoint);
					this.sixGunColors[i] = myColor;
				}
				else if (count  >= 50 && count < 71)
				{
					myColor = this.HslRangeToRgb(hue, 240, lum);
					lum = lum + 10;
					myBrush = new System.Drawing.SolidBrush(myColor);
					graphics.FillPolygon(myBrush, this.myPoint);
					this.sixGunColors[i] = myColor;
				}
				else
				{
					// Hues 120, 160 and 200 (from count 71) fall from luminance 220 in steps of 8.
					// For example, the 21 cells at hue 120 end at 240 − (20 + 20·8) = 60.
					myColor = this.HslRangeToRgb(hue, 240, 240 - lum);
					lum = lum + 8;
					myBrush = new System.Drawing.SolidBrush(myColor);
					graphics.FillPolygon(myBrush, this.myPoint);
					this.sixGunColors[i] = myColor;
				}
				
				myBrush.Dispose();
			}

			graphics.Dispose();
			// add triangle to panel
			this.sixGunPanel.BackgroundImage = this.sixGunImage;
		}

		private void DrawSixGunsBW()
		{
			this.sixGunImageBW = new Bitmap(240, 60, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

			Graphics graphics = Graphics.FromImage(this.sixGunImageBW);
			graphics.FillRectangle(SystemBrushes.Control, 0, 0, 240, 60);

			// initialize list with Standard-Colors (Cardinal HSL)
			// Hue = 0, Saturation = 0, Luminate = 0 -> 240 (white - black)
			this.sixGunColorsBW = new Color[this.listPointBW.Count];
			for (int i = 0; i < this.listPointBW.Count; i++)
			{
				this.myPointBW = (Point[])this.listPointBW[i];
				// Grey cell i gets luminance i·15 on the 0–240 scale, so the 17 cells run from
				// black (i = 0) to white (i = 16). For i = 8, each channel is round(127.5) = 128.
				Color myColor = this.HslRangeToRgb(0, 0, i * 15);
				using (Brush myBrush = new SolidBrush(myColor))
				{
					graphics.FillPolygon(myBrush, this.myPointBW);
					this.sixGunColorsBW[i] = myColor;
				}
			}
			graphics.Dispose();
			this.sixGunPanelBW.BackgroundImage = this.sixGunImageBW;
			// Refresh repaints the grey panel immediately with the new background.
			this.sixGunPanelBW.Refresh();
		}
        
        /// <summary>
        /// Linear search of the grid; points in the 2-pixel gaps between squares return -1.
        /// </summary>
        private int Contain256Rect(int x, int y)
        {
            if (rect256 != null)
            {
                foreach (Rectangle rect in rect256)
                {
                    if (rect.Contains(x, y))
                        return rect256.IndexOf(rect);
                }
            }
            return -1;
        }

		/// <summary>
		/// Hit-tests hexagons in list order and returns the first cell containing the point, or -1.
		/// The bounding box rectDia is split into four corner rectangles and a middle band,
		/// rectDown. A point in a corner counts only if it lies inside the slanted edge, whose
		/// slope halfy/halfx = 4/7 is approximated as 0.57 per pixel.
		/// </summary>
		private int Contain6(int x, int y)
		{
			for (int j = 0; j < this.listPoint.Count; j++)
			{
				int i = 0;
				int index;
				Point[] test = (Point[])this.listPoint[j];
				index = j;
				Rectangle rectDia = new Rectangle(test[5].X, test[0].Y, test[1].X - test[5].X, test[3].Y - test[0].Y);
				Rectangle rectRLeft = new Rectangle(test[5].X, test[0].Y, (test[0].X - test[5].X), (test[5].Y - test[0].Y));
				Rectangle rectRUp = new Rectangle(test[0].X, test[0].Y, (test[1].X - test[0].X), (test[1].Y - test[0].Y));
				Rectangle rectRightDown = new Rectangle(test[3].X, test[2].Y, test[2].X - test[3].X, test[3].Y - test[2].Y);
				Rectangle rectLeftDown = new Rectangle(test[4].X, test[4].Y, (test[3].X - test[4].X), (test[3].Y - test[4].Y));
				Rectangle rectDown = new Rectangle(test[5].X, test[5].Y, (test[1].X - test[5].X), (test[4].Y - test[5].Y));
				if (rectDia.Contains(x, y))
				{
					if (rectRLeft.Contains(x, y))
					{
						// Steps k from the left corner to x while i counts pixels. For x = p5.X +
						// 3, i reaches 4, so y must be at least p5.Y − 2.28.
						for (int k = test[5].X; k < test[0].X; k++)
						{
							i++;
							if (k == x && (test[5].Y - (i * 0.57)) <= y)
								return index;
						}
					}
					if (rectRUp.Contains(x, y))
					{
						for (int k = test[0].X; k < test[1].X; k++)
						{
							i++;
							if (k == x)
							{
								double row = Math.Round(i * 0.57);
								if ((test[0].Y + row) <= y)
									return index;
							}
						}
					}
					if (rectRightDown.Contains(x, y))
					{
						for (int k = test[3].X; k < test[2].X; k++)
						{
							i++;
							if (k == x)
							{
								double row = i * 0.57;
								if ((test[3].Y - row) >= y)
									return index;
							}
						}
					}
					if (rectLeftDown.Contains(x, y))
					{
						for (int k = test[4].X; k < test[3].X; k++)
						{
							i++;
							if (k == x)
							{
								double row = i * 0.57;
								if ((test[4].Y + row) >= y)
									return index;
							}
						}
					}
					// The band between the upper and lower side vertices lies wholly inside the
					// hexagon, so any point there is accepted.
					if (rectDown.Contains(x, y))
						return index;
				}
			}
			return -1;
		}

		/// <summary>
		/// Clears the grey selection and stores the hit index even when it is -1, then raises
		/// ColorChanged only for a hit. The Color property is not updated here.
		/// </summary>
		private void SixGunPanel_MouseDown(object sender, MouseEventArgs e)
		{
			this.selBWColorIdx = -1;
            if (nColors == 256)
            {
                this.selColorIdx = this.Contain256Rect(e.X, e.Y);
                // The grid always has 256 squares, so the hit index is also checked against
                // colorPalette's length before the palette is read.
                if ((selColorIdx > -1) && (this.colorPalette != null) && selColorIdx < this.colorPalette.Length)
                    this.OnColorChanged(new ColorChangedEventArgs(this.colorPalette[selColorIdx]));
            }
            else
            { 
                this.selColorIdx = this.Contain6(e.X, e.Y);
                if(this.selColorIdx > -1)
				    this.OnColorChanged(new ColorChangedEventArgs(this.sixGunColors[this.selColorIdx]));
            }

			this.sixGunPanel.Invalidate();
			this.sixGunPanelBW.Invalidate();
		}

		/// <summary>
		/// The background image already shows the cells; this handler only outlines the selected
		/// one, using a 3-pixel black pen under a 2-pixel white pen.
		/// </summary>
		private void SixGunPanel_Paint(object sender, PaintEventArgs e)
		{		
			try
			{
                if (nColors == 256)
                {
                    if (this.selColorIdx > -1)
                    {
                        // selColorIdx can come from the Color setter's palette lookup; an index
                        // past rect256 throws and is logged by the catch below.
                        Rectangle myPoint = (Rectangle)this.rect256[this.selColorIdx];


                        using (Pen myPen = new Pen(Color.Black, 3))
                        {
                            using (Pen myPenW = new Pen(Color.White, 2))
                            {
                                e.Graphics.DrawRectangle(myPen, myPoint);
                                e.Graphics.DrawRectangle(myPenW, myPoint);
                                return;
                            }
                        }
                    }
                }
                else
                { 
                    if (this.selColorIdx > -1)
                    {
                        Point[] myPoint = (Point[])this.listPoint[this.selColorIdx];

                        using (Pen myPen = new Pen(Color.Black, 3))
                        {
                            using (Pen myPenW = new Pen(Color.White, 2))
                            {
                                e.Graphics.DrawPolygon(myPen, myPoint);
                                e.Graphics.DrawPolygon(myPenW, myPoint);
                                return;
                            }
                        }
                    }
                }
			}
			catch (SystemException exc)
			{
				ErrorService.AddMessageToLogFile(this, exc);
			}
		}

		/// <summary>
		/// Keeps the panel the size of its bitmap whenever layout runs.
		/// </summary>
		private void SixGunPanel_Layout(object sender, LayoutEventArgs e)
		{
			if (this.sixGunPanel != null && this.sixGunImage != null)
			{
				this.sixGunPanel.Width = this.sixGunImage.Width;
				this.sixGunPanel.Height = this.sixGunImage.Height;
			}
		}

		/// <summary>
		/// Clears the upper selection, and raises ColorChanged with the grey colour only when a
		/// cell was hit.
		/// </summary>
		private void SixGunPanelBW_MouseDown(object sender, MouseEventArgs e)
		{
			this.selColorIdx = -1;
			this.selBWColorIdx = this.Contain6BW(e.X, e.Y);
			this.sixGunPanelBW.Invalidate();
			this.sixGunPanel.Invalidate();
			if (this.selBWColorIdx != -1)
				this.OnColorChanged(new ColorChangedEventArgs(this.sixGunColorsBW[this.selBWColorIdx]));
		}

		private void SixGunPanelBW_Layout(object sender, LayoutEventArgs e)
		{
			if (this.sixGunPanelBW != null && this.sixGunImageBW != null)
			{
				this.sixGunPanelBW.Width = this.sixGunImageBW.Width;
				this.sixGunPanelBW.Height = this.sixGunImageBW.Height;
			}
		}

		/// <summary>
		/// Outlines the selected grey cell with the same two pens used in the upper panel.
		/// </summary>
		private void SixGunPanelBW_Paint(object sender, PaintEventArgs e)
		{
			if (this.selBWColorIdx != -1)
			{
				Point[] myPoint = (Point[])this.listPointBW[this.selBWColorIdx];

				using (Pen myPen = new Pen(Color.Black, 3))
				{
					using (Pen myPenW = new Pen(Color.White, 2))
					{
						e.Graphics.DrawPolygon(myPen, myPoint);
						e.Graphics.DrawPolygon(myPenW, myPoint);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Same hit test as Contain6, applied to the grey cells. The double-size hexagons keep the
		/// 4/7 edge slope, so the same 0.57 step applies.
		/// </summary>
		private int Contain6BW(int x, int y)
		{
			for (int j = 0; j < this.listPointBW.Count; j++)
			{
				int i = 0;
				int index;
				Point[] test = (Point[])this.listPointBW[j];
				index = j;
				Rectangle rectDia = new Rectangle(test[5].X, test[0].Y, test[1].X - test[5].X, test[3].Y - test[0].Y);
				Rectangle rectRLeft = new Rectangle(test[5].X, test[0].Y, (test[0].X - test[5].X), (test[5].Y - test[0].Y));
				Rectangle rectRUp = new Rectangle(test[0].X, test[0].Y, (test[1].X - test[0].X), (test[1].Y - test[0].Y));
				Rectangle rectRightDown = new Rectangle(test[3].X, test[2].Y, test[2].X - test[3].X, test[3].Y - test[2].Y);
				Rectangle rectLeftDown = new Rectangle(test[4].X, test[4].Y, (test[3].X - test[4].X), (test[3].Y - test[4].Y));
				Rectangle rectDown = new Rectangle(test[5].X, test[5].Y, (test[1].X - test[5].X), (test[4].Y - test[5].Y));
				if (rectDia.Contains(x, y))
				{
					if (rectRLeft.Contains(x, y))
					{
						for (int k = test[5].X; k < test[0].X; k++)
						{
							i++;
							if (k == x && (test[5].Y - (i * 0.57)) <= y)
								return index;
						}
					}
					if (rectRUp.Contains(x, y))
					{
						for (int k = test[0].X; k < test[1].X; k++)
						{
							i++;
							if (k == x && (test[0].Y + (i * 0.57)) <= y)
								return index;
						}
					}
					if (rectRightDown.Contains(x, y))
					{
						for (int k = test[3].X; k < test[2].X; k++)
						{
							i++;
							if (k == x)
							{
								double row = i * 0.57;
								if ((test[3].Y - row) >= y)
									return index;
							}
						}
					}
					if (rectLeftDown.Contains(x, y))
					{
						for (int k = test[4].X; k < test[3].X; k++)
						{
							i++;
							if (k == x)
							{
								double row = i * 0.57;
								if ((test[4].Y + row) >= y)
									return index;
							}
						}
					}
					if (rectDown.Contains(x, y))
						return index;
				}
			}
			return -1;
		}
	}
}
