// Stands in for the DevExpress control library (no registry serves it): what a document view does with its
// documents.
namespace DevExpress.XtraBars.Docking2010.Views
{
    public interface IBaseViewController
    {
        bool Activate(BaseDocument document);

        bool Close(BaseDocument document);

        void Execute(BaseViewControllerCommand command, BaseDocument document);
    }
}
