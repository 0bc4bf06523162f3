/*
 * Reference for layer repair, with an optional ident reference and a display name.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface
{
    interface IUpdateLayerForReferenceAlgo : IUpdateLayerAlgo
	{
		int? IdentRefId {get;}
		string DisplayName {get;}
	}
}
