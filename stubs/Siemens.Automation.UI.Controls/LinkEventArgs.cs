// Stands in for the host framework's Siemens.Automation.UI.Controls class LinkEventArgs, as the PLC languages name
// it: the link of a link label that was clicked.
using System;

namespace Siemens.Automation.UI.Controls
{
    public class LinkEventArgs : EventArgs
    {
        public LinkEventArgs(Link link)
        {
            Link = link;
        }

        public Link Link { get; }
    }
}
