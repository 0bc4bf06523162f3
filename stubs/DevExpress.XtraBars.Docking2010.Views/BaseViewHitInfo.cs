// Stands in for the DevExpress control library (no registry serves it): what lies under a point of a
// document view.
namespace DevExpress.XtraBars.Docking2010.Views
{
    public class BaseViewHitInfo
    {
        public BaseViewHitInfo(BaseDocument document)
        {
            Document = document;
        }

        public BaseDocument Document { get; }
    }
}
