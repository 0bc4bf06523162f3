using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Noting of type- and variable-changes in a code editor. 
    /// An implementation of this interface is obtained via 
    /// IControllerTarget when the controller type is Controller.
    /// Further, IBlockSyntaxCheck extends this interface. 
    /// </summary>
    [PublicUse]
    public interface IForceSyntaxCheck
    {
        /// <summary>
        /// Update UId for the block of the refID and the reacheable blocks of the refID.
        /// </summary>
        /// <param name="checkReason">valid = update; invalidate = update + check gates; restore = don't update</param> 
        /// <param name="refId">refId of the block to update</param>
        /// <param name="uIds">blocks using these uIDs will be updated</param>
        void UpdateUId(SyntaxCheckReason checkReason, int refId, int[] uIds);

        /// <summary>
        /// Update UId for the block of the refId, the reacheable blocks of the refId,
        /// and the blocks using a transferred Id.
        /// Same as UpdateUId with restore for the given refId.
        /// </summary>
        void UpdateRefId(SyntaxCheckReason reason, int refId, int newRefId);
        
        /// <summary>
        /// Update for all blocks.
        /// </summary>
        /// <param name="reason">invalidate = update + check-gates</param> 
        void UpdateAll(SyntaxCheckReason reason);
        
        // Declarative changes ---------------------------------------------------------------------
        void OnMergeFinish(IEnumerable<MergedIdents>listOfMergedIdents);
        /// <summary>
        /// Both callbacks take a batch of changes, reported once the merge or change is finished.
        /// </summary>
        void OnChangeFinish(IEnumerable<ChangedIdentData> listOfChangedIdents);
    }
}
