/*
 * Declares a factory that picks an IGroupProvider from the upload action, the OnlineIDs present
 * only online and the names of the units to upload.
 */
using static Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService;
using Siemens.Welrator.PlcLanguages.Online;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Load.DOLInternal.GroupStructure.UploadRunIntegration
{
    internal interface IGroupStructureUploadRunTaskFactory
    {
        IGroupProvider GetGroupProvider(UploadActionEnum uploadAction, IEnumerable<OnlineID> onlineOnlyOnlineIds, IList<string> unitsToUpload);
    }
}
