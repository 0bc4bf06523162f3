// Stands in for the Syncfusion control library (no registry serves it): the Office 2003 colour
// table, derived from the system colours. MenuColorsChanged fires when the derived colours change.
using System;
using System.Drawing;

namespace Syncfusion.Windows.Forms
{
    public static class Office2003Colors
    {
        static Color s_MenuBack = Compute();

        public static event EventHandler MenuColorsChanged;

        /// <summary>The system colours changed: recompute the table and tell the listeners when
        /// <paramref name="force"/> is set or the table differs.</summary>
        public static void SysColorsChanged(bool force)
        {
            Color menuBack = Compute();
            bool changed = menuBack != s_MenuBack;
            s_MenuBack = menuBack;
            if (changed || force)
            {
                MenuColorsChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        /// <summary>Brings the table up to date with the system colours before a paint.</summary>
        public static void UpdateMenuColors()
        {
            SysColorsChanged(false);
        }

        static Color Compute()
        {
            Color a = SystemColors.Control, b = SystemColors.Window;
            return Color.FromArgb((a.R + b.R) / 2, (a.G + b.G) / 2, (a.B + b.B) / 2);
        }
    }
}
