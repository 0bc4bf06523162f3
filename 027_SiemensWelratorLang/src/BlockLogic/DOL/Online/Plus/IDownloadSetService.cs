using Siemens.Welrator.PlcLanguages.Online;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// This interface allows to get/set and check status of a downloadTimeStamp which is stored per module instance.
    /// </summary>
    // The same service as the online part's IDownloadSetService, which the tag table upload takes.
    public interface IDownloadSetService : Siemens.Welrator.Lang.Online.IDownloadSetService
    {
        /// <summary>
        /// Add an idList with the given timestamp into the pair connected to the current download-module. 
        /// If there is already an idList connected to the given timestamp, the idList is overwritten with the new one.
        /// </summary>
        /// <param name="downloadTimeStamp"></param>
        /// <param name="idList"></param>
        void Add(ulong downloadTimeStamp, IEnumerable<OnlineID> idList);

        /// <summary>
        /// Returns true, if the given combination of timestamp and idlist is part of the current downloadset (stored per module).
        /// </summary>
        /// <param name="timestamp">will be checked.</param>
        /// <param name="id">the onlineid.</param>
        /// <returns></returns>
        bool Contains(ulong timestamp, OnlineID id);

        /// <summary>
        /// Calls the clean method of service.
        /// </summary>
        void Clear();
    }
}
