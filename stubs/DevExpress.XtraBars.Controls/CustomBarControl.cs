// Stands in for the DevExpress control library (no registry serves it): the control of a bar: shows the
// bar's links.
namespace DevExpress.XtraBars.Controls
{
    public class CustomBarControl : CustomLinksControl
    {
        public CustomBarControl(BarManager manager, Bar bar) : base(manager, bar == null ? null : bar.ItemLinks)
        {
            Bar = bar;
        }

        public Bar Bar { get; }
    }
}
