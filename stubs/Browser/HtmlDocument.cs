// Stands in for the browser control library the program hosts web pages with (a wrapper of the system's
// web browser control; no registry serves it).
// A loaded page: its address, its HTML and the handlers hooked to its events and its elements' events. Every
// HtmlDocument made on the same page shares them.
using System;
using System.Collections.Generic;
namespace Browser
{
    public class HtmlDocument
    {
        private readonly Dictionary<string, HtmlEvent> handlers;

        internal HtmlDocument(string url, string html)
        {
            Url = url;
            Html = html;
            handlers = new Dictionary<string, HtmlEvent>();
        }

        // The page of a browser control's Document.
        public HtmlDocument(object document)
        {
            HtmlDocument page = document as HtmlDocument;
            if (page == null) throw new ArgumentException("Not a page of the browser control.", "document");
            Url = page.Url;
            Html = page.Html;
            handlers = page.handlers;
        }

        internal string Url { get; }

        internal string Html { get; }

        public bool HookEvent(string eventName, HtmlEvent h)
        {
            Hook(eventName, h);
            return true;
        }

        // False when the page has no element of that name.
        public bool HookEvent(string elementName, string eventName, HtmlEvent h)
        {
            if (HtmlElement.FromDocument(this, elementName) == null) return false;
            Hook(elementName + "." + eventName, h);
            return true;
        }

        public void UnhookEvent(string eventName, HtmlEvent h)
        {
            Unhook(eventName, h);
        }

        public void UnhookEvent(string elementName, string eventName, HtmlEvent h)
        {
            Unhook(elementName + "." + eventName, h);
        }

        private void Hook(string key, HtmlEvent h)
        {
            HtmlEvent hooked;
            handlers.TryGetValue(key, out hooked);
            handlers[key] = hooked + h;
        }

        private void Unhook(string key, HtmlEvent h)
        {
            HtmlEvent hooked;
            if (!handlers.TryGetValue(key, out hooked)) return;
            hooked -= h;
            if (hooked == null) handlers.Remove(key);
            else handlers[key] = hooked;
        }
    }
}
