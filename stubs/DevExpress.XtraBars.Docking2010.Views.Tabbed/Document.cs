// Stands in for the DevExpress control library (no registry serves it): a document of the tabbed view,
// with the tooltip of its tab.
namespace DevExpress.XtraBars.Docking2010.Views.Tabbed
{
    public class Document : BaseDocument
    {
        public string Tooltip { get; set; }
    }
}
