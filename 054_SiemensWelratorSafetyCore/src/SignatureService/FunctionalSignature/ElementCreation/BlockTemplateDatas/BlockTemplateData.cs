/*
 * Resolves the driver block template and the code template for one block type and target block,
 * fetching both lazily through the driver template access. The constructor only stores its inputs.
 * The first read of LocalCodeContent reads LocalBlockTemplate, which fetches the block by type. It
 * then asks for the template name that matches the target block and safety system version, and
 * loads that template by name. Both results are cached in the protected fields, so later reads
 * reuse them.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.BlockTemplateDatas {
    internal class BlockTemplateData : IBlockTemplateData {
        protected readonly string m_SafetySystemVersion;

        /// <summary>
        /// Static lookup from block type to data direction, shared by all instances. FOB is listed
        /// with Undefined rather than left out.
        /// </summary>
        public static readonly IDictionary<BlockType, DirectionType> BlockType2DirectionType =
            new Dictionary<BlockType, DirectionType> {
                { BlockType.CoverIn, DirectionType.SingleDirectionIn },
                { BlockType.CoverOut, DirectionType.SingleDirectionOut },
                { BlockType.ComCoverRec, DirectionType.SingleDirectionIn },
                { BlockType.ComCoverSend, DirectionType.SingleDirectionOut },
                { BlockType.CoverInoutIn, DirectionType.BiDirectionIn },
                { BlockType.CoverInoutOut, DirectionType.BiDirectionOut },
                { BlockType.FOB, DirectionType.Undefined },
                { BlockType.OpcUaProvider, DirectionType.SingleDirectionOut }
            };

        protected IPlainFunctionalSignatureBlFactory FunctionalSignatureBlFactory { get;}
        protected IDriverTemplateAccess DriverTemplateAccess { get;}

        public BlockType LocalBlockType { get;}
        public TargetBlocks LocalTargetBlock { get;}

        protected CodeTemplate m_Template;
        public CodeTemplate LocalCodeContent {
            get {
                // A null result is not cached, so every later read attempts the resolution again.
                if (m_Template == null) {
                    InitializeBlockTemplate();
                }
                return m_Template;
            }
        }

        protected BlockTemplate m_BlockTemplate;

        public BlockTemplate LocalBlockTemplate {
            get {
                // Fetched once by block type and reused, including by InitializeBlockTemplate
                // through this property.
                if (m_BlockTemplate == null) {
                    m_BlockTemplate = DriverTemplateAccess.GetBlockByType(LocalBlockType);
                }
                return m_BlockTemplate;
            }
        }

        public BlockTemplateData(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IDriverTemplateAccess driverTemplateAccess, BlockType blockType, TargetBlocks targetBlock,
            string safetySystemVersion) {
            // The version is stored before the null checks and may itself be null. It is used only
            // when the template name is resolved.
            m_SafetySystemVersion = safetySystemVersion;
            if (functionalSignatureBlFactory == null) {
                throw new ArgumentNullException("functionalSignatureBlFactory");
            }
            if (driverTemplateAccess == null) {
                throw new ArgumentNullException("driverTemplateAccess");
            }
            FunctionalSignatureBlFactory = functionalSignatureBlFactory;
            DriverTemplateAccess = driverTemplateAccess;
            LocalBlockType = blockType;
            LocalTargetBlock = targetBlock;
        }

        private void InitializeBlockTemplate() {
            // Reads LocalBlockTemplate, so this call also loads the block template if it is not
            // cached yet.
            var templName = DriverTemplateAccess.GetTemplateNameForTargetBlock(LocalBlockTemplate, LocalTargetBlock, m_SafetySystemVersion);
            m_Template = DriverTemplateAccess.GetTemplateByName(LocalBlockTemplate, templName);
        }
    }
}
