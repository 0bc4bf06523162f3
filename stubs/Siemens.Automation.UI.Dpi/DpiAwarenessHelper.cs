// Stands in for the host framework's Siemens.Automation.UI.Dpi.DpiAwarenessHelper: scales logical sizes (at the 96 DPI
// baseline) to the display's resolution. Scaling is on where the display's DPI differs from the baseline.
using System;
using System.Drawing;

namespace Siemens.Automation.UI.Dpi
{
    public static class DpiAwarenessHelper
    {
        /// <summary>A logical value (at 96 dpi) as the device's value.</summary>
        public static int RelativeValue(int value) => GetScaledValue(value);

        /// <summary>Adds the control to the parent (unless it is there), its place and size scaled to the device.</summary>
        public static void AddControl(this System.Windows.Forms.Control parent, System.Windows.Forms.Control control)
        {
            if (parent == null || control == null)
                return;
            if (IsDpiAwarenessEnabled)
            {
                control.Location = GetScaledPoint(control.Location);
                control.Size = new Size(GetScaledValue(control.Width), GetScaledValue(control.Height));
            }
            if (!parent.Controls.Contains(control))
                parent.Controls.Add(control);
        }

        /// <summary>The bitmap scaled to the device.</summary>
        public static Bitmap GetBitmapFromImageResource(Bitmap bitmap) =>
            bitmap == null || !IsDpiAwarenessEnabled ? bitmap : ScaleBitmapToSize(bitmap, new Size(GetScaledValue(bitmap.Width), GetScaledValue(bitmap.Height)));

        public static void ApplyAutoScaleDimension(this System.Windows.Forms.ContainerControl control) => control.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        /// <summary>A control that scales no children of its own (e.g. a tree) keeps its mode; a container scales by dpi.</summary>
        public static void ApplyAutoScaleDimension(this System.Windows.Forms.Control control)
        {
            if (control is System.Windows.Forms.ContainerControl container)
            {
                container.ApplyAutoScaleDimension();
            }
        }

        public static void ApplyAutoScaleMode(this System.Windows.Forms.Control control)
        {
            if (control is System.Windows.Forms.ContainerControl container)
            {
                container.ApplyAutoScaleMode();
            }
        }

        public static void ApplyAutoScaleMode(this System.Windows.Forms.ContainerControl control) => control.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

        /// <summary>The control's designed dimensions; with scaling on, the display's own (96 dpi baseline) in their place.</summary>
        public static void ApplyAutoScaleDimension(this System.Windows.Forms.ContainerControl control, SizeF designDimensions) =>
            control.AutoScaleDimensions = IsDpiAwarenessEnabled ? new SizeF(96F, 96F) : designDimensions;

        /// <summary>The control's designed scale mode; with scaling on, by DPI in its place.</summary>
        public static void ApplyAutoScaleMode(this System.Windows.Forms.ContainerControl control, System.Windows.Forms.AutoScaleMode designMode) =>
            control.AutoScaleMode = IsDpiAwarenessEnabled ? System.Windows.Forms.AutoScaleMode.Dpi : designMode;

        /// <summary>The display's resolution (dots per inch).</summary>
        public static float DeviceDpi
        {
            get
            {
                using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    return graphics.DpiX;
                }
            }
        }

        public static bool IsDpiAwarenessEnabled => DeviceDpi != 96f;

        public static int GetScaledValue(this int value) => IsDpiAwarenessEnabled ? (int)Math.Round(value * DeviceDpi / 96f) : value;

        public static float GetScaledValue(this float value) => IsDpiAwarenessEnabled ? value * DeviceDpi / 96f : value;

        public static Rectangle GetScaledRectangle(Rectangle rectangle) =>
            new Rectangle(GetScaledValue(rectangle.X), GetScaledValue(rectangle.Y), GetScaledValue(rectangle.Width), GetScaledValue(rectangle.Height));

        public static Point GetScaledPoint(Point point) => new Point(GetScaledValue(point.X), GetScaledValue(point.Y));

        /// <summary>The size on the display of a logical size (FromLogic), or the logical size of a size on the display (ToLogic).</summary>
        /// <summary>The size on the display of a logical size.</summary>
        public static Size LogicalToDeviceSize(this Size size) => LogicalToDeviceSize(size, ZoomMode.FromLogic);

        public static Size LogicalToDeviceSize(Size size, ZoomMode zoomMode)
        {
            if (!IsDpiAwarenessEnabled)
                return size;
            float factor = zoomMode == ZoomMode.FromLogic ? DeviceDpi / 96f : 96f / DeviceDpi;
            return new Size((int)Math.Round(size.Width * factor), (int)Math.Round(size.Height * factor));
        }

        /// <summary>A new bitmap of the bitmap drawn at the size.</summary>
        public static Bitmap ScaleBitmapToSize(Bitmap bitmap, Size size)
        {
            var scaled = new Bitmap(size.Width, size.Height);
            using (Graphics graphics = Graphics.FromImage(scaled))
            {
                graphics.DrawImage(bitmap, new Rectangle(Point.Empty, size));
            }
            return scaled;
        }

        /// <summary>The icon at its size scaled to the device.</summary>
        public static Icon GetIconFromImageResource(Icon icon) =>
            icon == null || !IsDpiAwarenessEnabled ? icon : new Icon(icon, new Size(GetScaledValue(icon.Width), GetScaledValue(icon.Height)));
    }
}
