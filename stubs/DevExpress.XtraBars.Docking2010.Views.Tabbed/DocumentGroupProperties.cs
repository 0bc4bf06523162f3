// Stands in for the DevExpress control library (no registry serves it): what a tabbed view shows on its
// document groups.
namespace DevExpress.XtraBars.Docking2010.Views.Tabbed
{
    public class DocumentGroupProperties
    {
        public bool ShowDocumentSelectorButton { get; set; } = true;
    }
}
