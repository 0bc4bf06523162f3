using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Handles online comparison and caching for blocks that exist in two forms, as described in
    /// the summaries below.
    /// </summary>
    internal interface ISPLOnlineExtensionHandler
    {
        /// <summary>
        ///     Contains all PLC blocks treated as equal because they are IecPlBlocks (blocks that have iecpl + plc version,
        ///     either one can be used).
        /// </summary>
        IDictionary<uint, ICoreObject> BlocksIecplTreatedAsEqual { get; }

        /// <summary>
        ///     Contains all PLC blocks treated as equal because when F-Blocks (blocks that have safety + plc version,
        ///     either one can be used).
        /// </summary>
        IDictionary<uint, ICoreObject> BlocksFTreatedAsEqual { get; }

        /// <summary>
        /// Returns the filter objects and trim attributes used when exploring online.
        /// </summary>
        Error ExpandExplore(out IList filterObjects, out IList trimAttributes);

        Error ExtendOnlineCacheObject();

        Error GetClassRidForBlock(ICoreObject offlineBlock, out Rid onlineClassRid);

        Error GetInstanceRidForBlock(out Rid onlineInstanceRid);

        Error GetObjectTypeName(out string objectTypeName);

        /// <summary>
        /// Compares an online block, given by Rid, with its offline counterpart.
        /// </summary>
        bool CompareBlock(IOMSConnection omsConnection, Rid onlineBlock, ICoreObject offlineBlock);

        /// <summary>
        /// Clears the treated-as-equal dictionaries and other state kept between loads.
        /// </summary>
        void Reset();
    }
}
