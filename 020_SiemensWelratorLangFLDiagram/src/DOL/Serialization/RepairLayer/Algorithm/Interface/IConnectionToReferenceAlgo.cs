/*
 * A wire end that connects to a reference, identified by that reference's UId.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface
{
    interface IConnectionToReferenceAlgo
	{
		int ReferenceUId {get;}
	}
}
