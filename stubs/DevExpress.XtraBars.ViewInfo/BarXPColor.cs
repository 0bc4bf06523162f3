// Stands in for the DevExpress control library (no registry serves it): the colours that the Windows XP
// scheme of the bars sets beside the common ones.
namespace DevExpress.XtraBars.ViewInfo
{
    public enum BarXPColor
    {
        MainMenuContainerLinkBackColor,
        MainMenuContainerLinkForeColor,
        ToolbarEdgeHighlight,
        ToolbarEdgeShadow
    }
}
