// Stands in for the DevExpress control library (no registry serves it): the information of a document tab,
// for its tooltip.
namespace DevExpress.XtraBars.Docking2010.Views.Tabbed
{
    public interface IDocumentInfo
    {
        BaseDocument Document { get; }
    }
}
