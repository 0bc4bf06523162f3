using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
    /// <summary>
    /// Access the system blocks used during compile process.
    /// </summary>
    internal interface ISystemBlocksService
    {
        /// <summary>
        /// Gets the requested system blocks. 
        /// </summary>
        IFObject GetSystemBlock(SystemBlockInformation systemBlockInformation);

        /// <summary>
        /// Gets the requested communication block. 
        /// </summary>
        IFBlock GetCpuCommunicationBlock(CpuCommunicationBlockInformation communicationBlockInformation);
  
        /// <summary>
        /// Determines if the version GUID belongs to a CPU communication block (FCLSendDS, FCLReceiveDS).
        /// </summary>
        /// <remarks> 
        /// Message types will not be treated as CPU communication blocks.
        /// </remarks>
        bool IsCommunicationBlock(Guid versionGuid);

        /// <summary>
        /// Nomen est omen
        /// </summary>
        bool IsProfibusCommunicationBlock(Guid versionGuid);
    }
}
