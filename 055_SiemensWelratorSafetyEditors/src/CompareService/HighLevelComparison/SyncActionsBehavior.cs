/*
 * Decides whether a synchronization action between two objects stays enabled or is hidden. Only
 * specific delete and overwrite actions can be hidden, and only when both objects exist, one side
 * is not failsafe and the other is a block in a standard-safety program folder. A missing object,
 * or any other action, leaves the action enabled.
 */
using Siemens.Welrator.Lang.Compare.DOLExternal.HighLevelCompare;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Editors.CompareService.HighLevelComparison
{
    internal class SyncActionsBehavior : AbstractDlc, ISyncActionsBehavior
    {
        public ClientSyncActionState EnableSyncActionsFor(IFObject left, IFObject right, SyncAction action)
        {
            // The null check runs first and && short-circuits, so the property checks below never
            // dereference a missing object.
            return DoBothSafetyDomainObjectsExist(left, right) &&
                   IsOverrideOfSafetyRessourcesWithStdBlock(left, right, action)
                ? ClientSyncActionState.IsHidden
                : ClientSyncActionState.IsEnabled;
        }

        private SyncActionsBehavior()
        {
        }

        private bool DoBothSafetyDomainObjectsExist(IFObject left, IFObject right)
        {
            return left != null && right != null; 
        }

        private bool IsOverrideOfSafetyRessourcesWithStdBlock(IFObject left, IFObject right, SyncAction action)
        {
            // Deleting the right side or overwriting the left side tests the left object as
            // non-failsafe and the right object as a block in a standard-safety folder. The
            // mirrored actions swap these roles, and every other action returns false.
            return action switch
            {
                SyncAction.ActionDeleteRight or
                    SyncAction.ActionOverwriteLeftAndAdjustReferences or
                    SyncAction.ActionOverwriteLeftWithArchiveRight => !left.IsFailsafe && right is IFBlock block &&
                                                                      block.Folder.IsOfType(
                                                                          FailsafeProgramFolderType.StandardSafety),
                SyncAction.ActionDeleteLeft or
                    SyncAction.ActionOverwriteRightAndAdjustReferences or
                    SyncAction.ActionOverwriteRightWithArchiveLeft => !right.IsFailsafe && left is IFBlock block &&
                                                                      block.Folder.IsOfType(
                                                                          FailsafeProgramFolderType.StandardSafety),
                _ => false
            };
        }
    }
}
