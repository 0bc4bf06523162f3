/*
 * A Windows Forms control paints a horizontal rainbow of hue slices clipped to a pill shape, with
 * a circular indicator filled in the selected hue. A left click or drag turns the pointer's X
 * position into a hue from 0 to 360 through TrackPosition. Setting Hue in code goes the other way
 * and places the indicator through ResetLocation. Both paths store the value with SetField, which
 * raises PropertyChanged only on a real change, and both repaint through Invalidate. At
 * construction, every public property with a DefaultValue attribute is assigned by reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class ColorBar : Control, INotifyPropertyChanged
    {
        /// <summary>
        /// Number of one-degree hue slices painted across the width; it also divides the width into
        /// slice widths.
        /// </summary>
        private const int COLOR_COUNT = 360;

        private int hue;
        [DefaultValue(0)]
        [Description("The color of hue")]
        [Category("Appearance")]
        public int Hue
        {
            get { return hue; }
            set
            {
                // An unchanged value returns early, so there is no event, no indicator move and no
                // repaint.
                if (!SetField(ref hue, value)) return;
                ResetLocation();
                Invalidate();
            }
        }

        [Category("Appearance")]
        [Description("The graphics quantity type")]
        public GraphicsQuantityType GraphicsQuantityType { get; set; } = GraphicsQuantityType.High;

        public ColorBar()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor, true);
            
            InitializePropertyDefaultValues();
        }

        #region "INotifyPropertyChanged Members"

        [Description("This event is raised when the property has changed")]
        [Category("Property Changed")]
        public event PropertyChangedEventHandler? PropertyChanged;

        #endregion

        #region "Mouse Events"

        private DateTime mouseMovedTime;
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) != 0)
            {
                // Note: Limit time interval to 50ms if mouse is moved too quickly
                if (DateTime.Now - mouseMovedTime > TimeSpan.FromMilliseconds(50))
                {
                    mouseMovedTime = DateTime.Now;
                    TrackPosition(e.Location);
                }
                // Repaint runs on every left-button move, even when the throttle above skipped
                // tracking.
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) != 0)
            {
                TrackPosition(e.Location);
                Invalidate();
            }
            base.OnMouseDown(e);
        }

        #endregion

        Point indicatorLocation;
        protected override void OnPaint(PaintEventArgs e)
        {
            var grap = e.Graphics;
            GraphicsUtils.SetGraphicsQuantity(grap, GraphicsQuantityType);

            var rc = new Rectangle(Point.Empty, Size);
            // Radius Height / 2 gives semicircular ends. The control's Region is replaced on each
            // paint to clip it to that shape, and the old Region is disposed only after the new
            // one is assigned.
            using var path = GetRoundedRectPath(rc, Height / 2);
            var oldRegion = Region;
            Region = new Region(path);
            oldRegion?.Dispose();

            // With Width 360 each slice is 1 pixel wide; with Width 180 it is 0.5.
            var width = rc.Width / (float)COLOR_COUNT;
            for (int i = 0; i < COLOR_COUNT; i++)
            {
                using (var brush = new SolidBrush(ColorUtils.HslToRgb(new Hsl(i, 100, 50), 255)))
                {
                    grap.FillRectangle(brush, i * width, 0, width, rc.Height);
                }
            }

            using (Pen pen = new Pen(Color.Black, 2))
            {
                grap.DrawPath(pen, path);
            }

            using (var brush = new SolidBrush(ColorUtils.HslToRgb(new Hsl(Hue, 100, 50), 255)))
            {
                // indicatorLocation.X is the circle's left edge, kept between 0 and Width -
                // Height. The 1-pixel inset and the Height - 2 diameter keep the circle inside the
                // bar.
                grap.FillEllipse(brush, indicatorLocation.X + 1, indicatorLocation.Y + 1, Size.Height - 2, Size.Height - 2);
            }

            using (Pen pen = new Pen(Color.White, 2))
            {
                grap.DrawEllipse(pen, indicatorLocation.X + 1, indicatorLocation.Y + 1, Size.Height - 2, Size.Height - 2);
            }
        }

        #region "Public Methods"

        /// <summary>
        /// Without an argument, the calling member's name becomes the property name.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region "Private Methods"

        private bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        private GraphicsPath GetRoundedRectPath(Rectangle rect, int radius)
        {
            int diameter = radius * 2;
            var arc = new Rectangle(rect.Location, new Size(diameter, diameter));
            var path = new GraphicsPath();
            //  top left
            path.AddArc(arc, 180, 90);
            //  top right
            arc.X = rect.Right - diameter;
            path.AddArc(arc, 270, 90);
            // bottom right
            arc.Y = rect.Bottom - diameter;
            path.AddArc(arc, 0, 90);
            // bottom left
            arc.X = rect.Left;
            path.AddArc(arc, 90, 90);

            path.CloseFigure();
            return path;
        }

        private void TrackPosition(Point point)
        {
            var location = new Point(point.X, 0);
            // Clamps the circle's centre to between Height / 2 and Width - Height / 2. The offset
            // below then turns the centre into the left edge.
            if (point.X <= Height / 2)
            {
                location.X = Height / 2;
            }
            if (point.X >= (Size.Width - (Size.Height / 2)))
            {
                location.X = Size.Width - (Size.Height / 2);
            }
            indicatorLocation = location;
            indicatorLocation.Offset(-1 * Height / 2, 0);

            var value = 0;
            // A square control would divide by zero, so hue stays 0. Example with Width 200 and
            // Height 20: a click at X 195 gives centre 190, edge 180 and hue 360; a click at X 100
            // gives edge 90 and hue 180.
            if (Width - Height != 0)
            {
                value = (int)(((float)indicatorLocation.X / (Width - Height) * 360));
            }
            // The explicit name is needed because the caller would otherwise be TrackPosition.
            // Skipping the Hue setter keeps the pointer-derived indicator position instead of
            // recomputing it.
            SetField(ref hue, value, nameof(Hue));
        }

        private void ResetLocation()
        {
            // Inverse of TrackPosition's mapping. With Width 200 and Height 20, hue 180 gives X
            // 90. Convert.ToInt32 rounds, while TrackPosition truncates.
            indicatorLocation.X = Convert.ToInt32((float)hue * (Width - Height) / 360);
        }

        private void InitializePropertyDefaultValues()
        {
            // GetType returns the runtime type, so a subclass's public properties are included
            // too.
            var properties = GetType().GetProperties();
            foreach (var prop in properties)
            {
                var defaultValue = prop.GetCustomAttribute<DefaultValueAttribute>();
                if (defaultValue != null)
                {
                    prop.SetValue(this, defaultValue.Value);
                }
            }
        }
        
        #endregion
    }
}
