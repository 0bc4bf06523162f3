/*
 * Base HTML node with its parent container and a Visit method that passes input data to a visitor
 * and returns the visitor's result.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html
{
    internal interface IHtmlElement
    {
        IHtmlContainer Parent { get; }
        TResult Visit<TIn, TResult>(IHtmlVisitor<TIn, TResult> visitor, TIn data);
    }
}
