// Stands in for the DevExpress control library (no registry serves it): a bar item shown as a large button
// with its caption below the glyph.
namespace DevExpress.XtraBars
{
    public class BarLargeButtonItem : BarButtonItem
    {
        // Whether the caption is shown under the glyph when the button stands on a bar.
        public bool ShowCaptionOnBar { get; set; } = true;

    }
}
