// Stands in for the DevExpress control library (no registry serves it): a document view of a document
// manager: its documents, the active one, and their events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.XtraBars.Docking2010.Views
{
    public class BaseView : Component
    {
        private readonly List<BaseDocument> documents = new List<BaseDocument>();
        private int updateCount;

        public BaseView()
        {
            Controller = new BaseViewController(this);
        }

        public BaseView(IContainer container) : this()
        {
            container.Add(this);
        }

        public event DocumentCancelEventHandler DocumentClosing;

        public event PopupMenuShowingEventHandler PopupMenuShowing;

        public event ShowingDockGuidesEventHandler ShowingDockGuides;

        public DocumentManager Manager { get; set; }

        public List<BaseDocument> Documents
        {
            get { return documents; }
        }

        public BaseDocument ActiveDocument { get; set; }

        public IBaseViewController Controller { get; }

        public DocumentProperties DocumentProperties { get; } = new DocumentProperties();

        public FloatingDocumentContainer FloatingDocumentContainer { get; set; }

        public bool IsUpdateLocked
        {
            get { return updateCount > 0; }
        }

        // Shows the control as a new document with the caption; it becomes the active document.
        public virtual BaseDocument AddDocument(Control control, string caption)
        {
            // Adding a document raises no DocumentAdded event here, unlike the DevExpress view.
            BaseDocument document = CreateDocument(control);
            document.Caption = caption;
            documents.Add(document);
            ActiveDocument = document;
            return document;
        }

        protected virtual BaseDocument CreateDocument(Control control)
        {
            return new BaseDocument { Control = control };
        }

        public void BeginUpdate()
        {
            updateCount++;
        }

        /// <summary>
        /// This only lowers the count. Unlike DevExpress, reaching zero applies no held-back
        /// layout, because BeginUpdate holds nothing back in this stub.
        /// </summary>
        public void EndUpdate()
        {
            if (updateCount > 0)
            {
                updateCount--;
            }
        }

        public void RaiseDocumentClosing(DocumentCancelEventArgs e)
        {
            DocumentClosing?.Invoke(this, e);
        }

        public void RaisePopupMenuShowing(PopupMenuShowingEventArgs e)
        {
            PopupMenuShowing?.Invoke(this, e);
        }

        public void RaiseShowingDockGuides(ShowingDockGuidesEventArgs e)
        {
            ShowingDockGuides?.Invoke(this, e);
        }

        // The document whose control lies under the point (client coordinates of the manager's form).
        public virtual BaseViewHitInfo CalcHitInfo(Point point)
        {
            foreach (BaseDocument document in documents)
            {
                Control control = document.Control;
                if (control != null && control.Visible && control.Bounds.Contains(point))
                {
                    return new BaseViewHitInfo(document);
                }
            }
            return new BaseViewHitInfo(null);
        }
    }
}
