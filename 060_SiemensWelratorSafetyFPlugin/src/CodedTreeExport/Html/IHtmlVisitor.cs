/*
 * Visitor with one Accept overload for each node kind, tag and text; TIn is contravariant and
 * TResult is covariant.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html
{
	internal interface IHtmlVisitor<in TIn, out TResult>
	{
		TResult Accept(TIn data, IHtmlTag tag);
		TResult Accept(TIn data, IHtmlText text);
	}
}
