// Stands in for the DevExpress control library (no registry serves it): the controller of a document view:
// activates and closes its documents.
using System.Linq;
namespace DevExpress.XtraBars.Docking2010.Views
{
    public class BaseViewController : IBaseViewController
    {
        public BaseViewController(BaseView view)
        {
            View = view;
        }

        public BaseView View { get; }

        public bool Activate(BaseDocument document)
        {
            if (document == null || !View.Documents.Contains(document))
            {
                return false;
            }
            View.ActiveDocument = document;
            document.Control?.Focus();
            return true;
        }

        // Closes the document unless a DocumentClosing handler cancels it.
        public bool Close(BaseDocument document)
        {
            if (document == null || !View.Documents.Contains(document))
            {
                return false;
            }
            DocumentCancelEventArgs e = new DocumentCancelEventArgs(document);
            View.RaiseDocumentClosing(e);
            if (e.Cancel)
            {
                return false;
            }
            View.Documents.Remove(document);
            if (View.ActiveDocument == document)
            {
                View.ActiveDocument = View.Documents.LastOrDefault();
            }
            return true;
        }

        /// <summary>
        /// Only the three close commands do anything in this stub. Float, FloatAll and the tabbed
        /// view's new-group commands are ignored, whereas DevExpress carries them out.
        /// </summary>
        public void Execute(BaseViewControllerCommand command, BaseDocument document)
        {
            if (command == BaseViewControllerCommand.Close)
            {
                Close(document);
            }
            else if (command == BaseViewControllerCommand.CloseAll)
            {
                foreach (BaseDocument each in View.Documents.ToArray())
                {
                    Close(each);
                }
            }
            else if (command == BaseViewControllerCommand.CloseAllButThis)
            {
                foreach (BaseDocument each in View.Documents.ToArray())
                {
                    if (each != document)
                    {
                        Close(each);
                    }
                }
            }
        }
    }
}
