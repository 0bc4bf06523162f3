/*
 * Copies visibility and naming properties from the online block onto the uploaded F-block. Code
 * blocks get the simple-access tag flag, every block gets the hidden-from-user flag, and the
 * original block name is copied only when the online block marks it as overwritten.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class FBlockPropertyTransformer : UploadTransformerBase
    {
        internal FBlockPropertyTransformer(IFailsafeObjectFactory fObjectFactory) :
            base(fObjectFactory)
        {
        }

        protected override Error CompleteUploadBlock(IFailsafeOnlineService failsafeOnlineService, Rid onlineBlockRid, IFBlock fBlock)
        {
            var onlineBlock = failsafeOnlineService.GetOnlineBlockFromEsOnlineTree(onlineBlockRid.RID);
            var codeBlock = fBlock as IFCodeBlock;
            if (codeBlock != null)
            {
                codeBlock.OpensWithoutCreationOfTagsForSimpleAccess = onlineBlock.OpensWithoutCreationOfTagsForSimpleAccess;
            }

            fBlock.HiddenFromUser = onlineBlock.HiddenFromUser;
            StoreOriginalBlockName(fBlock, onlineBlock);

            return new Error();
        }

        private void StoreOriginalBlockName(IFBlock fBlock, IFOnlineBlock onlineBlock)
        {
            // Without the overwritten flag, the F-block's existing OriginalBlockName is left
            // untouched rather than cleared.
            if (onlineBlock.HasOverwrittenOriginalBlockName)
            {
                fBlock.OriginalBlockName = onlineBlock.OriginalBlockName;
            }
        }
    }
}
