/*
 * Base for HTML nodes; subclasses supply the visitor dispatch, and HtmlContainer.Insert sets the
 * parent link.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html
{
    internal abstract class HtmlElement : IHtmlElement, IHtmlElementInternal
    {
        public abstract TResult Visit<TIn, TResult>(IHtmlVisitor<TIn, TResult> visitor, TIn data);

        public IHtmlContainer Parent { get; set; }
    }
}
