/*
 * Call part for layer repair, which also exposes its callee and instance references for layer
 * updates.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface
{
    interface IUpdateLayerForCallPartAlgo : IUpdateLayerAlgo
	{
        IUpdateLayerForReferenceAlgo CalleeReference { get; }
        IUpdateLayerForReferenceAlgo InstanceReference { get; }
	}
}
