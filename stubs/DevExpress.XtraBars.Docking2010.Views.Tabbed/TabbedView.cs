// Stands in for the DevExpress control library (no registry serves it): the document view that shows
// documents as tabs.
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace DevExpress.XtraBars.Docking2010.Views.Tabbed
{
    public class TabbedView : BaseView
    {
        public TabbedView()
        {
        }

        public TabbedView(IContainer container) : base(container)
        {
        }

        public event DocumentCancelEventHandler TabMouseActivating;

        public event EventHandler DocumentSelectorHidden;

        public DocumentGroupProperties DocumentGroupProperties { get; } = new DocumentGroupProperties();

        protected override BaseDocument CreateDocument(Control control)
        {
            return new Document { Control = control };
        }

        // A click on a tab: activates its document unless a TabMouseActivating handler cancels.
        public bool ActivateByMouse(BaseDocument document)
        {
            DocumentCancelEventArgs e = new DocumentCancelEventArgs(document);
            TabMouseActivating?.Invoke(this, e);
            return !e.Cancel && Controller.Activate(document);
        }

        public void HideDocumentSelector()
        {
            DocumentSelectorHidden?.Invoke(this, EventArgs.Empty);
        }
    }
}
