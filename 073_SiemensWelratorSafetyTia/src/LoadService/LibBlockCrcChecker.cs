/*
 * Checks that each offline F-library block matches its online counterpart by comparing two CRCs.
 * For every offline block with an F-library extension, it resolves the block's RID and fetches the
 * online block for that RID. It then compares the offline optimization and code CRCs with the
 * first and second entries of the online CRC array, and the first mismatch returns false.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Regenerator which checks the CRC of each LibraryBlock.
    /// </summary>
    internal class LibBlockCrcChecker : IDataRegenerator
    {
        private readonly IFailsafeOnlineService m_FailsafeOnlineService;
        private readonly IEnumerable<IFBlock> m_AllOfflineFBlocks;

        public LibBlockCrcChecker(IOnlineRegenerationData onlineRegenerationData)
        {
            m_AllOfflineFBlocks = onlineRegenerationData.AllFBlocks;
            m_FailsafeOnlineService = onlineRegenerationData.FailsafeOnlineService;
        }

        public bool Regenerate()
        {
            foreach (IFBlock fBlock in m_AllOfflineFBlocks.Where(t => t.HasBlockExtension && t.FBlockExtension is Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFLibraryBlock))
            {
                uint rId = m_FailsafeOnlineService.GetBlockRid(fBlock.ExtractEncapsulatedCoreObject());
                IFOnlineBlock onlineBlock = m_FailsafeOnlineService.GetOnlineBlockFromEsOnlineTree(rId);
                // Index 0 is compared with the optimization CRC and index 1 with the code CRC, so
                // the online array needs at least two entries.
                if (fBlock.LoadableBinary.FailsafeOptiCrc != onlineBlock.FailsafeOptiAndCodeCrc[0])
                {
                    return false;
                }

                if (fBlock.LoadableBinary.FailsafeCodeCrc != onlineBlock.FailsafeOptiAndCodeCrc[1])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
