/*
 * Hands each uploaded offline block, together with the identity read from its online counterpart,
 * to the upload classification handler so that it is registered for creation.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.LoadService.Upload;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class BlockIdentityTransformer : UploadTransformerBase
    {
        private readonly IUploadBlockClassificationHandler m_UploadBlockClassificationHandler;

        public BlockIdentityTransformer(IFailsafeObjectFactory fObjectFactory,
            IUploadBlockClassificationHandler uploadBlockClassificationHandler)
            : base(fObjectFactory)
        {
            m_UploadBlockClassificationHandler = uploadBlockClassificationHandler;
        }

        protected override Error CompleteUploadBlock(IFailsafeOnlineService failsafeOnlineService, Rid onlineBlockRid,
            IFBlock fBlock)
        {
            IFOnlineBlock onlineBlock = failsafeOnlineService.GetOnlineBlockFromEsOnlineTree(onlineBlockRid.RID);
            // The handler receives the underlying core object rather than the IFBlock wrapper,
            // paired with the online FBlockIdentity; default(Error) is returned regardless.
            m_UploadBlockClassificationHandler.RegisterBlockForCreation(fBlock.ExtractEncapsulatedCoreObject(),
                onlineBlock.FBlockIdentity);
            return default(Error);
        }
    }
}
