/*
 * Wraps one F-communication as a block info accessor, so that its block template and code can be
 * looked up by block type, target block and safety system version. The base constructor receives
 * the safety system version from the communication's F-CPU program settings. The constructor then
 * fetches the template data once, and LocalCodeContent reads from that stored template. Name,
 * instance name and direction are worked out from the stored communication and block type each
 * time they are asked for.
 */
#pragma warning disable 1591

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using System;
    using BlockTemplateDatas;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Interface.FOM;

    internal class FLinkCoverBlockInfoAccessor : BaseBlockInfoAccessor, IFLinkCoverBlockInfoAccessor
    {
        private readonly IFCommunication m_FCommunication;

        public FLinkCoverBlockInfoAccessor(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IDriverTemplateAccess driverTemplateAccess, BlockType blockType,
            TargetBlocks targetBlock,
            IFCommunication fCommunication) : base(functionalSignatureBlFactory, driverTemplateAccess, blockType,
            targetBlock,
            fCommunication.FCpu.FProgramSettings.SafetySystemVersion)
        {
            this.m_FCommunication =
                fCommunication ?? throw new ArgumentNullException(nameof(fCommunication));
            // Runs after the base constructor has set the factory, template access, block type,
            // target block and version fields that this lookup reads, so the template is resolved
            // once per accessor.
            this.LocalTemplateData = FunctionalSignatureBlFactory.GetBlockTemplateData(this.m_DriverTemplateAccess,
                this.LocalBlockType, this.LocalTargetBlock, this.m_SafetySystemVersion);
        }

        public IBlockTemplateData LocalTemplateData { get; }

        public override CodeTemplate LocalCodeContent => this.LocalTemplateData.LocalCodeContent;

        /// <summary>
        /// Returns the communication's schema name, while GetIdentifierName returns its instance
        /// name.
        /// </summary>
        public override string GetName()
        {
            return this.m_FCommunication.Schema.Name;
        }

        public override BlockType GetBlockType()
        {
            return this.LocalBlockType;
        }

        public DirectionType GetDirectionType()
        {
            // The direction comes from the static block-type-to-direction lookup indexed by the
            // stored block type, so each block type this accessor is built with needs an entry
            // there.
            return BlockTemplateData.BlockType2DirectionType[this.LocalBlockType];
        }

        public IFCommunication GetCommunication()
        {
            return this.m_FCommunication;
        }

        public string GetIdentifierName()
        {
            return this.m_FCommunication.Instance.Name;
        }
    }
}
