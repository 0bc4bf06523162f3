// Stands in for the DevExpress control library (no registry serves it): which link of a bar manager is
// highlighted or selected for customizing, and its open popup.
namespace DevExpress.XtraBars.ViewInfo
{
    public class BarSelectionInfo
    {
        public BarItemLink HighlightedLink { get; set; }

        public BarItemLink CustomizeSelectedLink { get; set; }

        // The link pressed with the mouse, the edit link whose editor is open, and the link the keyboard
        // moved to.
        public BarItemLink PressedLink { get; set; }

        public BarItemLink EditingLink { get; set; }

        public BarItemLink KeyboardHighlightedLink { get; set; }

        // While an editor is open, only its own link is drawn highlighted.
        public bool AllowPaintHighlightWhenEditing(BarItemLink link)
        {
            return EditingLink != null && link == EditingLink;
        }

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
