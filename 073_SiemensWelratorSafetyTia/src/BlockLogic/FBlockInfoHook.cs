/*
 * Deletes the failsafe block that a deleted FBlockInfo object sits under. OnDeleting tries two
 * handlers in a fixed order and stops at the first one that returns true. The first deletes a
 * parent code block that has a linked plain block, together with its global context correction
 * block. The second deletes a parent data block that is linked to a coded block. If neither
 * matches, nothing else is deleted.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    /// <summary>
    /// DLC holds logic for deleting the failsafe blocks an FBlockInfo belongs to.
    /// </summary>
    internal class FBlockInfoHook : AbstractDlc, IBusinessLogicObjectFactory, IDeletingHook, ICoreHook
    {
        /// <summary>
        /// A handler returns true only when it recognised the FBlockInfo's parent and deleted it,
        /// which ends the search.
        /// </summary>
        private delegate bool HandleFBlockInfoDeleting(ICoreObject fBlockInfo);

        #region private methods
        private FBlockInfoHook()
        {
        }
        /// <summary>
        /// No business logic object is created.
        /// </summary>
        /// <param name="coreObject"></param>
        /// <param name="serviceCookie"></param>
        /// <returns></returns>
        public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            return null;
        }

        /// <summary>
        /// Holds the business logic handling for the delete operation.
        /// Deletes the failsafe block the FBlockInfo is attached to.
        /// </summary>
        public void OnDeleting(ICoreObject fBlockInfoToDelete, IDeleteContext deleteContext)
        {
            // The coded-block handler is listed first, so a parent matching both cases is handled
            // as a code block.
            var handleFBlockInfoDeletingMethods = new System.Collections.Generic.List<HandleFBlockInfoDeleting>();
            handleFBlockInfoDeletingMethods.Add(HandleFBlockInfoAttachedToCodedBlock);
            handleFBlockInfoDeletingMethods.Add(HandleFBlockInfoAttachedToCorrectionElement);
            foreach (var HandleFBlockInfoDeletingMethod in handleFBlockInfoDeletingMethods)
            {
                if (HandleFBlockInfoDeletingMethod(fBlockInfoToDelete))
                    return;
            }
        }

        private bool HandleFBlockInfoAttachedToCodedBlock(ICoreObject fBlockInfoToDelete)
        {
            var codedLinkLogic = Resolve<IInterfaceCommonFactory>().CreatePlainCodedLinkLogic();
            var codeBlockToDelete = fBlockInfoToDelete.GetParent();
            var fBlockFactory = Resolve<IFailsafeObjectFactory>();
            // All three checks must pass: the parent exists, wraps as an IFBlock, and has a linked
            // plain block.
            if (codeBlockToDelete != null
                && fBlockFactory.TryCreate<IFBlock>(codeBlockToDelete, out var codeBlock)
                && codedLinkLogic.TryGetLinkedPlainBlock(codeBlock, out var dataBlock))
            {
                //Removing the whole thing
                var intfCodeBlock = codeBlock as IFCodeBlock;
                // The as-cast yields null for blocks that are not IFCodeBlock, and comparing with
                // true skips the correction block in that case.
                if (intfCodeBlock?.HasGlobalContextCorrectionBlock == true)
                {
                    // The correction block is removed first, while the code block that references
                    // it still exists.
                    intfCodeBlock.GlobalContextCorrectionBlock.Delete();
                }
                codeBlock.Delete();
                return true;
            }
            // Returning false lets OnDeleting try the correction-element handler.
            return false;
        }

        private bool HandleFBlockInfoAttachedToCorrectionElement(ICoreObject fBlockInfoToDelete)
        {
            var codedLinkLogic = Resolve<IInterfaceCommonFactory>().CreateCodedCorrectionLinkLogic();
            var parentObject = fBlockInfoToDelete.GetParent();
            var fBlockFactory = Resolve<IFailsafeObjectFactory>();
            // The parent must be a failsafe data block that is linked to a coded block; an
            // unlinked data block is left in place.
            if (parentObject != null
            && fBlockFactory.TryCreate<IFDataBlock>(parentObject, out var correctionBlock)
            && codedLinkLogic.HasLinkedCodedBlock(correctionBlock))
            {
                correctionBlock.Delete();
                return true;
            }
            // When this handler also returns false, the FBlockInfo deletion goes ahead without
            // deleting any block.
            return false;
        }
        #endregion
    }
}
