/*
 * Declares the callbacks a target cache uses: a reachability check for a controller target based
 * on its ES version, a refresh of target info, and a merge of online blocks into the cached
 * objects that skips the given block classes and can include PLC entities.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    internal interface IOnlinePlusTargetCacheUpdateCallback
    {
        bool IsOnlinePlcReachableDueToEsVersion(ICoreObject targetCacheControllerTarget);

        void UpdateTargetInfoCacheInformation();
        void MergeWithCacheObjects(ICollection onlineBlocks, IEnumerable<BlockClass> ignoreTypes, bool includePlcEntities);
    }
}
