using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Online and offline global F-IO status block data needed to regenerate program data after an
    /// upload.
    /// </summary>
    internal interface IOnlineFioStatusBlockRegenerationData
    {
        /// <summary>
        ///    All GlobalFioStatusBlocks we have online
        /// </summary>
        IEnumerable<IGlobalFioStatusOnlineBlock> AllGlobalFioStatusOnlineBlocks { get; }

        /// <summary>
        ///    All offline GlobalFioStatusBlock that have a RID which is not present online.
        /// </summary>
        IDictionary<uint, IGlobalFIOStatusBlock> AllPotentialGlobalFioStatusOfflineBlocksByRid { get; }
    }
}
