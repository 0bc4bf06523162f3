using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    /// <summary>
    /// Compares IECPL objects.
    /// </summary>
    public interface IIECPLCompareManager
    {
        /// <summary>
        /// Compares the specified objects.
        /// </summary>
        IIECPLCompareResult Compare(ICoreObject coreObject1, ICoreObject coreObject2 = null, VelvoTroContentRelevantPlcComparer plcContentRelevantPlcComparer = null);

        /// <summary>
        /// Compares the specified object pairs of an online and an offline target.
        /// </summary>
        IReadOnlyList<IIECPLCompareResult> Compare(ICoreObject onlineTarget, ICoreObject offlineTarget, IReadOnlyList<Tuple<ICoreObject, ICoreObject>> objectList);

        /// <summary>
        /// Returns whether monitoring is allowed for the specified object.
        /// </summary>
        bool IsMonitoringAllowed(ICoreObject coreObject);

        /// <summary>
        /// Returns whether a snapshot is allowed for the specified object.
        /// </summary>
        bool IsSnapshotAllowed(ICoreObject coreObject);
    }
}
