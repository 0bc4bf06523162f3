/*
 * Restores each coded block's link to its global-context correction data block. It uses the source
 * and target RID pairs recorded in the online program info and resolves both RIDs through the
 * block dictionary keyed by RID.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class GctxCorrectionDbLinkRegenerator : IDataRegenerator
    {
        private readonly IDictionary<uint, IFBlock> m_AllFBlocks;
        private readonly IFailsafeProgramInfo m_ProgrammInfo;

        public GctxCorrectionDbLinkRegenerator(IDictionary<uint, IFBlock> allFBlocks,
                                               IFailsafeProgramInfo programmInfo)
        {
            this.m_AllFBlocks = allFBlocks;
            this.m_ProgrammInfo = programmInfo;
        }

        #region IDataRegenerator implementation

        public bool Regenerate()
        {
            foreach (IRidLinkElement ridLinkElement in
                     this.m_ProgrammInfo.FromCodedToCorrectionElementsNeverCopy)
            {
                // A pair is skipped when either RID is missing from the dictionary or the source
                // already has a correction block, so the first pair for a given source wins.
                // Skipped pairs never make Regenerate return false.
                if (this.m_AllFBlocks.TryGetValue(ridLinkElement.SourceRid, out IFBlock sourceBlock) &&
                    this.m_AllFBlocks.TryGetValue(ridLinkElement.TargetRid, out IFBlock targetBlock) &&
                    !((IFCodeBlock) sourceBlock).HasGlobalContextCorrectionBlock)
                {
                    ((IFCodeBlock) sourceBlock).GlobalContextCorrectionBlock =
                        (IFDataBlock) targetBlock;
                }
            }

            return true;
        }

        #endregion
    }
}
