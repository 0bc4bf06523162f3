// Stands in for the browser control library the program hosts web pages with (a wrapper of the system's
// web browser control; no registry serves it).
// Told once the control has navigated to a page.
using System;
namespace Browser
{
    public class NavigateCompleteEventArgs : EventArgs
    {
        public NavigateCompleteEventArgs(object url)
        {
            Url = url;
        }

        public object Url { get; }
    }
}
