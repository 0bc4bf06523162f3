/*
 * Decides uniqueness by asking the legacy block uniqueness service for a unique name in the target
 * for the given block type. A name counts as unique only if the service hands the same name back.
 * Since reserveName keeps its default of false, the proposed name is not held.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.Blocks.DOL.Namespaces
{
    internal class BlockUniquenessValidatorForTarget : IUniquenessValidator
    {
        private readonly ICoreObject m_Target;
        private readonly ExtendedBlockType m_BlockType;
        private readonly Siemens.Welrator.Lang.Blocks.DOLInternal.ILegacyBlockUniquenessService m_BlockUniquenessService;

        public BlockUniquenessValidatorForTarget(ICoreObject target, ExtendedBlockType blockType, Siemens.Welrator.Lang.Blocks.DOLInternal.ILegacyBlockUniquenessService blockUniquenessService)
        {
            m_Target = target ?? throw new ArgumentNullException("target");
            m_BlockUniquenessService = blockUniquenessService ?? throw new ArgumentNullException("blockUniquenessService");
            m_BlockType = blockType;
        }

        public bool IsUniqueFullyQualifiedName(string fullyQualifiedName)
        {
            // Uses string equality. Any other returned value, including null, gives false. A null
            // name makes GetUniqueName throw ArgumentNullException.
            return m_BlockUniquenessService.GetUniqueName(m_Target, fullyQualifiedName, m_BlockType) == fullyQualifiedName;
        }
    }
}
