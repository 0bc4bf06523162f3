// Stands in for the browser control library the program hosts web pages with (a wrapper of the system's
// web browser control; no registry serves it).
// The browser control: navigates to a page (a file, a file: or http(s): address, or about:blank), telling its
// handlers before (they may cancel) and after, or of the error when the page can't be loaded.
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
namespace Browser
{
    public class WebBrowserCtl : Control
    {
        public event BeforeNavigateEventHandler BeforeNavigate;

        public event NavigateCompleteEventHandler NavigateComplete;

        public event DocumentCompleteEventHandler DocumentComplete;

        public event NavigateErrorEventHandler NavigateError;

        // The loaded page (an HtmlDocument), or null before the first page.
        public object Document { get; private set; }

        public void Navigate(string url)
        {
            Navigate(url, null, null, null, null);
        }

        public void Navigate(string url, object flags, object targetFrameName, object postData, object headers)
        {
            BeforeNavigateEventArgs before = new BeforeNavigateEventArgs(url, flags ?? 0, targetFrameName, postData, headers);
            BeforeNavigate?.Invoke(this, before);
            if (before.Cancel) return;
            string html = Load(url);
            if (html == null)
            {
                NavigateError?.Invoke(this, new NavigateErrorEventArgs(url));
                return;
            }
            Document = new HtmlDocument(url, html);
            NavigateComplete?.Invoke(this, new NavigateCompleteEventArgs(url));
            DocumentComplete?.Invoke(this, new DocumentCompleteEventArgs(url));
        }

        // The page's HTML, or null when it can't be loaded.
        private static string Load(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            if (string.Equals(url, "about:blank", StringComparison.OrdinalIgnoreCase)) return string.Empty;
            Uri uri;
            string path = url;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && !uri.IsFile)
            {
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) return null;
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        return client.DownloadString(uri);
                    }
                }
                catch (WebException)
                {
                    return null;
                }
            }
            if (uri != null && uri.IsFile) path = uri.LocalPath;
            // A place in the page (#anchor) is not part of the file.
            int anchor = path.IndexOf('#');
            if (anchor >= 0 && !File.Exists(path)) path = path.Substring(0, anchor);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }
    }
}
