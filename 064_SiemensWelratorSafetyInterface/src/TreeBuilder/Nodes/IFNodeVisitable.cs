/*
 * IPlainSourceBlockContent, IFNet and IFNode each implement Accept, and the visitor has one Visit
 * overload for each of them; TData is contravariant and TResult is covariant.
 */
namespace Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes
{
    internal interface IFNodeVisitable
    {
        TResult Accept<TData, TResult>(IFNodeVisitor<TData, TResult> visitor, TData data);
    }

    internal interface IFNodeVisitor<in TData, out TResult>
    {
        TResult Visit(IPlainSourceBlockContent blockContent, TData data);
        TResult Visit(IFNet net, TData data);
        TResult Visit(IFNode node, TData data);
    }
}
