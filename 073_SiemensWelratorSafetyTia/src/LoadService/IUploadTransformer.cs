/*
 * Completes the upload of one block from its online rid into an offline core object through the
 * given online service, returning an Error.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface IUploadTransformer
    {
        Error CompleteUploadBlock(IFailsafeOnlineService failsafeOnlineService, Rid onlineBlockRid,
            ICoreObject offlineCoreBlock);
    }
}
