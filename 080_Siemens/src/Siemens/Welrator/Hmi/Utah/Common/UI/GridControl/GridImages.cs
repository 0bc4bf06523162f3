using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Resources;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
	/// <summary>
	/// Diese Klasse kapselt das Bereitstellen gemeinsam verwendeter Sysmbole und Symbolrepräsentationen des Grid-Objektes.
	/// </summary>
	public class GridImages
	{
		/// <summary>
		/// Die Länge des Dreiecks-Pfeils.
		/// </summary>
		public static readonly System.Drawing.Size ArrowSize=new System.Drawing.Size(12,12);

		/// <summary>
		/// Aufzählung der Transparenzmodi.
		/// </summary>
		public enum TransparencyMode
		{
			/// <summary>
			/// Mit dieser Farbe ist die Bitmap transparent, alle anderen sind undurchsichtig.
			/// </summary>
			ColorKeyTransparent,
			/// <summary>
			/// Undurchsichtige Bereiche einer Bitmap haben nur diese Farbe.
			/// </summary>
			ColorKeyOpaque
		}

		/// <summary>
		/// Zeichnet ein "Aufklapp-Symbol" in die im GDI-Zeichenkontext übergegebene GDI-Zeichenfläche (Graphics).
		/// </summary>
		/// <param name="g">Der Zeichenkontext zum zeichnen.</param>
		/// <param name="rect">Die relative Rechtecksfläche, in die gezeichnet wird.</param>
		/// <param name="pen">Der GDI-Stift.</param>
		/// <param name="state">Wenn der Status (state) true ist, dann wird ein "eingefaltetes" Symbol gezeichnet, andernfalls das "aufgeklappte" Symbol.</param>
		public static void ExpandCollapseImage(Graphics g, Rectangle rect, Pen pen, bool state)
		{
			g.DrawRectangle (pen,rect);

			// the horizontal line
			int x1 = rect.Left+2;
			// The horizontal line sits half a width above the bottom, which equals the vertical
			// centre only when the rectangle is square.
			int y1 = rect.Bottom - rect.Width/2;
			int x2 = rect.Right-2;
			int y2 = y1;

			Point p1 = new Point(x1,y1);
			Point p2 = new Point(x2,y2);
			g.DrawLine (pen,p1,p2);
			
			if (state)
			{
				// the vertical line
				x1 = rect.Right - rect.Width/2;
				y1 = rect.Top+2;
				x2 = x1;
				y2 = rect.Bottom-2;

				p1.X = x1;p1.Y = y1;
				p2.X = x2;p2.Y = y2;
				g.DrawLine (pen,p1,p2);
			}
		}
		/// <summary>
		/// Zeichnet die Sort-Grafik in die uebergebene FLaeche.
		/// </summary>
		/// <param name="g">GDI-Handle.</param>
		/// <param name="rect">Die Flaeche, in die der Pfeil gezeichnet wird.</param>
		/// <param name="sortOrder">Richtung des Pfeils.</param>
		public static void DrawSortedShape(Graphics g, Rectangle rect, Column.ColumnSortOrder sortOrder)
		{
			// The arrow occupies a fixed 8 by 7 box centred in rect, no matter how large rect is;
			// for rect 0,0,12,10 that is 2,2,8,7.
			Rectangle r = new Rectangle((rect.Left+rect.Right)/2-4, (rect.Top +rect.Bottom)/2-3, 8, 7);
			Point[] arrowPoints;
			// Dark edges on the left and light edges on the right give the arrow an embossed look;
			// any value other than Descending draws the downward shape.
			if (sortOrder == Column.ColumnSortOrder.Descending)
			{
				// the line to the left
				arrowPoints = new Point[]
					{
						new Point(r.Left+4-1, r.Top),
						new Point(r.Left, r.Bottom-1)
					};
				g.DrawLines (SystemPens.ControlDark, arrowPoints);

				// another line to the left
				arrowPoints = new Point[]
					{
						new Point(r.Left+4-2, r.Top),
						new Point(r.Left, r.Bottom-1)
					};
				g.DrawLines (SystemPens.ControlDark, arrowPoints);

				// the line to the right
				arrowPoints = new Point[]
					{
						new Point(r.Left+1, r.Bottom-1),
						new Point(r.Left+r.Width-1, r.Bottom-1),
						new Point(r.Left+4, r.Top-1)
					};
				g.DrawLines (SystemPens.ControlLightLight, arrowPoints);

				// another line to the right
				arrowPoints = new Point[]
					{
						new Point(r.Left+4, r.Top+1), 
						new Point(r.Left+r.Width-1, r.Bottom-1)
					};
				g.DrawLines (SystemPens.ControlLightLight, arrowPoints);
			}
			else
			{
				// the upper line
				arrowPoints = new Point[]
					{
						new Point(r.Left + r.Width -1, r.Top),
						new Point(r.Left, r.Top),
						new Point(r.Left+4-1, r.Top)
					};
				g.DrawLines (SystemPens.ControlDark, arrowPoints);

				// the line to the left
				arrowPoints = new Point[]
					{
						new Point(r.Left+1, r.Top+1),
						new Point(r.Left+4-1, r.Bottom-1)
					};
				g.DrawLines (SystemPens.ControlDark, arrowPoints);

				// another line to the right
				arrowPoints = new Point[]
					{
						new Point(r.Left+r.Width-1, r.Top+1), 
						new Point(r.Left+4, r.Bottom)
					};
				g.DrawLines (SystemPens.ControlLightLight, arrowPoints);

				// another line to the right
				arrowPoints = new Point[]
					{
						new Point(r.Left + r.Width - 2, r.Top + 1), 
						new Point(r.Left + 4, r.Bottom - 1)
					};
				g.DrawLines (SystemPens.ControlLightLight, arrowPoints);

			}
		}

		/// <summary>
		/// Zeichnet ein nach oben, unten, links oder rechts-zeigendes dreieckiges Pfeil-Symbol in die angegebene Graphics-Zeichenfläche.
		/// </summary>
		/// <param name="g">Die zu verwendende Zeichenfläche.</param>
		/// <param name="tipLocation">Die Position, an der die Pfeilspitze angesetzt wird.</param>
		/// <param name="mainSideWidth">Die Breite der wichtigsten Seite der Pfeilspitze.</param>
		/// <param name="triangleHeight">Die Dreieckshöhe.</param>
		/// <param name="color">Die zu verwendende Farbe.</param>
		public static void DrawTriangle(Graphics g,Point tipLocation, int mainSideWidth, int triangleHeight, Color color)
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			Point[] a =new Point[3];
			a[0] = tipLocation;
			a[1] = new Point(tipLocation.X - mainSideWidth/2, tipLocation.Y + triangleHeight);
			a[2] = new Point(tipLocation.X + mainSideWidth/2, tipLocation.Y + triangleHeight);

			using ( Brush triangleBrush = new SolidBrush(color))
			{
				g.FillPolygon(triangleBrush, a);
			}
		}

		/// <summary>
		/// Zeichnet ein lageunabhängiges Dreiecks-Pfeil-Symbol in der angegebenen Größe in die angegebene Graphics-Zeichenfläche.
		/// </summary>
		/// <param name="g">Die zu verwendende Zeichenfläche.</param>
		/// <param name="size">Die Größe des zu zeichnenden Objektes.</param>
		/// <param name="color">Die zu verwendende Farbe.</param>
		public static void DrawTriangle(Graphics g,Size size, Color color)
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			Point[] a = new Point[3];
			a[0] = new Point(size.Width/2,0);
			a[1] = new Point(0,size.Height/2);
			a[2] =new Point(3*size.Width/4,3*size.Height/4);

			using ( Brush triangleBrush = new SolidBrush(color))
			{
				g.FillPolygon(triangleBrush, a);
			}
		}

		/// <summary>
		/// Zeichnet ein dreieckiges Pfeil-Symbol in die angegebene Graphics-Zeichenfläche.
		/// </summary>
		/// <param name="g">Die zu verwendende Zeichenfläche.</param>
		/// <param name="tipLocation">Die Position, an der die Pfeilspitze angesetzt wird.</param>
		/// <param name="color">Die zu verwendende Farbe.</param>
		/// <param name="scaleFactorX">Der Skalierungsfaktor in X-Richtung.</param>
		/// <param name="scaleFactorY">Der Skalierungsfaktor in Y-Richtung.</param>
		/// <returns>Der gezeichnete Pfeil als Rechteck.</returns>
		public static Rectangle DrawArrow(Graphics g,Point tipLocation, Color color, float scaleFactorX, float scaleFactorY)
		 {
			Int32 width = Convert.ToInt32(ArrowSize.Width * scaleFactorX);
			// The integer halving happens before scaling; with ArrowSize 12 and a factor of 1.5,
			// the head height is 6 × 1.5 = 9.
			Int32 height = Convert.ToInt32((ArrowSize.Height / 2) * scaleFactorY);
			Int32 b1With = Convert.ToInt32((ArrowSize.Width / 3) * scaleFactorX);
			Int32 b1Height = Convert.ToInt32((ArrowSize.Height / 2) * scaleFactorY);

			Point[] a =new Point[3];
			a[0] = tipLocation;
			a[1] = new Point(tipLocation.X - width/2, tipLocation.Y + height);
			a[2] = new Point(tipLocation.X + width/2, tipLocation.Y + height);

			using ( Brush triangleBrush = new SolidBrush(color))
			{
                g.FillPolygon(triangleBrush, a);
				// The shaft is never wider than the head, which can otherwise happen when the X
				// and Y scale factors differ a lot.
				if (width  <  b1With)   // Bei gedrehten Bildern erfolgt mitunter eine ungueftige Skalierung :(
					b1With = width;
				// The shaft is centred under the head; for width 18 and shaft 6, it starts 6
				// pixels left of the tip.
				Point rp = new Point(tipLocation.X - (width / 2 - (width - b1With) / 2), tipLocation.Y +  height );
				Size rs = new Size(b1With , b1Height);
				Rectangle rr = new Rectangle(rp, rs);
				g.FillRectangle(triangleBrush, rr);
			}
			Point p = new Point(tipLocation.X - width/2, tipLocation.Y);
			// The returned height covers the head plus the shaft, so callers get the full area to
			// invalidate or hit-test.
			Size s = new Size(width, height+b1Height);	
			return new Rectangle(p, s);

		 }

		/// <summary>
		/// Berechnet einen Clipping-Bereich anhand einer Grafik und einem ihrer Pixelfarben (die als transparent gehandhabt wird).
		/// </summary>
		/// <param name="bitmap">Die Quellbitmap.</param>
		/// <param name="transparencyKey">Der Transparenztyp.</param>
		/// <param name="mode">Der Transparenzmodus.</param>
		/// <returns>Der erzeugte Satz als Clipping-Bereich.</returns>
		public static Region CalcRegionFromBitmap(Bitmap bitmap, Color transparencyKey, TransparencyMode mode)
		{
			// check params
			if (bitmap == null) throw new ArgumentNullException("Bitmap", "Bitmap cannot be null!");
			// set transparency flags
			bool foldMode = (mode == TransparencyMode.ColorKeyOpaque);
			// calc bitmap size and create a new region (to be retuned later)		
			GraphicsUnit gu = GraphicsUnit.Pixel;
			RectangleF bounds = ((System.Drawing.Image)bitmap).GetBounds(ref gu);
			System.Drawing.Rectangle fillRect = new System.Drawing.Rectangle((int) bounds.Left, (int)bounds.Top, (int) bounds.Width, (int) bounds.Height);		
			// calc transparency value
			int transValue = transparencyKey.A<<24|transparencyKey.R<<16|transparencyKey.G<<8|transparencyKey.B;
			// gets a diret pixel access to the bitmap
			System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(fillRect, ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			// get buffer address
			IntPtr bmBuff = bitmapData.Scan0;
			// offset counter
			int offset = 0;
			// declare variable for storing the bitmap dimensions
			int bmHeight = (int) bounds.Height;
			int bmWidth = (int) bounds.Width;
			// declare variable for storing a rectangular region
			System.Drawing.Drawing2D.GraphicsPath r = new System.Drawing.Drawing2D.GraphicsPath();
			// scan the bitmap for opaque segments
			for (int row = 0;row<bmHeight;row++)
			{
				// Stride can be larger than width × 4, so each row starts from its remembered
				// offset plus Stride rather than from where the scan stopped.
				int cr = offset; // store buffer offset for current row
				int col = 0;
				while (col < bmWidth)
				{
					// check if it is an opaque segment
					if (foldMode == (Marshal.ReadInt32(bmBuff,offset)==transValue))
					{
						int segmentStart = col; // store start of opaque segment
						// find segment length
						for (; col < bmWidth && foldMode == (Marshal.ReadInt32(bmBuff,offset)==transValue); col++, offset+=4) { }
						// add segment rectangle to the region
						r.AddRectangle(new System.Drawing.Rectangle(segmentStart,row,col-segmentStart,1));
					}
					// move to next pixel
					col++;
					// After a run ends, this also skips the pixel that broke the run; that pixel
					// was already known not to belong to the segment.
					offset += 4;
				}

				// set the global buffer offset to the start of the next row
				offset = cr + bitmapData.Stride;
			}
			// create the return Region
			Region returnRegion = new Region(r);
			// deallocate resources
			r.Dispose();
			// remove bitmap pixel lock
			bitmap.UnlockBits(bitmapData);
			// The path is disposed and the bits unlocked before returning; the caller owns the
			// returned Region. For a bitmap that is entirely key colour in transparent mode, the
			// region is empty.
			return returnRegion;
		}
	}
}
