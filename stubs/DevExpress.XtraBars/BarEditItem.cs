// Stands in for the DevExpress control library (no registry serves it): a bar item that shows an in-place
// editor.
namespace DevExpress.XtraBars
{
    public class BarEditItem : BarItem
    {
    }
}
