/*
 * Wraps an IFNode as a source element with connections. It exposes the wrapped node and, when
 * HasRoutableOutput is true, the node that output is routed through.
 */
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface IFNodeInfo : ISourceElement, ISourceElementConnections<IFNode>
    {
        IFNode RoutableOutput { get; }
        bool HasRoutableOutput { get; }
        IFNode SourceElement { get; }
    }
}
