// Stands in for the DevExpress control library (no registry serves it): the link that is now highlighted
// or pressed, and the one before.
using System;
namespace DevExpress.XtraBars
{
    public class HighlightedLinkChangedEventArgs : EventArgs
    {
        public HighlightedLinkChangedEventArgs(BarItemLink link, BarItemLink prevLink)
        {
            Link = link;
            PrevLink = prevLink;
        }

        public BarItemLink Link { get; }

        public BarItemLink PrevLink { get; }
    }
}
