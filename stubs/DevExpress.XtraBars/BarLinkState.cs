// Stands in for the DevExpress control library (no registry serves it): the state in which a link is drawn.
namespace DevExpress.XtraBars
{
    public enum BarLinkState
    {
        Normal,
        Highlighted,
        Pressed,
        Checked,
        Disabled
    }
}
