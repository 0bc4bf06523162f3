using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface defines the functions that are used by the OnlineExtension.
    /// </summary>
    [PublicUse]
    public interface IIECPLOnlineExtensionHook
    {
        /// <summary>
        /// Provide IEGetExpand filter and trimAttribute with system language specific strings.
        /// </summary>
        /// <param name="filterObjects">The filter list.</param>
        /// <param name="trimAttributes">The trim attribute list.</param>
        /// <returns>M_Ok if success, else error.</returns>
        Error ExpandExplore(out IList filterObjects, out IList trimAttributes);

        /// <summary>
        /// Determine whether the offline target requires download in stop.
        /// </summary>
        /// <param name="offlineTarget">The offline target.</param>
        /// <param name="clientSession">The client session.</param>
        /// <returns>True if download in stop is required, else false.</returns>
        bool RequireDownloadInStop(ICoreObject offlineTarget, IClientSession clientSession);

        /// <summary>
        /// Determines the online class.
        /// </summary>
        /// <param name="offlineBlock">Corresponding offline block.</param>
        /// <param name="onlineClassRid">Resulting online class.</param>
        /// <returns>M_Ok if success, else error</returns>
        Error GetClassRidForBlock(ICoreObject offlineBlock, out Rid onlineClassRid);

        /// <summary>
        /// Determines the online instance.
        /// </summary>
        /// <param name="offlineBlock">Corresponding offline block.</param>
        /// <param name="onlineInstanceRid">Resulting online instance.</param>
        /// <returns>M_Ok if success, else error</returns>
        Error GetInstanceRidForBlock(ICoreObject offlineBlock, out Rid onlineInstanceRid);

        /// <summary>
        /// Adds additional data from the online object to the cache.
        /// </summary>
        /// <param name="onlineBlock">The online block.</param>
        /// <param name="clientSession">The client session.</param>
        /// <param name="onlineCacheBlock">The block in the online cache.</param>
        /// <returns>M_Ok if success, error otherwise.</returns>
        Error ExtendOnlineCacheObject(IClientSession clientSession, Rid onlineBlock, ICoreObject onlineCacheBlock);

        /// <summary>
        /// Completes the download of the block (download type later). E.g. add the create and modify timestamps.
        /// </summary>
        /// <param name="clientSession">The client session.</param>
        /// <param name="onlineBlock">The online block.</param>
        /// <param name="offlineBlock">The offline block.</param>
        /// <param name="additionalEntries">Additional entries.</param>
        /// <returns>M_Ok if success, error otherwise.</returns>
        Siemens.Automation.OMSPlus.Managed.Error CompleteDownloadBlock(IClientSession clientSession, Rid onlineBlock,
            ICoreObject offlineBlock, out IList<HookDownloadAction> additionalEntries);

        /// <summary>
        /// Completes the upload of the block. E.g. add the create and modify timestamps.
        /// </summary>
        /// <param name="clientSession">The client session.</param>
        /// <param name="onlineBlockRid">The online block rid.</param>
        /// <param name="onlineBlock">The online block.</param>
        /// <returns>M_Ok if success, error otherwise.</returns>
        Error CompleteUploadBlock(IClientSession clientSession, Rid onlineBlockRid, ICoreObject onlineBlock);

        /// <summary>
        /// Returns the object type name (e.g. OB, FUNCTION, ...) for the online object.
        /// </summary>
        /// <param name="clientSession">The client session.</param>
        /// <param name="onlineObjectRid">The online block rid.</param>
        /// <param name="objectTypeName">Name of the object type.</param>
        /// <returns>M_Ok if success, error otherwise.</returns>
        Error GetObjectTypeName(IClientSession clientSession, Rid onlineObjectRid, out string objectTypeName);
    }
}
