/*
 * HTML text node whose text can be both read and replaced.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html
{
    internal interface IHtmlText : IHtmlElement
    {
	    string Text { get; set; }
    }
}
