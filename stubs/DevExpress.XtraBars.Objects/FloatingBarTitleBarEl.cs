// Stands in for the DevExpress control library (no registry serves it): the title bar of a floating bar.
namespace DevExpress.XtraBars.Objects
{
    public class FloatingBarTitleBarEl : TitleBarEl
    {
        public FloatingBarTitleBarEl(BarManager manager) : base(manager)
        {
        }
    }
}
