/*
 * Settable parent link, kept apart from the read-only Parent declared on IHtmlElement.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html
{
	internal interface IHtmlElementInternal
    {
        IHtmlContainer Parent { get; set; }
    }
}
