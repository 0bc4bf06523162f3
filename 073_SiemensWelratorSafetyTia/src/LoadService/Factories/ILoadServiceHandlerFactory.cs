/*
 * Creates the failsafe download or upload handler for a load from a dictionary of handlers that
 * already exist, keyed by int, and the load service data. Each Try method returns a bool and
 * passes the handler back through an out parameter. CreateUploadHandler instead works from an
 * offline target object.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Tia.LoadService.Upload;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories
{
    internal interface ILoadServiceHandlerFactory
    {
        bool TryCreateFailsafeDownloadHandler(
            IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ILoadServiceData loadServiceData,
            out IFailsafeDownloadBase downloadHandler);

        bool TryCreateFailsafeUploadHandler(
            IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ILoadServiceData loadServiceData,
            out IFailsafeUploadBase uploadHandler);

        IUploadHandler CreateUploadHandler(Automation.ObjectFrame.ICoreObject offlineTarget);
    }
}
