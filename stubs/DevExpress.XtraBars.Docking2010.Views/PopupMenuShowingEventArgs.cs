// Stands in for the DevExpress control library (no registry serves it): the menu a document view is about
// to show, and where.
using System;
namespace DevExpress.XtraBars.Docking2010.Views
{
    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(BaseViewControllerMenu menu, BaseViewHitInfo hitInfo)
        {
            Menu = menu;
            HitInfo = hitInfo;
        }

        public BaseViewControllerMenu Menu { get; }

        public BaseViewHitInfo HitInfo { get; }

        // Set by a handler to show no menu.
        public bool Cancel { get; set; }
    }
}
