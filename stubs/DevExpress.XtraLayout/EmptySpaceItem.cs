// Stands in for the DevExpress control library (no registry serves it): a layout item that keeps a
// rectangle of the layout empty.
namespace DevExpress.XtraLayout
{
    public class EmptySpaceItem : BaseLayoutItem
    {
    }
}
