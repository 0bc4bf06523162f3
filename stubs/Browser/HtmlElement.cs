// Stands in for the browser control library the program hosts web pages with (a wrapper of the system's
// web browser control; no registry serves it).
// An element of a page, found by its id or name.
using System.Text.RegularExpressions;
namespace Browser
{
    public class HtmlElement : mshtml.IHTMLElement
    {
        private HtmlElement(string tagName, string id)
        {
            TagName = tagName;
            Id = id;
        }

        public string TagName { get; }

        public string Id { get; }

        // The element whose id (or name) is name in the page (a browser control's Document), or null.
        public static object FromDocument(object document, string name)
        {
            HtmlDocument page = document as HtmlDocument;
            if (page == null || string.IsNullOrEmpty(name) || page.Html == null) return null;
            Match match = Regex.Match(page.Html,
                "<([A-Za-z][A-Za-z0-9]*)[^>]*?\\s(?:id|name)\\s*=\\s*[\"']?" + Regex.Escape(name) + "(?:[\"'\\s/>])",
                RegexOptions.IgnoreCase);
            return match.Success ? new HtmlElement(match.Groups[1].Value.ToUpperInvariant(), name) : null;
        }
    }
}
