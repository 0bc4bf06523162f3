// Stands in for the DevExpress control library (no registry serves it): a link added to or removed from a
// holder.
using System;
namespace DevExpress.XtraBars
{
    public class LinkEventArgs : EventArgs
    {
        public LinkEventArgs(BarItemLink link)
        {
            Link = link;
        }

        public BarItemLink Link { get; }
    }
}
