using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	/// <summary>
	/// Vertical brightness slider: clicking or dragging sets B of the stored HSB and reports the
	/// resulting RGB color through ColorChanged.
	/// </summary>
	public class ColorSlider : Control
	{
		// Member Variablen
		bool isSelected;
		int position;
		Color color;
		HSB hsb;

		// Events
		public event ColorChangedEventHandler ColorChanged;

		// Konstruktor
		public ColorSlider()
		{
			isSelected = false;
			position = 5;

			SetStyle (ControlStyles.UserPaint | 
				ControlStyles.SupportsTransparentBackColor |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.DoubleBuffer, true);

			this.BackColor = Color.Transparent;

			hsb = new HSB();
			// Height is still the default here, so B depends on that default; position 5 is the
			// top of the track and maps to full brightness 255.
			hsb.B = 255 - ((int) (((float) (position - 5) / ((float) (this.Height - 10))) * 255));
		}

		public Color Color
		{
			get	{ return color; }
			set
			{
				color = value;

				if (this.Width > 0 && this.Height > 0)
				{
					// The gradient runs from this color at the top to black at the bottom, so it
					// is rebuilt on every color change but skipped while the control has no size.
					Image oldImage = this.BackgroundImage;
					this.BackgroundImage = (Image) CreateBitmap();
					if (oldImage != null)
						oldImage.Dispose();
				}

				Invalidate();
			}
		}

		public HSB HSB
		{
			get
			{
				return this.hsb;
			}
			set
			{
				this.hsb = value;
				// Inverse of the brightness mapping: B 255 puts the marker at 5, B 0 at Height -
				// 5, so both track ends stay 5 pixels from the edge.
				this.position = (int) ((((float) (255 - value.B)) / 255) * (this.Height - 10)) + 5;

				Invalidate();
			}
		}

		public int Brightness
		{
			get
			{
				return this.hsb.B;
			}
			set
			{
				this.hsb.B = value;
				this.position = (int) ((((float) (255 - value)) / 255) * (this.Height - 10)) + 5;

				Invalidate();
			}
		}

		// man hat im Slider geklickt
		protected override void OnMouseDown(MouseEventArgs e)
		{
			this.isSelected = true;
			// The press point is read from the current cursor rather than from the event args;
			// later drags use the event coordinates.
			this.TrackPoint (this.PointToClient (Control.MousePosition));
		}

		// man hat den Maustaste "losgelassen"
		protected override void OnMouseUp(MouseEventArgs e)
		{
			this.isSelected = false;
		}

		// man hat die Maustaste im Slider geklickt gehalten!
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (this.isSelected)
			{
				this.TrackPoint(new Point(e.X, e.Y));
			}
		}

		// alles gezeichnet was gezeichnet werden soll...
		protected override void OnPaint(PaintEventArgs e)
		{
			// Farbe an aktueller Position Markieren...
			Point[] polygon = new Point[3];		// Polygon erzeugen

			// Triangle pointing left from the right edge, tip at the current position, 10 pixels
			// wide and 10 high.
			polygon[0].X = this.Width - 10;		// ..zum nächst größern "Punkt"
			polygon[0].Y = this.position;

			polygon[1].X = this.Width - 1;		// ein Wert NACH oben
			polygon[1].Y = this.position - 5;

			polygon[2].X = this.Width - 1;		// ein Wert NACH unten
			polygon[2].Y = this.position + 5;

			e.Graphics.FillPolygon (Brushes.Black, polygon);		// Polygon füllen...
		}

		// Event Callback für Change der Werte
		private void OnColorChanged(ColorChangedEventArgs e)
		{
			// Event Delegaten aufrufen
			if (ColorChanged != null)
			{
				ColorChanged(this, e);
			}
		}

		// TrackPoint übernimmt die "Position im Verlauf" und berechnet daraus die Helligkeit
		private void TrackPoint (Point point)
		{
			// Clamp to the 5-pixel margins so the marker triangle, which reaches 5 pixels up and
			// down, stays inside the control.
			if (point.Y < 5)
				point.Y = 5;
			else if (point.Y > this.Height - 5)
				point.Y = this.Height - 5;

			// Position im Click nehmen!
			this.position = point.Y;

			// Brightness berechnen
			hsb.B = 255 - ((int) (((float) (position - 5) / ((float) (this.Height - 10))) * 255));

			// alles in ordnung???
			if (hsb.B < 0)
				hsb.B = 0;
			else if (hsb.B > 255)
				hsb.B = 255;

			// Color Changed Event Senden...
			OnColorChanged (new ColorChangedEventArgs(hsb.toRGB()));

			// repaint!
			this.Invalidate();
		}

		// erstellt das Bitmap für den Hintergrund!
		private Bitmap CreateBitmap ()
		{
			// Rectangle erzeugen
			Rectangle rect = new Rectangle (0, 5, this.Width - 12, this.Height - 10);
				
			// Brush erzeugen (Linear Gradient Brush) in die vertiakle Richtung
			LinearGradientBrush brush = 
				new LinearGradientBrush (rect, this.color, Color.Black, LinearGradientMode.Vertical);

			// Bitmap erzeugen
			Bitmap tmp = new Bitmap(this.Width, this.Height);
				
			// Graphics Objekt von B öffnen
			Graphics graf = Graphics.FromImage(tmp);

			// alles übers Graphics Obj. Zeichnen...
			graf.FillRectangle(brush, rect);
			graf.Dispose();
			brush.Dispose();

			return tmp;
		}
	}
}
