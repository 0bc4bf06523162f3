// Stands in for the DevExpress control library (no registry serves it): the colours of the flat looks,
// mixed from the system colours (a hot item: the highlight colour lightened toward the window colour).
using System.Drawing;
namespace DevExpress.Utils
{
    public static class ColorUtils
    {
        public static Color FlatBarItemHighLightBackColor
        {
            get { return Mix(SystemColors.Highlight, SystemColors.Window, 0.3); }
        }

        public static Color FlatBarItemPressedBackColor
        {
            get { return Mix(SystemColors.Highlight, SystemColors.Window, 0.5); }
        }

        public static Color FlatTabBackColor
        {
            get { return Mix(SystemColors.Control, SystemColors.Window, 0.5); }
        }

        // The colour part way from one colour to another (share of the first: part).
        private static Color Mix(Color first, Color second, double part)
        {
            return Color.FromArgb(
                (int)(first.R * part + second.R * (1 - part)),
                (int)(first.G * part + second.G * (1 - part)),
                (int)(first.B * part + second.B * (1 - part)));
        }
    }
}
