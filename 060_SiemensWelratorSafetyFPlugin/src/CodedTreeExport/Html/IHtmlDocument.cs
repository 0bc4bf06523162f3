/*
 * HTML document element that exposes its head and body as containers.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html
{
	internal interface IHtmlDocument : IHtmlElement
	{
        IHtmlContainer Head { get; }
        IHtmlContainer Body { get; }
	}
}
