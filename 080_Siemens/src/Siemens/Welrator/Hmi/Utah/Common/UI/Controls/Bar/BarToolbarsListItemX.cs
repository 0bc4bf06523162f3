/*
 * A toolbar list item whose AddItem styles each added item with the theme's large font, normal
 * foreground color and disabled foreground color, turning on each Use option so the settings take
 * effect, then links it.
 */
using DevExpress.XtraBars;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar
{
    public class BarToolbarsListItemX : BarToolbarsListItem
    {
        public BarToolbarsListItemX()
        {
        }

        public override BarItemLink AddItem(BarItem item)
        {
            item.ItemAppearance.Normal.Font = FontMetrics.DefaultLargeFont;
            item.ItemAppearance.Normal.Options.UseFont = true;
            item.ItemAppearance.Normal.ForeColor = Colors.DefaultFontForeColor;
            item.ItemAppearance.Normal.Options.UseForeColor = true;
            item.ItemAppearance.Disabled.ForeColor = Colors.DisableForeColor;
            item.ItemAppearance.Disabled.Options.UseForeColor = true;
            return ItemLinks.Add(item);
        }
    }
}
