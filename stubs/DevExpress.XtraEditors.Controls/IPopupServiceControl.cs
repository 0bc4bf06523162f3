// Stands in for the DevExpress control library (no registry serves it): the service that shows the popups
// of editors: their visibility, z-order and messages.
using System;
using System.Windows.Forms;
namespace DevExpress.XtraEditors.Controls
{
    public interface IPopupServiceControl
    {
        bool IsDummy { get; }

        bool SetVisibleCore(IntPtr handle, bool newVisible);

        bool WndProc(ref Message m);

        void UpdateTopMost(IntPtr handle);

        void PopupShowing(IPopupControl popup);

        void PopupClosed(IPopupControl popup);
    }
}
