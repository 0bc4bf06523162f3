// Stands in for the DevExpress control library (no registry serves it): what the bars of a manager are
// drawn with: colour scheme, fonts and text format.
using System.Drawing;
namespace DevExpress.XtraBars.ViewInfo
{
    public class BarDrawParameters
    {
        public BarDrawParameters(BarManager manager)
        {
            Manager = manager;
            Colors = CreateColors();
            SingleLineStringFormat = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
        }

        public BarManager Manager { get; }

        public BarColorConstants Colors { get; }

        public StringFormat SingleLineStringFormat { get; }

        public Font FloatingCaptionFont { get; set; } = SystemFonts.CaptionFont;

        protected virtual BarColorConstants CreateColors()
        {
            return new BarColorConstants(Manager);
        }
    }
}
