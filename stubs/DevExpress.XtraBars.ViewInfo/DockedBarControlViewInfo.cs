// Stands in for the DevExpress control library (no registry serves it): the layout of a bar docked to a
// side of its form.
namespace DevExpress.XtraBars.ViewInfo
{
    public class DockedBarControlViewInfo : BarControlViewInfo
    {
        public DockedBarControlViewInfo(BarDrawParameters parameters, Controls.CustomControl bar) : base(parameters, bar)
        {
        }
    }
}
