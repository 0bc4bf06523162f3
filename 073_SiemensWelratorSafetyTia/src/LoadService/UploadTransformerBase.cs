/*
 * Gives upload transformers a common entry point that accepts a raw core object and passes it on
 * as an IFBlock to the subclass's CompleteUploadBlock.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal abstract class UploadTransformerBase : IUploadTransformer
    {
        private readonly IFailsafeObjectFactory m_FObjectFactory;

        protected UploadTransformerBase(IFailsafeObjectFactory fObjectFactory)
        {
            m_FObjectFactory = fObjectFactory;
        }

        public Error CompleteUploadBlock(IFailsafeOnlineService failsafeOnlineService, Rid onlineBlockRid,
            ICoreObject offlineCoreBlock)
        {
            // Objects the factory cannot wrap as IFBlock are skipped: the subclass is never called
            // and default(Error) is returned.
            if (m_FObjectFactory.TryCreate(offlineCoreBlock, out IFBlock fBlock))
            {
                return CompleteUploadBlock(failsafeOnlineService, onlineBlockRid, fBlock);
            }

            return default(Error);
        }

        protected abstract Error CompleteUploadBlock(IFailsafeOnlineService failsafeOnlineService, Rid onlineBlockRid,
            IFBlock fBlock);
    }
}
