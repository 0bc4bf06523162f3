// Stands in for the DevExpress control library (no registry serves it): the options of the bars of a
// controller.
namespace DevExpress.XtraBars
{
    public class BarManagerProperties
    {
        public bool AllowLinkLighting { get; set; } = true;
    }
}
