using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Browsables
{

    /// <summary>
    /// Also offers a batch read for several tag tables and a check whether a given table exists.
    /// </summary>
    public interface IOnlineTagTableBrowsableCache
    {
        /// <summary>
        /// Retrieves comprehensive browsable information about the online tag table
        /// The method should be absolute performant within the first 10 seconds of the PLC's uptime
        /// While a cache is used, cache invalidation happens to ensure fresh values all over the uptime
        /// </summary>
        /// <param name="onlineTagTable"></param>
        /// <returns></returns>
        IBrowsable ReadOnlineTags(ICoreObject onlineTagTable);
        /// <summary>
        /// Batch form of ReadOnlineTags, taking one tag table per list entry.
        /// </summary>
        IList<IBrowsable> ReadOnlineTagsForMultipleTagTables(IList<ICoreObject> onlineTagTables);
        bool Exists(ICoreObject onlineTagTable);
    }
}
