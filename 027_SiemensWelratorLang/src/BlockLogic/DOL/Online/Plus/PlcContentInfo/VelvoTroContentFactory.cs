using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// Builds PLC content info from the offline model, the online model or a stored snapshot.
    /// </summary>
    internal interface VelvoTroContentFactory
    {
        /// <summary>
        /// Create a new <see cref="VelvoTroContentInfo"/> from the given target.
        /// </summary>
        /// <param name="target">Must not be null</param>
        /// <returns>A <see cref="VelvoTroContentInfo"/> with some Entities and the offline <see cref="TypeInstanceMappingTable"/>.</returns>
        VelvoTroContentInfo CreatePlcContent(IOfflineModel target);

        /// <summary>
        /// Create a new <see cref="VelvoTroContentInfo"/> from the given target.
        /// </summary>
        /// <param name="onlineModel">Must not be null</param>
        /// <returns>A <see cref="VelvoTroContentInfo"/> with some Entities and the online <see cref="TypeInstanceMappingTable"/>.</returns>
        VelvoTroContentInfo CreatePlcContent(IOnlineModel onlineModel);

        /// <summary>
        /// Create a new <see cref="VelvoTroContentInfo"/> from the given target.
        /// </summary>
        /// <param name="plcContentStore">Must not be null</param>
        /// <returns>a <see cref="VelvoTroContentInfo"/> restored from given store.</returns>
        VelvoTroContentInfo CreatePlcContent(VelvoTroContentStore plcContentStore);

        /// <summary>
        /// Merges content from the load context into one view.
        /// </summary>
        VelvoTroContentInfo MergePlcContent(IPlusLoadContext loadContext);
    }
}
