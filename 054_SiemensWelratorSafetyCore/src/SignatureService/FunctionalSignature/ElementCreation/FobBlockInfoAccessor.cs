/*
 * Provides block information for the F organisation block and exposes its code content as a target
 * that other templates can extend. LocalCodeContent is computed lazily: the template data's code
 * content passes through each feature filter in turn, and the result is cached.
 * ResetFilteredLocalContent drops the cache, so the next read filters again. LocalTemplateData is
 * fetched once in the constructor for the FOB block type, target block and the CPU's safety system
 * version.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class FobBlockInfoAccessor : BaseBlockInfoAccessor, ICodeTemplateExtendable
    {
        /// <summary>
        /// Null until LocalCodeContent is first read or after a reset; otherwise holds the filtered
        /// result.
        /// </summary>
        private CodeTemplate m_FilteredLocalCodeContent;
        private readonly IFOrganisationBlock m_Fob;
        private readonly IEnumerable<ICodeExpectationFeatureFilter> m_CodeExpectationFeatureFilters;

        public override CodeTemplate LocalCodeContent
        {
            get
            {
                // Filters are chained, with each receiving the previous filter's output. With no
                // filters, the unfiltered content is cached as is.
                if(m_FilteredLocalCodeContent == null)
                {
                    var localCodeContent = LocalTemplateData.LocalCodeContent;
                    foreach(var codeExpectationFeatureFilter in m_CodeExpectationFeatureFilters)
                    {
                        localCodeContent = codeExpectationFeatureFilter.FilterByUnusedFeature(localCodeContent);
                    }
                    m_FilteredLocalCodeContent = localCodeContent;
                }
                return m_FilteredLocalCodeContent;
            }
        }

        public override string GetName()
        {
            return m_Fob.BlockName;
        }

        public override BlockType GetBlockType()
        {
            return BlockType.FOB;
        }

        /// <summary>
        /// The base receives BlockType.FOB, TargetBlocks.FOB and the safety system version read
        /// from the block's CPU program settings.
        /// </summary>
        public FobBlockInfoAccessor(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory,
                                     IDriverTemplateAccess driverTemplateAccess,
                                     IFOrganisationBlock fob, IEnumerable<ICodeExpectationFeatureFilter> codeExpectationFeatureFilters) : base(functionalSignatureBlFactory,
                                                                driverTemplateAccess,
                                                                BlockType.FOB,
                                                                TargetBlocks.FOB,
                                                                fob.FCpu.FProgramSettings.SafetySystemVersion)
        {
            m_Fob = fob ?? throw new ArgumentNullException(nameof(fob));
            m_CodeExpectationFeatureFilters = codeExpectationFeatureFilters ?? throw new ArgumentNullException(nameof(codeExpectationFeatureFilters));

            // Uses the target block and safety system version stored by the base constructor, so
            // it must run after the base has initialized them.
            LocalTemplateData = functionalSignatureBlFactory.GetBlockTemplateData(driverTemplateAccess, GetBlockType(), LocalTargetBlock, m_SafetySystemVersion);
        }
        
        /// <summary>
        /// Get-only; assigned once in the constructor and used as the source for the filtered code
        /// content.
        /// </summary>
        public BlockTemplateDatas.IBlockTemplateData LocalTemplateData { get; }

        /// <summary>
        /// Call after the underlying content changes so the filters are applied again on the next
        /// read.
        /// </summary>
        public void ResetFilteredLocalContent()
        {
            m_FilteredLocalCodeContent = null;
        }
    }
}
