/*
 * Two concrete controls draw an elbow-shaped connector line between two points. Both build on an
 * abstract base that keeps those points and a shared pen. Callers assign `BeamPoints` in screen
 * coordinates, and the base converts them to client coordinates. Each subclass's `OnPaint` then
 * turns the two stored points into a four-point polyline. `ExceptionHandler.Handle` lets only
 * `OutOfMemoryException` escape and drops every other exception.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.PriSecGridsViewBase
{
	abstract class BeamerControl : Control
	{
		/// <summary>
		/// Allocated on the first assignment with length `NumberofPoints`, and reused afterwards
		/// because that count is fixed per subclass.
		/// </summary>
		private Point[] beampoints;
		public BeamerControl() : base()
		{
			this.pen = new System.Drawing.Pen(Colors.GridConnectionLine,1.0f);
		}
		/// <summary>
		/// The setter expects screen coordinates and converts each one with `PointToClient`; an
		/// array whose length differs from `NumberofPoints` raises `ArgumentException`.
		/// </summary>
		public virtual Point[] BeamPoints
		{
			set
			{
				if(this.beampoints == null)
				{
					this.beampoints = new Point[NumberofPoints];
				}
				if (value.Length == this.NumberofPoints)
				{
					int iTempVal = 0;
					while (iTempVal < this.NumberofPoints)
					{
						this.beampoints[iTempVal] = PointToClient(value[iTempVal]);
						iTempVal++;
						Refresh();
					}
				}
				else
					throw new ArgumentException("BeamPoints array must have only three points.");
			}
			get{return this.beampoints;}
		}
		/// <summary>
		/// The pen is released only on explicit disposal; nulling it makes a second `Dispose` call
		/// skip it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && this.pen != null)
			{
				this.pen.Dispose();
				this.pen = null;
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// This pen is shared by all drawing in the subclasses and is created in the constructor at
		/// width 1.
		/// </summary>
		protected System.Drawing.Pen pen = null;

		/// <summary>
		/// Subclasses override this to fix how many points `BeamPoints` accepts; the base value 0
		/// accepts only an empty array.
		/// </summary>
		protected virtual int NumberofPoints
		{
			get
			{
				return 0;
			}
		}

	}
	class VerticalBeamerControl : BeamerControl
	{
	
		protected override int NumberofPoints
		{
			get
			{
				return 2;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			if (this.BeamPoints != null)
			{
				try
				{
					// Drawing is skipped if either point is (0,0), which is what `Point.IsEmpty`
					// tests, or if both points share one X.
					if (!(this.BeamPoints[0].IsEmpty || this.BeamPoints[1].IsEmpty )&& (this.BeamPoints[0].X != this.BeamPoints[1].X ))
					{
						// The path bends at the midpoint X, so (10,20) to (50,80) gives (10,20),
						// (30,20), (30,80), (50,80).
						Point[] newPnts = new Point[4];
						newPnts[0] = this.BeamPoints[0];
						newPnts[1] = new Point(this.BeamPoints[0].X + (this.BeamPoints[1].X -this.BeamPoints[0].X)/2,this.BeamPoints[0].Y );
						newPnts[2] = new Point(this.BeamPoints[0].X + (this.BeamPoints[1].X -this.BeamPoints[0].X)/2,this.BeamPoints[1].Y );
						newPnts[3] = this.BeamPoints[1];

						pen.EndCap = LineCap.ArrowAnchor;
						LineCap temp = pen.EndCap;
						try
						{
							e.Graphics.DrawLines(pen,newPnts);
						} 
						catch (Exception ex)
						{
							PriSecGridsViewBaseDebug.LogException(this, ex);
						}
						finally
						{
							pen.EndCap = temp;
						}
					}
				}
				catch (Exception ex)
				{
					PriSecGridsViewBaseDebug.LogException(this, ex);
				}
			}
		}
	}
	class HorizontalBeamerControl : BeamerControl
	{
		protected override int NumberofPoints
		{
			get
			{
				return 2;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			if (this.BeamPoints != null)
			{
				try
				{
					if (!(this.BeamPoints[0].IsEmpty || this.BeamPoints[1].IsEmpty) &&( this.BeamPoints[0].Y != this.BeamPoints[1].Y ))
					{
				
						// The vertical leg sits at this control's `Left`, so the path runs from
						// the first point to `Left`, along to the second point's Y, and then to
						// the second point.
						e.Graphics.DrawLines(this.pen,new Point[]{this.BeamPoints[0],new Point(this.Left,this.BeamPoints[0].Y ), 
																	 new Point(this.Left,this.BeamPoints[1].Y ),this.BeamPoints[1] });
					
					}
				}
				catch (Exception ex)
				{
					PriSecGridsViewBaseDebug.LogException(this, ex);
				}
			}
		}
	}

	public class ExceptionHandler
		{
		/// <summary>
		/// Only `OutOfMemoryException` is rethrown; any other exception returns silently.
		/// </summary>
		public static void Handle(Exception ex) 
			{
			if (ex is OutOfMemoryException)
				{throw ex;}
			}	
		}

}
