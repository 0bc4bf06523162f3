/*
 * Contract that decides which client sync action state applies to one sync action for a pair of
 * failsafe objects.
 */
using Siemens.Welrator.Lang.Compare.DOLExternal.HighLevelCompare;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Editors.CompareService.HighLevelComparison
{
    internal interface ISyncActionsBehavior
    {
        ClientSyncActionState EnableSyncActionsFor(IFObject left, IFObject right, SyncAction action);
    }
}
