/*
 * One recorded UId change: the old value and its replacement.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.ChangeLog
{
    interface IMappedUId
	{
		int OldUId { get; }
		int NewUId { get; }
	}
}
