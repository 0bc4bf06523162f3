// Stands in for the DevExpress control library (no registry serves it): the colour scheme of the bars of a
// manager, with a cached brush per colour.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
namespace DevExpress.XtraBars.ViewInfo
{
    public class BarColorConstants
    {
        // The colours by BarColor, and by the further keys a scheme adds (e.g. BarXPColor).
        protected readonly Hashtable colors = new Hashtable();
        private readonly Dictionary<BarColor, Brush> brushes = new Dictionary<BarColor, Brush>();

        public BarColorConstants(BarManager manager)
        {
            Manager = manager;
            InitColors();
        }

        public BarManager Manager { get; }

        public Color this[BarColor color]
        {
            get { object value = colors[color]; return value is Color ? (Color)value : SystemColors.Control; }
            set
            {
                colors[color] = value;
                Brush old;
                if (brushes.TryGetValue(color, out old))
                {
                    old.Dispose();
                    brushes.Remove(color);
                }
            }
        }

        public Color Colors(BarColor color)
        {
            return this[color];
        }

        // The brush of the colour; it belongs to this scheme and must not be disposed by callers.
        public Brush Brushes(BarColor color)
        {
            Brush brush;
            if (!brushes.TryGetValue(color, out brush))
            {
                brush = new SolidBrush(this[color]);
                brushes.Add(color, brush);
            }
            return brush;
        }

        private readonly Dictionary<BarXPColor, Brush> xpBrushes = new Dictionary<BarXPColor, Brush>();

        // The brush of a colour the XP scheme adds; the control colour where the scheme set none.
        public Brush Brushes(BarXPColor color)
        {
            Brush brush;
            if (!xpBrushes.TryGetValue(color, out brush))
            {
                object value = colors[color];
                brush = new SolidBrush(value is Color ? (Color)value : SystemColors.Control);
                xpBrushes.Add(color, brush);
            }
            return brush;
        }

        // The system colours of the classic look; schemes override.
        protected virtual void InitColors()
        {
            this[BarColor.BarBackColor] = SystemColors.Control;
            this[BarColor.MainMenuBackColor] = SystemColors.Control;
            this[BarColor.StatusBarBackColor] = SystemColors.Control;
            this[BarColor.SubMenuBackColor] = SystemColors.Menu;
            this[BarColor.SubMenuNonRecentBackColor] = SystemColors.ControlLight;
            this[BarColor.SubMenuGlyphBackColor] = SystemColors.Control;
            this[BarColor.SubMenuSeparatorColor] = SystemColors.ControlDark;
            this[BarColor.SubMenuForeColor] = SystemColors.MenuText;
            this[BarColor.TabBackColor] = SystemColors.Control;
            this[BarColor.LinkForeColor] = SystemColors.ControlText;
            this[BarColor.LinkDisabledForeColor] = SystemColors.GrayText;
            this[BarColor.LinkPressedBackColor] = SystemColors.ControlDark;
            this[BarColor.LinkHighlightBorderColor] = SystemColors.Highlight;
            this[BarColor.LinkHighlightBackColor] = SystemColors.ControlLightLight;
            this[BarColor.LinkCheckedBackColor] = SystemColors.ControlLight;
            this[BarColor.LinkCheckedPressedBackColor] = SystemColors.ControlDark;
            this[BarColor.FloatingBarBorderColor] = SystemColors.ControlDark;
            this[BarColor.FlatBorderColor] = SystemColors.ControlDark;
        }
    }
}
