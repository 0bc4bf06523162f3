// Stands in for the browser control library the program hosts web pages with (a wrapper of the system's
// web browser control; no registry serves it).
// A handler hooked to an event of a page or of one of its elements.
namespace Browser
{
    public delegate void HtmlEvent(object sender, System.EventArgs e);
}
