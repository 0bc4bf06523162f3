// Stands in for the browser control library the program hosts web pages with (a wrapper of the system's
// web browser control; no registry serves it).
// Told once the page's document is loaded.
using System;
namespace Browser
{
    public class DocumentCompleteEventArgs : EventArgs
    {
        public DocumentCompleteEventArgs(object url)
        {
            Url = url;
        }

        public object Url { get; }
    }
}
