// Stands in for the DevExpress control library (no registry serves it): the colours of the bars that a
// colour scheme sets.
namespace DevExpress.XtraBars.ViewInfo
{
    public enum BarColor
    {
        BarBackColor,
        MainMenuBackColor,
        StatusBarBackColor,
        SubMenuBackColor,
        SubMenuNonRecentBackColor,
        SubMenuGlyphBackColor,
        SubMenuSeparatorColor,
        SubMenuForeColor,
        TabBackColor,
        LinkForeColor,
        LinkDisabledForeColor,
        LinkPressedBackColor,
        LinkHighlightBorderColor,
        LinkHighlightBackColor,
        LinkCheckedBackColor,
        LinkCheckedPressedBackColor,
        FloatingBarBorderColor,
        FlatBorderColor
    }
}
