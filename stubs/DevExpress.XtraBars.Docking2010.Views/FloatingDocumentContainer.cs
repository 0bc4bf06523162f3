// Stands in for the DevExpress control library (no registry serves it): where a floating document is put.
namespace DevExpress.XtraBars.Docking2010.Views
{
    public enum FloatingDocumentContainer
    {
        SingleDocument,
        DocumentsHost
    }
}
