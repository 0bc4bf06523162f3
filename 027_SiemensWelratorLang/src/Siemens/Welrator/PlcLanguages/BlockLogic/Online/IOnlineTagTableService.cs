/*
 * Declares tag table access per online target, covering its cache, pairs of online and offline
 * tables under a tag folder, all tables, a content-updated notice and cleanup, on top of the
 * online-only tag table provider it extends.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    internal interface IOnlineTagTableService : IOnlineOnlyTagTableProvider
    {
        OnlinePlusTargetTagTableCache GetTagTableCache(ICoreObject onlineTarget);

        IReadOnlyCollection<TagTablePair> GetOnlineOfflineTagTablePairs(ICoreObject onlineTarget, ICoreObject tagFolder);

        ICollection<ICoreObject> GetAllTagTables(ICoreObject onlineTarget);

        void NotifyOnlineContentUpdated(ICoreObject onlineTarget);

        void CleanupOnlineObjects(ICoreObject onlineTarget);
    }
}
