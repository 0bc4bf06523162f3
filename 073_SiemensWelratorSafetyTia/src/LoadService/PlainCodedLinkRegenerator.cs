/*
 * Re-creates the coded-to-plain "always copy" links recorded in the failsafe program info,
 * resolving each link's source and target RIDs through the block dictionary. A link is added only
 * when both RIDs resolve and the source block has no always-copy link to a plain block yet.
 * Entries with unknown RIDs are skipped without error, and of several entries for one source only
 * the first adds a link. Regenerate always returns true.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Provides functionality to regenerate the links between plain FBs that are copied with a coded FB.
    /// </summary>
    internal class PlainCodedLinkRegenerator : IDataRegenerator
    {
        private readonly IDictionary<uint, IFBlock> m_AllFBlocks;
        private readonly IFailsafeProgramInfo m_ProgrammInfo;
        private readonly IPlainCodedLinkLogic m_PlainCodedLinkLogic;

        public PlainCodedLinkRegenerator(IDictionary<uint, IFBlock> allFBlocks, IFailsafeProgramInfo programmInfo, IPlainCodedLinkLogic plainCodedLinkLogic)
        {
            m_AllFBlocks = allFBlocks;
            m_ProgrammInfo = programmInfo;
            m_PlainCodedLinkLogic = plainCodedLinkLogic;
        }

        public bool Regenerate()
        {
            foreach (IRidLinkElement ridLinkElement in m_ProgrammInfo.FromCodedToPlainAlwaysCopy)
            {
                IFBlock sourceBlock;
                IFBlock targetBlock;
                if (m_AllFBlocks.TryGetValue(ridLinkElement.SourceRid, out sourceBlock) && m_AllFBlocks.TryGetValue(ridLinkElement.TargetRid, out targetBlock))
                {
                    if (!m_PlainCodedLinkLogic.HasAlwaysCopyLinkToPlainBlock(sourceBlock))
                    {
                        m_PlainCodedLinkLogic.AddCodedToPlainAlwaysCopyLink(sourceBlock, targetBlock);
                    }
                }
            }
            return true;
        }
    }
}
