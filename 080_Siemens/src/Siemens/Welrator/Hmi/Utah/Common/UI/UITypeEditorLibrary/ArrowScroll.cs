/*
 * A panel draws a black triangular pointer at a vertical position and lets the user drag it with
 * the left mouse button. The mouse handlers share the moveSelected and fast flags. A press or move
 * inside the inner band sets moveSelected, which makes OnPaint and the Value setter skip drawing
 * the stored value, so the pointer follows the mouse until release clears the flag. Each accepted
 * position raises ArrowValueEvent with the raw mouse Y.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	delegate void ArrowEventHandler(object sender, int e);

	/// <summary>
	/// Zusammenfassung für ArrowScroll.
	/// </summary>
	internal class ArrowScroll : System.Windows.Forms.Panel
	{
		#region Members
		private bool moveSelected;

		private bool fast;

		/// <summary>
		/// Default pointer position, a Y coordinate in client pixels used directly as the
		/// triangle's tip.
		/// </summary>
		private int val = 85;
		#endregion

		public event Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ArrowEventHandler ArrowValueEvent;

		public ArrowScroll() 
		{
			moveSelected = false;
			fast = false;
		}

		/// <summary>
		/// Der aktuelle Wert 
		/// </summary>
		public int Value
		{
			set
			{
				this.val = value;
				// While dragging, skip the repaint so the pointer drawn at the mouse position is
				// not erased.
				if ( !moveSelected )
				{
					Refresh();
				}
			}
			get
			{
				return this.val;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if ( e.Button == MouseButtons.Left )
			{
				this.fast = false;

				Rectangle rect = this.ClientRectangle;
				if ( rect.Contains(e.X, e.Y ) )
				{
					// A drag starts only from presses at least 5 pixels inside the top and bottom
					// edges, which keeps the 10-pixel-tall triangle within the panel.
					if ( e.Y >= (this.ClientRectangle.Location.Y + 5) )
					{
						if ( e.Y <= (this.ClientRectangle.Location.Y + this.ClientRectangle.Height - 5) )
						{
							moveSelected = true;
							Refresh();
							DrawArrow( e.X, e.Y );
							if ( ArrowValueEvent != null )
							{
								ArrowValueEvent(this, e.Y);
							}
						}
					}
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if ( e.Button == MouseButtons.Left )
			{
				int y = e.Y;
				int x = e.X;
				int top = 165;
				int bottom = 5;

				// Once dragging, Y is clamped to 5..165 rather than to the client rectangle, so
				// the pointer sticks to an end when the mouse leaves. For example, a mouse Y of
				// 200 draws at 165 and raises no event, because the event fires only strictly
				// between the bounds.
				if ( this.fast )
				{
					if ( e.Y >= top )
					{
						y = top;
						x = 0;
					}
					else if ( e.Y <= bottom )
					{
						y = bottom;
						x = 0;
					}
					Refresh();
					DrawArrow( x, y );
					if ( e.Y > bottom && e.Y < top )
					{
						if ( ArrowValueEvent != null )
						{
							ArrowValueEvent( this, e.Y );
						}
					}
				}
				else
				{
					Rectangle rect = this.ClientRectangle;
					if ( rect.Contains(e.X, e.Y ) )
					{
						if ( (e.Y > this.ClientRectangle.Location.Y + 5) )
						{
							if ( (e.Y < this.ClientRectangle.Location.Y + this.ClientRectangle.Height - 5) )
							{
								// The first move inside the band switches to dragging mode, and
								// later moves take the clamped branch above.
								this.fast = true;
								Refresh();
								DrawArrow( e.X, e.Y );
								moveSelected = true;
								if ( ArrowValueEvent != null )
								{
									ArrowValueEvent( this, e.Y );
								}
							}
						}
					}
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if ( e.Button == MouseButtons.Left )
			{
				moveSelected = false;
			}
		}

		protected override void OnPaint(PaintEventArgs p)
		{
			base.OnPaint (p);

			if ( !moveSelected )
			{
				DrawArrow( 0, Value );
			}
		}

		/// <summary>
		/// Paints straight onto the control, so the next Refresh erases it; the tip is at (10, y)
		/// and the base spans y-5 to y+5 on the left edge.
		/// </summary>
		private void DrawArrow(int x, int y)
		{
			Graphics graph = this.CreateGraphics();

			Point[] points = new Point[3];
			
			points[0] = new Point( 0, y-5 );
			points[1] = new Point( 10, y );
			points[2] = new Point( 0, y+5 );

			graph.FillPolygon(Brushes.Black, points );
			graph.Dispose();
		}
	}
}
