/*
 * Draws a pill-shaped alpha slider. The track is a checkerboard under a horizontal gradient from
 * transparent to opaque BackColor, and a round knob's horizontal offset encodes Alpha on a 0–255
 * scale. Left-button presses and drags go through TrackPosition, which clamps the knob, derives
 * Alpha and raises PropertyChanged. Setting Alpha in code goes the other way, through
 * ResetLocation, to move the knob. OnPaint reads the same knob offset to tint the knob between
 * white and BackColor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class ColorDiaphaneityBar : Control, INotifyPropertyChanged
    {
        /// <summary>
        /// Opaque channel value: the alpha of the gradient's right end, and the channel value the
        /// knob tint reaches at the left end.
        /// </summary>
        private const int COLOR_COUNT = 255;

        [DefaultValue(100)]
        [Description("The alpha component value")]
        [Category("Appearance")]
        public int Alpha
        {
            get => alpha;
            set
            {
                // Only a real change moves the knob and repaints; SetField has already raised
                // PropertyChanged.
                if (!SetField(ref alpha, value)) return;

                ResetLocation();
                Invalidate();
            }
        }

        [DefaultValue(typeof(Color), "System.Drawing.Color.Black")]
        [Description("The color of backcolor")]
        [Category("Appearance")]
        public new Color BackColor
        {
            get => backColor;
            set
            {
                if (!SetField(ref backColor, value)) return;

                Invalidate();
            }
        }

        [Category("Appearance")]
        [Description("The graphics quantity type")]
        public GraphicsQuantityType GraphicsQuantityType { get; set; } = GraphicsQuantityType.High;

        private int alpha = 100;
        /// <summary>
        /// Top-left of the knob, which is Height wide. X runs from 0 to Width - Height and Y stays
        /// 0.
        /// </summary>
        private Point indicatorLocation;
        private Color backColor = Color.Black;

        public ColorDiaphaneityBar()
        {
            SetStyle(
                ControlStyles.AllPaintingInWmPaint
                | ControlStyles.UserPaint
                | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.DoubleBuffer
                | ControlStyles.ResizeRedraw
                | ControlStyles.SupportsTransparentBackColor,
                true);
        }

        protected override void OnResize(EventArgs e)
        {
            ResetLocation();

            base.OnResize(e);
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

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) != 0)
            {
                TrackPosition(e.Location);
                Invalidate();
            }

            base.OnMouseMove(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;

            // Track and outline use Low quality; only the knob below uses the configured
            // GraphicsQuantityType.
            GraphicsUtils.SetGraphicsQuantity(graphics, GraphicsQuantityType.Low);

            Rectangle rect = new Rectangle(Point.Empty, Size);

            using GraphicsPath path = GetRoundedRectPath(rect, Height / 2);
            // Radius Height / 2 turns the ends into full semicircles, and the region clips the
            // control to that shape. The previous Region is disposed only after it has been
            // replaced.
            Region? oldRegion = Region;
            Region = new Region(path);
            oldRegion?.Dispose();

            using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.Transparent, Color.LightGray))
                graphics.FillRectangle(hatchBrush, rect);

            // Transparent at the left, opaque BackColor at the right, so the left end matches
            // Alpha 0.
            using (LinearGradientBrush bgBrush = new LinearGradientBrush(rect, Color.Transparent, Color.FromArgb(ColorDiaphaneityBar.COLOR_COUNT, BackColor), LinearGradientMode.Horizontal))
            {
                graphics.FillRectangle(bgBrush, rect);

                using (Pen pen = new Pen(Color.Black, 2))
                    graphics.DrawPath(pen, path);
            }

            GraphicsUtils.SetGraphicsQuantity(graphics, GraphicsQuantityType);

            float d = 1.0f;

            // d is 1 with the knob at the left end and 0 at the right; the guard covers a square
            // control.
            if (Width - Height != 0)
                d = 1.0f - (float)indicatorLocation.X / (float)(Width - Height);

            // Each channel blends from 255 toward BackColor. With a black BackColor and X 50 of a
            // 100-pixel travel, d = 0.5 and each channel is 127, a mid grey.
            float r = d * (ColorDiaphaneityBar.COLOR_COUNT - BackColor.R) + BackColor.R;
            float v = d * (ColorDiaphaneityBar.COLOR_COUNT - BackColor.G) + BackColor.G;
            float b = d * (ColorDiaphaneityBar.COLOR_COUNT - BackColor.B) + BackColor.B;

            using (SolidBrush brush = new SolidBrush(Color.FromArgb((int)r, (int)v, (int)b)))
                graphics.FillEllipse(brush, indicatorLocation.X + 1, indicatorLocation.Y + 1, Size.Height - 2, Size.Height - 2);

            using (Pen pen = new Pen(Color.White, 2))
                graphics.DrawEllipse(pen, indicatorLocation.X + 1, indicatorLocation.Y + 1, Size.Height - 2, Size.Height - 2);
        }

        [Description("This event is raised when the property has changed")]
        [Category("Property Changed")]
        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Equal values return false and raise nothing. Otherwise the value is stored and
        /// PropertyChanged is raised with the calling property's name.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;

            field = value;
            OnPropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// Four corner quarter-arcs, clockwise from top-left, joined into one closed figure; the
        /// caller disposes the path.
        /// </summary>
        private GraphicsPath GetRoundedRectPath(Rectangle rect, int radius)
        {
            int diameter = radius * 2;
            Rectangle arc = new Rectangle(rect.Location, new Size(diameter, diameter));
            GraphicsPath path = new GraphicsPath();

            path.AddArc(arc, 180, 90);

            arc.X = rect.Right - diameter;
            path.AddArc(arc, 270, 90);

            arc.Y = rect.Bottom - diameter;
            path.AddArc(arc, 0, 90);

            arc.X = rect.Left;
            path.AddArc(arc, 90, 90);

            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// Y is ignored and X is clamped so the knob centre stays between Height / 2 and Width -
        /// Height / 2. It is then shifted left by Height / 2 to give the knob's left edge.
        /// </summary>
        private void TrackPosition(Point point)
        {
            Point tempPoint = point;

            tempPoint.Y = 0;

            Point location = tempPoint;

            if (point.X <= Height / 2) location.X = Height / 2;
            if (point.X >= Size.Width - Size.Height / 2) location.X = Size.Width - Size.Height / 2;

            indicatorLocation = location;
            indicatorLocation.Offset(-1 * Height / 2, 0);

            // Example: Width 120, Height 20 and a click at X 70 give offset 60 of a 100-pixel
            // travel, so Alpha is 153. The field is set directly, so the setter's ResetLocation is
            // skipped but PropertyChanged still fires.
            int alpha = (int)((float)indicatorLocation.X / (float)(Width - Height) * 255);

            SetField(ref this.alpha, alpha, nameof(Alpha));
        }

        private void ResetLocation()
        {
            // Inverse of TrackPosition: Alpha 153 over a 100-pixel travel gives X 60.
            indicatorLocation.X = Convert.ToInt32((float)alpha / 255f * (Width - Height));
        }
    }
}
