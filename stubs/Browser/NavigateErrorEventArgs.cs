// Stands in for the browser control library the program hosts web pages with (a wrapper of the system's
// web browser control; no registry serves it).
// Told when the page can't be loaded.
using System;
namespace Browser
{
    public class NavigateErrorEventArgs : EventArgs
    {
        public NavigateErrorEventArgs(object url)
        {
            Url = url;
        }

        public object Url { get; }
    }
}
