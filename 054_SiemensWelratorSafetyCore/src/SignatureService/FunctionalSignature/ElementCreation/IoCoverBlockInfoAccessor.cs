/*
 * Describes one I/O cover block of a safety module: its block type, target block, template data
 * and partner cover. The constructor loads the block template data once from the factory. The
 * block name is looked up lazily from the module's cover driver concept and then cached.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.BlockTemplateDatas;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class IoCoverBlockInfoAccessor : BaseBlockInfoAccessor, IIoCoverBlockInfoAccessor
    {
        private string m_BlockName;

        public IBlockTemplateData LocalTemplateData { get; }

        /// <summary>
        /// Reads through to the template data, so integrators that write to LocalCodeContent change
        /// the cover's template data.
        /// </summary>
        public override CodeTemplate LocalCodeContent => LocalTemplateData.LocalCodeContent;

        /// <summary>
        /// Null until a caller sets it, as the bidirectional generator does for each pair.
        /// </summary>
        public IIoCoverBlockInfoAccessor PartnerCover { get; set; }

        private IDiverseFModule Module { get; }

        public IoCoverBlockInfoAccessor(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IDriverTemplateAccess driverTemplateAccess,
            BlockType blockType,
            TargetBlocks targetBlock,
            IDiverseFModule module) : base(functionalSignatureBlFactory, driverTemplateAccess, blockType, targetBlock,
            module.NonDiverseFModule.FCpu.FProgramSettings.SafetySystemVersion)
        {
            Module = module ?? throw new ArgumentNullException("module");
            // Built after the base constructor has run, because it uses the driver access, block
            // type, target and safety system version stored there.
            LocalTemplateData =
                FunctionalSignatureBlFactory.GetBlockTemplateData(m_DriverTemplateAccess, LocalBlockType,
                    LocalTargetBlock, m_SafetySystemVersion);
        }

        /// <summary>
        /// The first call computes the name and later calls reuse it. The "!!UNKNOWN!!" fallback is
        /// not empty, so it is cached as well.
        /// </summary>
        public override string GetName()
        {
            if (string.IsNullOrEmpty(m_BlockName))
            {
                m_BlockName = GenerateCoverBlockName();
            }

            return m_BlockName;
        }

        public override BlockType GetBlockType()
        {
            return LocalBlockType;
        }

        public DirectionType GetDirectionType()
        {
            // Looks up the static block-type map; a block type missing from it throws
            // KeyNotFoundException.
            return BlockTemplateData.BlockType2DirectionType[LocalBlockType];
        }

        public IDiverseFModule GetModule()
        {
            return Module;
        }

        public IIoCoverBlockInfoAccessor GetPartnerCover()
        {
            return PartnerCover;
        }

        /// <summary>
        /// The out-direction cover takes the shadow schema's name; every other block type takes the
        /// user-relevant schema's name. If the needed schema is not found, it returns
        /// "!!UNKNOWN!!".
        /// </summary>
        private string GenerateCoverBlockName()
        {
            var driverCover = Module.NonDiverseFModule.GetDriverConceptModule<ICoverModule>();

            if (LocalBlockType == BlockType.CoverInoutOut)
            {
                if (driverCover.TryGetShadowSchema(out var driverCoverSchema))
                {
                    return driverCoverSchema.Name;
                }
            }
            else
            {
                if (driverCover.TryGetUserRelevantSchema(out var driverCoverSchema))
                {
                    return driverCoverSchema.Name;
                }
            }

            return "!!UNKNOWN!!";
        }
    }
}
