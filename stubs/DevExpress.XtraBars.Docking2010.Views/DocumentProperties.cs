// Stands in for the DevExpress control library (no registry serves it): what a view lets its documents do.
namespace DevExpress.XtraBars.Docking2010.Views
{
    public class DocumentProperties
    {
        public bool AllowFloat { get; set; } = true;

        public bool AllowPin { get; set; }

        public bool AllowClose { get; set; } = true;
    }
}
