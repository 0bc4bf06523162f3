// Stands in for the browser control library the program hosts web pages with (a wrapper of the system's
// web browser control; no registry serves it).
// Told before the control navigates; Cancel stops it, PostData may be replaced.
using System;
namespace Browser
{
    public class BeforeNavigateEventArgs : EventArgs
    {
        // A field, so that handlers can pass it on by reference.
        public object PostData;

        public BeforeNavigateEventArgs(object url, object flags, object targetFrameName, object postData, object headers)
        {
            Url = url;
            Flags = flags;
            TargetFrameName = targetFrameName;
            PostData = postData;
            Headers = headers;
        }

        public object Url { get; }

        public object Flags { get; }

        public object TargetFrameName { get; }

        public object Headers { get; }

        public bool Cancel { get; set; }
    }
}
