// Stands in for the system's HTML document object model (the mshtml COM library; no registry serves it): an
// element of a page. The program only passes elements on.
namespace mshtml
{
    public interface IHTMLElement
    {
    }
}
