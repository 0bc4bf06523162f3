/*
 * Groups password checks and additional MAC handling for blocks, working on the list of blocks to
 * download.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.DomainObject;
    using Siemens.Automation.DomainServices;
    using System.Collections.Generic;

    public interface ICopyProtectionService
    {
        /// <summary>
        /// The result is a list of block lists, so the blocks with dynamic binding come back in
        /// groups.
        /// </summary>
        IList<IList<IBlock>> GetBlocksWithDynamicBinding(IList<IBlock> blocksToDownload);
        bool IsPasswordCached(IBlock block);
        bool CheckPassword(IBlock block, SecurePassword securePassword);
        /// <summary>
        /// Generation takes the SD card and PLC serial numbers alongside the blocks, and
        /// GetAdditionalMAC returns a byte array for a single offline block.
        /// </summary>
        void GenerateAdditionalMACs(IList<IBlock> blocksToDownload, string sdCardSerialNumber, string plcSerialNumber);
        byte[] GetAdditionalMAC(IBlock offlineBlock);
    }
}
