/*
 * Instruction part for layer repair, which also exposes its instance reference.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface
{
    interface IUpdateLayerForInstructionPartAlgo : IUpdateLayerAlgo
	{
        IUpdateLayerForReferenceAlgo InstanceReference {get;}
	}
}
