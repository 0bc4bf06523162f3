// Stands in for the DevExpress control library (no registry serves it): what the bars of a manager are
// drawn with: colour scheme, fonts and text format.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.InternalItems;
namespace DevExpress.XtraBars.ViewInfo
{
    public class BarDrawParameters
    {
        public BarDrawParameters(BarManager manager)
        {
            Manager = manager;
            Constants = CreateConstants();
            Constants.Init();
            Colors = CreateColors();
            SingleLineStringFormat = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
        }

        public BarManager Manager { get; }

        public BarConstants Constants { get; }

        public BarColorConstants Colors { get; }

        public StringFormat SingleLineStringFormat { get; }

        public Font FloatingCaptionFont { get; set; } = SystemFonts.CaptionFont;

        protected virtual BarConstants CreateConstants()
        {
            return new BarConstants();
        }

        // The classic look draws the MDI buttons (Minimize, Restore, Close) as caption buttons.
        public virtual void UpdateMdiGlyphs(BarMdiButtonItem item, string name)
        {
            CaptionButton button;
            if (!Enum.TryParse(name, out button)) return;
            item.LargeGlyph = DrawCaptionButton(button, ButtonState.Normal);
            item.LargeGlyphPressed = DrawCaptionButton(button, ButtonState.Pushed);
            item.LargeGlyphDisabled = DrawCaptionButton(button, ButtonState.Inactive);
            item.LargeGlyphHot = DrawCaptionButton(button, ButtonState.Normal);
        }

        private static Bitmap DrawCaptionButton(CaptionButton button, ButtonState state)
        {
            Bitmap bitmap = new Bitmap(SystemInformation.CaptionButtonSize.Width, SystemInformation.CaptionButtonSize.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                ControlPaint.DrawCaptionButton(g, 0, 0, bitmap.Width, bitmap.Height, button, state);
            }
            return bitmap;
        }

        protected virtual BarColorConstants CreateColors()
        {
            return new BarColorConstants(Manager);
        }
    }
}
