/*
 * Shows a saturation–lightness square for the current Hue, with a ring indicator the user drags
 * with the left button. Saturation grows from left to right and lightness falls from top to
 * bottom. TrackPosition turns a pointer position into Saturation and Lightness through their
 * setters, which raise PropertyChanged and place the indicator through ResetLocation; OnResize
 * does the same placement. The gradient is cached in hslBitmap and rebuilt only when the hue or
 * control size differs from the cached one. OnPaint requests the gradient before each draw, so a
 * Hue change shows at the next paint; both bitmaps are released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class ColorFinder : Control, INotifyPropertyChanged
    {
        [DefaultValue(0)]
        [Description("Hue of background")]
        [Category("Appearance")]
        public int Hue
        {
            get => hue;
            set
            {
                // Nothing is rebuilt here; OnPaint's CreateHslBitmap call detects the new hue.
                if (!SetField(ref hue, value)) return;

                Invalidate();
            }
        }

        [DefaultValue(50)]
        [Description("Saturation of HSL")]
        [Category("Appearance")]
        public int Saturation
        {
            get => saturation;
            set
            {
                // A change recomputes the indicator position. The bitmap call is normally skipped
                // by the cache, since the gradient does not depend on saturation.
                if (!SetField(ref saturation, value)) return;

                ResetLocation();
                CreateHslBitmap();
                Invalidate();
            }
        }

        [DefaultValue(100)]
        [Description("Lightness of HSL")]
        [Category("Appearance")]
        public int Lightness
        {
            get => lightness;
            set
            {
                if (!SetField(ref lightness, value)) return;

                ResetLocation();
                CreateHslBitmap();
                Invalidate();
            }
        }

        [Category("Appearance")]
        [Description("The graphics quantity type")]
        public GraphicsQuantityType GraphicsQuantityType { get; set; } = GraphicsQuantityType.High;

        private int hue;
        private int saturation = 50;
        private int lightness = 100;
        /// <summary>
        /// Positions are offset by half this size so the ring centres on the chosen point.
        /// </summary>
        private readonly Size indicatorSize = new(16, 16);
        private Point indicatorLocation;
        private Bitmap? hslBitmap;
        private Bitmap? indicatorBitmap;
        /// <summary>
        /// Values the cached bitmap was built with; only the hue is compared.
        /// </summary>
        private Tuple<int, int, int>? currentHSLGroup;

        public ColorFinder()
        {
            SetStyle(
                ControlStyles.AllPaintingInWmPaint
                | ControlStyles.UserPaint
                | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.DoubleBuffer
                | ControlStyles.ResizeRedraw
                | ControlStyles.UserMouse
                | ControlStyles.SupportsTransparentBackColor,
                true);

            CreateHslBitmap();
            CreateIndicatorBitmap();
        }

        private void CreateHslBitmap()
        {
            // With no size there is nothing to build, so the bitmap stays as it was.
            if (Size == Size.Empty)
                return;

            if (currentHSLGroup != null && currentHSLGroup.Item1 == hue && hslBitmap?.Width == Width && hslBitmap?.Height == Height)
                return;

            Bitmap bitmap = new Bitmap(Width, Height);
            int w = bitmap.Width;
            int h = bitmap.Height;

            for (int x = 0; x < w; x++)
            {
                for (int y = 0; y < h; y++)
                {
                    // Example: on a 200 × 100 bitmap, pixel (50, 0) gets saturation 25 and
                    // lightness 100.
                    float s = (float)x / (float)w;
                    float l = 1 - ((float)y / (float)h);
                    Color c = ColorUtils.HslToRgb(new Hsl(hue, s * 100.0f, l * 100.0f), 255);

                    bitmap.SetPixel(x, y, c);
                }
            }

            currentHSLGroup = Tuple.Create(hue, saturation, lightness);
            // The old bitmap is disposed only after its replacement is complete.
            hslBitmap?.Dispose();
            hslBitmap = bitmap;
        }

        private void CreateIndicatorBitmap()
        {
            // A white 2-pixel ring inside a light grey outline, built once in the constructor and
            // reused for every paint.
            Bitmap bitmap = new Bitmap(indicatorSize.Width, indicatorSize.Height);

            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                GraphicsUtils.SetGraphicsQuantity(graphics, GraphicsQuantityType.High);

                using (Pen pen = new Pen(Color.White, 2))
                    graphics.DrawEllipse(pen, 1, 1, indicatorSize.Width - 2, indicatorSize.Height - 2);

                using (Pen pen = new Pen(Color.LightGray, 1))
                    graphics.DrawEllipse(pen, 0, 0, indicatorSize.Width, indicatorSize.Height);
            }

            indicatorBitmap = bitmap;
        }

        private void TrackPosition(Point point)
        {
            Point tempPoint = point;

            // X is clamped to the width. Y is clamped between half the indicator height and Height
            // plus that half, because p below is raised by the same half.
            if (point.X < 0) tempPoint.X = 0;
            if (point.X > Size.Width) tempPoint.X = Size.Width;
            if (point.Y < indicatorSize.Height / 2) tempPoint.Y = indicatorSize.Height / 2;
            if (point.Y > Size.Height + indicatorSize.Height / 2) tempPoint.Y = Size.Height + indicatorSize.Height / 2;

            indicatorLocation = tempPoint;
            indicatorLocation.Offset(-1 * indicatorSize.Width / 2, -1 * indicatorSize.Height);

            Point p = tempPoint;
            p.Offset(0, -1 * indicatorSize.Height / 2);

            // Example: Width 200, Height 100 and a click at (100, 58) give p (100, 50), so
            // Saturation 50 and Lightness 50. A setter that sees a change replaces the indicator
            // position above with ResetLocation's.
            if (Width != 0)
                Saturation = Convert.ToInt32((float)p.X / (float)Width * 100);
            else
                Saturation = 0;

            if (Height != 0)
                Lightness = Convert.ToInt32(((1.0f - ((float)p.Y / (float)Height)) * 100));
            else
                Lightness = 0;
        }

        private void ResetLocation()
        {
            // Centres the indicator on the point for the current values: Saturation 50 and
            // Lightness 50 on 200 × 100 give (92, 42).
            int x = Convert.ToInt32((float)Saturation / (float)100 * Width) - indicatorSize.Width / 2;
            int y = Convert.ToInt32((1 - (float)Lightness / 100) * Height) - indicatorSize.Height / 2;

            indicatorLocation = new Point(x, y);
        }

        [Description("This event is raised when the property has changed")]
        [Category("Property Changed")]
        public event PropertyChangedEventHandler? PropertyChanged;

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

            GraphicsUtils.SetGraphicsQuantity(graphics, GraphicsQuantityType);

            // Rebuilds the gradient first if the hue or size has changed since the last build.
            CreateHslBitmap();

            graphics.DrawImage(hslBitmap!, Point.Empty);
            graphics.DrawImage(indicatorBitmap!, indicatorLocation);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;

            field = value;
            OnPropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// The bitmaps are released only on explicit disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                hslBitmap?.Dispose();
                hslBitmap = null;
                indicatorBitmap?.Dispose();
                indicatorBitmap = null;
            }

            base.Dispose(disposing);
        }
    }
}
