/*
 * Holds a text node whose Text defaults to empty and may be changed later; Visit sends it to the
 * visitor's text overload.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html
{
    internal class HtmlText : HtmlElement, IHtmlText
    {
        public HtmlText(string text = "")
        {
            Text = text;
        }

        public string Text { get; set; }

        public override TResult Visit<TIn, TResult>(IHtmlVisitor<TIn, TResult> visitor, TIn data)
        {
            return visitor.Accept(data, this);
        }
    }
}
