/*
 * Declares a service that hands out the document cache for an online target, cleans up the online
 * objects of that target, and clears the target cache without any target argument.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    internal interface IOnlineDocumentService
    {
        IOnlinePlusTargetDocumentCache GetOnlineTargetDocumentCache(ICoreObject onlineTarget);

        void CleanupOnlineObjects(ICoreObject onlineTarget);

        void ClearTargetCache();
    }
}
