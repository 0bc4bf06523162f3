using Siemens.Automation.CommonServices;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Common;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Resources;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus.Features;
using Siemens.Welrator.PlcLanguages.ObjectFrame;
using Siemens.Welrator.PlcLanguages.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Online;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Each check answers whether a changed data block can be downloaded without reinitializing it,
    /// or must be forced.
    /// </summary>
    internal interface IDatablockChecker
    {
        /// <summary>
        /// Checks if offline db and online db have different modified time stamps.
        /// In this case download cannot be decided, since the structure maybe changed.
        /// </summary>
        /// <param name="loadContext">The load context.</param>
        /// <param name="offlineBlock">offline block to compare</param>
        /// <param name="onlineBlock">online block to compare</param>
        bool HasDBStructureModifiedTimeChanged(IPlusLoadContext loadContext, ICoreObject offlineBlock,
            Object onlineBlock);

        /// <summary>
        /// Checks if offline db and online db have different structure flag.
        /// In this case download cannot be decided, since the structure is changed.
        /// </summary>
        /// <param name="loadContext">The load context.</param>
        /// <param name="offlineBlock">offline block to compare.</param>
        /// <param name="onlineBlock">online block to compare.</param>
        bool HasDBIncompatibleStructure(IPlusLoadContext loadContext, ICoreObject offlineBlock, Object onlineBlock);

        /// <summary>
        /// Check whether online db has it's reserve bit set.
        /// </summary>
        /// <param name="loadContext">The load context.</param>
        /// <param name="offlineBlock">offline block to compare.</param>
        /// <param name="onlineBlock">online block to compare.</param>
        bool IsDBReserveUsed(IPlusLoadContext loadContext, ICoreObject offlineBlock, Object onlineBlock);

        /// <summary>
        /// Check whether offline block is a instance db of TO Pro Diagnostics.
        /// </summary>
        /// <param name="offlineBlock">db block.</param>
        bool IsInstanceDBofProDiagFB(ICoreObject offlineBlock);

        /// <summary>
        /// The DB's unlinked attribute has changed we need to downlaod that changed db forcibly
        /// </summary>
        bool HasDBUnlinkedAttributeChanged(ICoreObject offlineBlock, Object onlineBlock);

        /// <summary>
        /// The changed DB has been set in IDB to retain, we need to download that changed DB forcibly.
        /// </summary>
        /// <param name="offlineBlock">offline core object with changed structure.</param>
        /// <param name="onlineBlock">online block with old structure.</param>
        /// <returns>true if IDB sets the DB to retain; otherwise false.</returns>
        bool HasDBSetInIDBToRetain(ICoreObject offlineBlock, Object onlineBlock);

        /// <summary>
        /// The changed DB has classic retain attribute set (= pre 17 behavior) we need to download it forcibly
        /// </summary>
        /// <param name="offlineBlock">offline core object with changed structure.</param>
        /// <param name="onlineBlock">online block with old structure.</param>
        /// <returns>true if the DB has the classic retain attribute set; otherwise false.</returns>
        bool HasDBClassicRetainAttributeChanged(ICoreObject offlineBlock, Object onlineBlock);

        /// <summary>
        /// Checks the Attribute "TypeSystem.ManagedByConnection" in the cCC to determin if it is an Edit DB
        /// </summary>
        /// <param name="offlineBlock">The offline block.</param>
        bool IsAccessDB(ICoreObject offlineBlock);

        /// <summary>
        /// Determines whether the attribute DownloadWithReinitializedID was changed since last download.
        /// </summary>
        /// <param name="loadContext">The used load context.</param>
        /// <param name="offlineBlock">The offline block/DB.</param>
        /// <param name="onlineBlockRid">The RID of the online block/DB.</param>
        /// <returns>Returns <c>true</c>, if the attribute was changed.</returns>
        bool HasDBForceDownloadWithReInitIDChanged(IPlusLoadContext loadContext, ICoreObject offlineBlock,
            OnlineRid onlineBlockRid);

        /// <summary>
        /// Checks, if all structure modifications done to the Datablock would keep its fingerprints and therefore the datablocks content.
        /// </summary>
        /// <param name="loadContext">download context data</param>
        /// /// <param name="offlineBlock">offlineBlock</param>
        bool DoesDbStructureModificationSupportKeepValues(IPlusLoadContext loadContext, ICoreObject offlineBlock);

        /// <summary>
        /// Get evaluation status for keep values
        /// </summary>
        /// <param name="loadContext">download context data</param>
        /// /// <param name="offlineBlock">offlineBlock</param>
        bool GetEvaluationStatusForKeepValues(IPlusLoadContext loadContext, ICoreObject offlineBlock);

        /// <summary>
        /// Check if datablock is not supported for keep values
        /// </summary>
        /// <param name="offlineBlock">offlineBlock</param>
        /// <returns>Status of block</returns>
        bool IsKeepValuesUnsupportedForDB(ICoreObject offlineBlock);
    }
}
