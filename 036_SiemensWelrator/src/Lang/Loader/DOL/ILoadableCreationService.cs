using System.Collections;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.IO;
namespace Siemens.Welrator.Lang.Loader.DOL;

/// <summary>
/// This interface describes a service to create target specific loadables.
/// Some loadable also get created by legacy services (blockbased within the 
/// Blockfolder or blockbased without an Interim-Folder). These services do 
/// implement this interface also to report problems with given loadables.
/// </summary>
public interface ILoadableCreationService
{
    /// <summary>
    /// Create a loadable for a given target, e.g. OnlineArea, OfflineArea or Loadable download.
    /// </summary>
    /// <remarks>Some services do not support FileOnlyDownload or LoadableOutputOnlyDownload.</remarks>
    /// <param name="commandObjects">List of <see cref="IIECPLObject"/>.</param>
    /// <param name="fileInfo"><see cref="FileInfo"/>.</param>
    /// <param name="targetOption">A target option.</param>
    /// <param name="contextPlcInfo">The actual target<see cref="VELVOTROInfo"/>.</param>
    /// <returns>A <see cref="ILoadableCreationResult"/>.</returns>
    ILoadableCreationResult CreateLoadable(IList commandObjects, FileInfo fileInfo, TargetOption targetOption, VELVOTROInfo contextPlcInfo);
}
