// Stands in for the DevExpress control library (no registry serves it): how a bar item shows: caption,
// glyph or both.
namespace DevExpress.XtraBars
{
    public enum BarItemPaintStyle
    {
        Standard,
        Caption,
        CaptionInMenu,
        CaptionGlyph
    }
}
