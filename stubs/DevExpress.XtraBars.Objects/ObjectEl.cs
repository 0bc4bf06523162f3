// Stands in for the DevExpress control library (no registry serves it): an element that a bar control draws
// itself (border, title bar, tab strip): its rectangle in the control, and updates that repaint the control
// once they end (EndUpdate) or not at all (CancelUpdate).
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Painters;
namespace DevExpress.XtraBars.Objects
{
    public class ObjectEl : IDisposable
    {
        private Rectangle elementRectangle = Rectangle.Empty;
        private int lockUpdate;

        // The control the element is drawn on.
        public Control Control { get; set; }

        public virtual Rectangle ElementRectangle
        {
            get { return elementRectangle; }
            set
            {
                if (elementRectangle == value) return;
                elementRectangle = value;
                OnChanged();
            }
        }

        // The part of the element left for what it holds.
        public virtual Rectangle InnerRectangle
        {
            get { return ElementRectangle; }
        }

        public bool IsLockUpdate
        {
            get { return lockUpdate > 0; }
        }

        public void BeginUpdate()
        {
            lockUpdate++;
        }

        public void EndUpdate()
        {
            if (lockUpdate > 0 && --lockUpdate == 0) OnChanged();
        }

        public void CancelUpdate()
        {
            if (lockUpdate > 0) lockUpdate--;
        }

        protected virtual void OnChanged()
        {
            if (!IsLockUpdate && Control != null && !Control.IsDisposed) Control.Invalidate(ElementRectangle);
        }

        public virtual Size CalcSize(ObjectElCalcSizeArgs e)
        {
            return ElementRectangle.Size;
        }

        public virtual void DoDraw(DrawArgs e)
        {
        }

        public virtual void Dispose()
        {
            Control = null;
        }
    }
}
