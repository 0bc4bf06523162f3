/*
 * Element whose integer UId may be absent, used for UId repair.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo
{
    interface IIntegerUIdElementAlgo
	{
		int? UId {get;}
	}
}
