using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// Provides mechanism for selecting a colour using the HSB colour scheme.
    /// The RGB colour will be returned after the ColorChanged event is fired.
    /// </summary>
    /// <remarks>
    /// The code below writes the selected colour to the output window.
    /// <code>
    /// [VB.NET]
    ///    Private Sub ColorField1_ColorChanged(ByVal sender As Object, ByVal e As ColorChangedEventArgs)
    ///        Debug.Write(e.Color.ToString())
    ///    End Sub
    /// 
    /// [C#]
    ///   private void colorField1_ColorChanged(object sender, ColorChangedEventArgs e)
    ///        {
    ///        System.Diagnostics.Debug.Write(e.Color.ToString());
    ///        }
    ///    </code>
    ///</remarks>

    public class ColorField : System.Windows.Forms.Control
    {

        #region Internal variables

        ///<summary>
        ///Signifies whether the field is actively being clicked.</summary>

        private bool isSelected;
        ///<summary>
        ///Indicates the location of the current colour selection.</summary>

        private System.Drawing.Point markerLocation;

        ///<summary>
        ///The radius of the circular HSB field.</summary>

        private readonly int RADIUS;

        ///<summary>
        ///Centre of the HSB Field.</summary>
        private readonly System.Drawing.Point CENTRE;
        ///<summary>
        ///Holds the HSB value for th selected colour.</summary>

        private HSB colorHSB;
        #endregion

        #region EventHandlers

        /// <summary>
        /// Eventhandler used subscription method for ColorChanged event. An event is raised by mouse down or mouse move events.
        /// </summary>
        public event ColorChangedEventHandler ColorChanged;

        #endregion

        #region Public methods - Constructors

        /// <summary>
        /// Constructor for the class.
        /// Sets up the graphical and internal variables.
        /// </summary>
        public ColorField ()
        {
            try
            {
                // The bitmap is read from the resources embedded with this type under the name
                // "ColorBitMap"; if it is absent the cast yields null and the failure lands in the
                // catch below.
                System.Resources.ResourceManager resources = new System.Resources.ResourceManager (typeof (ColorField));

                SetStyle (ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint, true);
                SetStyle (ControlStyles.FixedWidth | ControlStyles.FixedHeight, true);

                Bitmap bmp = (Bitmap) resources.GetObject ("ColorBitMap");
                // The top-left corner pixel is taken as the backdrop colour of the wheel image, so
                // every pixel of that colour is made transparent.
                bmp.MakeTransparent (bmp.GetPixel (0, 0));

                // The wheel is drawn 150 pixels across at an offset of 5, leaving a margin so the
                // 10-pixel marker is not clipped at the rim.
                Bitmap background = new Bitmap (162, 162);

                using (Graphics g = Graphics.FromImage (background))
                {
                    g.DrawImage (bmp, 5, 5, 150, 150);
                }

                this.BackColor = Color.Transparent;
                this.BackgroundImage = background;
                this.Width = BackgroundImage.Width;
                this.Height = BackgroundImage.Height;
                isSelected = false;
                markerLocation = new System.Drawing.Point (0, 0);

                RADIUS = 75;
                // The centre sits at the radius plus the 5-pixel drawing offset, so with a radius
                // of 75 it is at (80, 80).
                CENTRE = new System.Drawing.Point (RADIUS + 5, RADIUS + 5); ;
                colorHSB = new HSB ();
                // The wheel only shows hue and saturation, so brightness is held at full.
                colorHSB.B = 255;
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        ///<summary>
        ///Gets or sets the HSB colour of to be represented on the controll.
        ///</summary>

        public HSB HSB
        {
            get
            {
                return colorHSB;
            }

            set
            {
                colorHSB = value;
                if (value != null)
                {
                    // A null value is stored as given but the marker keeps its old place; mouse
                    // tracking afterwards would fail on the null.
                    markerLocation = PtFromAngle (colorHSB.H, colorHSB.S, CENTRE);
                    Invalidate ();
                }
            }
        }

        #endregion

        #region Mouse events

        ///<summary>
        ///<para>Overrided OnMouseDown. This method is overriden so as to track any selection by the user.
        ///<para>An left mouse button down changes the isSelected variable to true, this signifies that the field is 
        ///<br>actively being clicked.<br></summary>
        ///<param name="e">Mousedown Event e.</param>

        protected override void OnMouseDown (MouseEventArgs e)
        {
            isSelected = true;
            // The live cursor position is read rather than the event coordinates, converted from
            // screen to client space.
            TrackPoint (PointToClient (MousePosition));
        }

        ///<summary>
        ///<para>Overridden OnMouseUp.This method is overriden so as to track the end of a selection by the user.</para>
        ///<para>An left mouse button up changes the isSelected variable to false, this signifies that the field is 
        ///<br>not actively being clicked.<br>Both OnMouseDown and OnMouseUp variables are required when in use with
        ///<br> OnMouseMove as mouse will only respond AFTER a MouseDown event.</para></summary>
        ///<param name="e">Mouseup event e.</param>

        protected override void OnMouseUp (MouseEventArgs e)
        {
            isSelected = false;
        }

        ///<summary>
        ///<para>Overridden OnMouseMove.This method is overridden to allow tracking of colour in which mouse is currently
        ///<br> positioned.</para>
        ///<para> Only if the mouse is actively being clicked will this method be called, ie. check event method OnMouseDown
        ///<br> for further details.<br></para>
        ///<para> Upon movement, a new colour selected will be displayed and new HSB and RGB values for selected colour
        ///<br> will be returned in the form of a ColorChanged event.</para>
        /// .</summary>
        ///<param name="e">Pointer event e</param>

        protected override void OnMouseMove (MouseEventArgs e)
        {
            if (isSelected)
            {
                TrackPoint (new Point (e.X, e.Y));
            }
        }

        #endregion

        #region Overriding Paint procedure

        ///<param name="e">Paint event e.<br>Handles the OnPaint event.</param>

        protected override void OnPaint (PaintEventArgs e)
        {
            using (Pen pen = new Pen (Color.Black, 1f))
                e.Graphics.DrawRectangle (pen, markerLocation.X - 5, markerLocation.Y - 5, 10, 10);
        }
        #endregion

        #region Miscellaneous methods

        ///<summary>
        ///<para>Implementation of the ColorChanged RaiseEvent.</para>
        ///<para>Returns the RGB colour values for new or selected colour.<br>The returned
        ///<br> value is stored in the form of a ColorChangedEventArg e which holds the RGB value.</para></summary>

        private void OnColorChanged (ColorChangedEventArgs e)
        {
            if (ColorChanged != null)
                ColorChanged (this, e);
        }

        private void TrackPoint (System.Drawing.Point pt)
        {
            // Atan2 returns an angle from minus pi to pi, so hues below the horizontal come out
            // negative and are wrapped into 0 to 359.
            colorHSB.H = (int) RAD2DEG (AngleFromPoint (pt, CENTRE));

            if (colorHSB.H < 0)
                colorHSB.H += 360;
            // The distance is scaled so the rim maps to 255; points dragged beyond the rim would
            // exceed it and are clamped. For example, a distance of 30 gives 30 * 255 / 75 = 102.
            colorHSB.S = (int) SCALETOMAX (Distance (pt, CENTRE));
            if (colorHSB.S > 255)
                colorHSB.S = 255;
            // This copies the reference, not the object, so setting B here also sets the stored
            // colour's brightness.
            HSB hsb = colorHSB;
            hsb.B = 255;

            // The event is raised before the marker moves, so handlers see the new colour while
            // the old marker is still drawn.
            OnColorChanged (new ColorChangedEventArgs (hsb.toRGB ()));

            // A point outside the wheel is moved back onto the rim along the same angle, so the
            // marker never leaves the circle.
            if (!InCircle (pt))
                pt = PtFromAngle (colorHSB.H, colorHSB.S, CENTRE);
            markerLocation = pt;
            Invalidate ();
        }

        private bool InCircle (System.Drawing.Point pt)
        {
            return (Distance (pt, CENTRE) <= RADIUS);
        }

        private int Distance (System.Drawing.Point pt1, System.Drawing.Point pt2)
        {
            // Integer squares and the truncating square root mean distances are whole pixels
            // rounded down.
            int x = pt1.Y - pt2.Y;
            x *= x;
            int y = pt1.X - pt2.X;
            return (int) Math.Sqrt ((y * y) + x);
        }
        private double RAD2DEG (double x)
        {
            return 180 * x / Math.PI;
        }

        private double SCALETOMAX (double x)
        {
            return x * 255 / RADIUS;
        }

        private double DEG2RAD (double x)
        {
            return x * Math.PI / 180;
        }

        private double TOSCALE (double x)
        {
            return x * RADIUS / 255;
        }

        private double AngleFromPoint (System.Drawing.Point pt, System.Drawing.Point center)
        {
            // Screen Y grows downward, so it is negated to measure angles anticlockwise as in
            // standard maths.
            double y = -1 * (pt.Y - center.Y);
            double x = pt.X - center.X;

            // The exact centre has no defined direction, so hue 0 is used there.
            if (x == 0 && y == 0)
                return 0;

            return Math.Atan2 (y, x);
        }

        private System.Drawing.Point PtFromAngle (double angle, double sat, System.Drawing.Point center)
        {

            angle = DEG2RAD (angle);
            sat = TOSCALE (sat);

            double x = sat * Math.Cos (angle);
            double y = sat * Math.Sin (angle);

            System.Drawing.Point pt = new System.Drawing.Point ((int) x, (int) y);
            // Y is flipped back to screen orientation after the maths-space calculation, mirroring
            // AngleFromPoint.
            pt.Y *= -1;
            pt.X += center.X;
            pt.Y += center.Y;

            return pt;
        }
        #endregion



    }
}
