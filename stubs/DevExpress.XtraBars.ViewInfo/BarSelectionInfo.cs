// Stands in for the DevExpress control library (no registry serves it): which link of a bar manager is
// highlighted or selected for customizing, and its open popup.
namespace DevExpress.XtraBars.ViewInfo
{
    public class BarSelectionInfo
    {
        public BarItemLink HighlightedLink { get; set; }

        public BarItemLink CustomizeSelectedLink { get; set; }

        public object OpenedPopup { get; set; }

        // Closes the popup if it is the open one.
        public void ClosePopup(object popup)
        {
            if (OpenedPopup == popup)
            {
                OpenedPopup = null;
                HighlightedLink = null;
            }
        }
    }
}
