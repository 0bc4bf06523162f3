using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    /// <summary>
    /// Compare manager with shortened comparison.
    /// </summary>
    public interface IIECPLOptimizedCompareManager : IIECPLCompareManager
    {
        /// <summary>
        /// Compares the specified objects in a shortened way.
        /// </summary>
        IIECPLCompareResult ShortenedCompare(ICoreObject coreObject1, ICoreObject coreObject2 = null, VelvoTroContentRelevantPlcComparer plcContentRelevantPlcComparer = null);

        /// <summary>
        /// Compares the specified object pairs of an online and an offline target in a shortened way.
        /// </summary>
        IReadOnlyList<IIECPLCompareResult> ShortenedCompare(ICoreObject onlineTarget, ICoreObject offlineTarget, IReadOnlyList<Tuple<ICoreObject, ICoreObject>> objectList);
    }
}
