// Stands in for the DevExpress control library (no registry serves it): a document event that a handler
// can cancel.
using System.ComponentModel;
namespace DevExpress.XtraBars.Docking2010.Views
{
    public class DocumentCancelEventArgs : CancelEventArgs
    {
        public DocumentCancelEventArgs(BaseDocument document)
        {
            Document = document;
        }

        public BaseDocument Document { get; }
    }
}
