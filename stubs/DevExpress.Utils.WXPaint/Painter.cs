// Stands in for the DevExpress control library (no registry serves it): draws and measures parts of the
// current visual style; where there is none (classic look, or no themes on the system) it draws plain
// control borders and measures with a two-pixel frame.
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
namespace DevExpress.Utils.WXPaint
{
    public static class Painter
    {
        private const int Frame = 2;

        private static VisualStyleRenderer GetRenderer(WXPPainterArgs args)
        {
            try
            {
                if (args == null || string.IsNullOrEmpty(args.ThemeName) || !VisualStyleRenderer.IsSupported) return null;
                return new VisualStyleRenderer(args.ThemeName, args.PartId, args.StateId);
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        public static void Draw(WXPPainterArgs args)
        {
            if (args == null || args.Graphics == null || args.Bounds.Width <= 0 || args.Bounds.Height <= 0) return;
            VisualStyleRenderer renderer = GetRenderer(args);
            if (renderer != null) renderer.DrawBackground(args.Graphics, args.Bounds);
            else ControlPaint.DrawBorder3D(args.Graphics, args.Bounds, Border3DStyle.RaisedInner);
        }

        public static Color GetThemeColor(WXPPainterArgs args, int propId)
        {
            VisualStyleRenderer renderer = GetRenderer(args);
            if (renderer != null && Enum.IsDefined(typeof(ColorProperty), propId)) return renderer.GetColor((ColorProperty)propId);
            return SystemColors.ControlDark;
        }

        // The rectangle inside the part's frame.
        public static Rectangle CalcContentRect(WXPPainterArgs args)
        {
            VisualStyleRenderer renderer = GetRenderer(args);
            if (renderer != null) return Measure(args, g => renderer.GetBackgroundContentRectangle(g, args.Bounds));
            Rectangle r = args.Bounds;
            r.Inflate(-Frame, -Frame);
            return r;
        }

        // The part's rectangle around content of the given bounds.
        public static Rectangle CalcButtonBounds(WXPPainterArgs args)
        {
            VisualStyleRenderer renderer = GetRenderer(args);
            if (renderer != null) return Measure(args, g => renderer.GetBackgroundExtent(g, args.Bounds));
            Rectangle r = args.Bounds;
            r.Inflate(Frame, Frame);
            return r;
        }

        public static Size CalcButtonMinSize(WXPPainterArgs args)
        {
            VisualStyleRenderer renderer = GetRenderer(args);
            if (renderer != null) return Measure(args, g => renderer.GetPartSize(g, ThemeSizeType.Minimum));
            return new Size(args.Bounds.Width + 2 * Frame, args.Bounds.Height + 2 * Frame);
        }

        private static T Measure<T>(WXPPainterArgs args, Func<Graphics, T> measure)
        {
            if (args.Graphics != null) return measure(args.Graphics);
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                return measure(g);
            }
        }
    }
}
