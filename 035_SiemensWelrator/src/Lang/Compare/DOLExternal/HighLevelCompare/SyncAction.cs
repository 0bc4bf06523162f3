using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Compare.DOLExternal.HighLevelCompare
{
    /// <summary>
    /// Describes different synchronization actions
    /// </summary>
    /// <remarks>Isolated from SyncDialog.SyncAction due to tie to localization layer </remarks>
    [PublicUse]
    public enum SyncAction
    {
        /// <summary>
        /// The unknown action
        /// </summary>
        Unknown,
        /// <summary>
        /// The Delete function
        /// </summary>
        DeleteLeft,
        /// <summary>
        /// Delete the loser only
        /// </summary>
        DeleteRight,
        /// <summary>
        /// The copy project1 to project2
        /// </summary>
        CopyLeftToRight,
        /// <summary>
        /// The copy project2 to project1
        /// </summary>
        CopyRightToLeft,
        /// <summary>
        /// Copy and delete leaving projects identical
        /// </summary>
        OverrideRightWithLeft,
        /// <summary>
        /// The override project2 with project1
        /// </summary>
        OverrideLeftWithRight,
        // The names the safety editors' sync behaviour (055) gives: deleting and overwriting a side are the actions
        // above; overwriting with the other side's archive is an action of its own.
        ActionDeleteLeft = DeleteLeft,
        ActionDeleteRight = DeleteRight,
        ActionOverwriteLeftAndAdjustReferences = OverrideLeftWithRight,
        ActionOverwriteRightAndAdjustReferences = OverrideRightWithLeft,
        ActionOverwriteLeftWithArchiveRight = 7,
        ActionOverwriteRightWithArchiveLeft = 8
    }
}
