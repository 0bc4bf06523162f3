/*
 * Holds the state shared by block info accessors. The constructor checks and stores a factory, a
 * template access object, the block type, the target block and the safety system version.
 * Subclasses supply the name, the block type and the local code template.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{

    internal abstract class BaseBlockInfoAccessor : IBlockInfoAccessor
    {
        protected readonly IDriverTemplateAccess m_DriverTemplateAccess;
        protected readonly string m_SafetySystemVersion;
        public abstract CodeTemplate LocalCodeContent { get; }


        public abstract string GetName();
        public abstract BlockType GetBlockType();


        protected IPlainFunctionalSignatureBlFactory FunctionalSignatureBlFactory { get; }
        protected BlockType LocalBlockType { get; }
        public TargetBlocks LocalTargetBlock { get; }

        /// <summary>
        /// Throws before any member is set if the version is null or empty, or if the factory or
        /// the template access is null; the two enum values are stored without checks.
        /// </summary>
        protected BaseBlockInfoAccessor(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory, IDriverTemplateAccess driverTemplateAccess, BlockType blockType, TargetBlocks targetBlock, string safetySystemVersion)
        {
            if (string.IsNullOrEmpty(safetySystemVersion))
            {
                throw new ArgumentException($"'{nameof(safetySystemVersion)}' cannot be null or empty.", nameof(safetySystemVersion));
            }
            FunctionalSignatureBlFactory = functionalSignatureBlFactory ?? throw new ArgumentNullException(nameof(functionalSignatureBlFactory));
            m_DriverTemplateAccess = driverTemplateAccess ?? throw new ArgumentNullException(nameof(driverTemplateAccess));
            LocalBlockType = blockType;
            LocalTargetBlock = targetBlock;
            m_SafetySystemVersion = safetySystemVersion;
        }
    }
}
