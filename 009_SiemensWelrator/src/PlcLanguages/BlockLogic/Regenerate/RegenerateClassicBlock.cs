using System;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Regenerate
{
    /// <summary>
    /// Regenerates a classic block from its loadable binary: the interface from the binary's
    /// interface part (AsSSB) through the block interface, the body of a code block from its MC7
    /// code through the STL regenerator, into one STL network. A block that is no code block has
    /// no body besides its interface.
    /// </summary>
    internal sealed class RegenerateClassicBlock : IRegenerateClassicBlock
    {
        private readonly IBlock m_Block;

        public RegenerateClassicBlock(IBlock block)
        {
            m_Block = block ?? throw new ArgumentNullException(nameof(block));
        }

        /// <summary>
        /// True while the block has no interface regenerated yet.
        /// </summary>
        public bool InterfaceNeedsRegeneration()
        {
            var blockInterface = m_Block.BlockInterface as IBlockInterfaceOnline;
            return blockInterface != null && !blockInterface.HasRegeneratedInterface();
        }

        /// <summary>
        /// True for a code block that has MC7 code but no networks yet.
        /// </summary>
        public bool BodyNeedsRegeneration()
        {
            var loadableBinary = m_Block.LoadableBinary as IClassicLoadableBinary;
            return m_Block is ICodeBlock && loadableBinary != null && loadableBinary.IsValid
                && loadableBinary.MC7Length > 0 && !m_Block.HasCompileUnits;
        }

        public bool RegenerateInterface()
        {
            var loadableBinary = m_Block.LoadableBinary as IClassicLoadableBinary;
            if (loadableBinary == null || !loadableBinary.IsValid)
                return false;

            var blockInterface = m_Block.BlockInterface as IBlockInterfaceOnline;
            return blockInterface != null && blockInterface.RegenerateFromAsSSB(loadableBinary.ASSSB);
        }

        /// <summary>
        /// The block's networks are replaced by the regenerated code. Without a binary of its own
        /// (null) the block's loadable binary is read. Fails when the block's networks are no online
        /// networks, or the working context has no STL regenerator.
        /// </summary>
        public bool RegenerateBody(IClassicLoadableBinary loadableBinary)
        {
            loadableBinary = loadableBinary ?? m_Block.LoadableBinary as IClassicLoadableBinary;
            if (loadableBinary == null || !loadableBinary.IsValid)
                return false;

            if (!(m_Block is ICodeBlock) || loadableBinary.MC7Length == 0)
                return true;

            var identManager = m_Block.IdentManager as IIdentManager;
            var awlRegenerator = m_Block.DlcLocater().TryLoadDlc<IAwlRegenerator>(StringDefs.DlcServiceId.AwlRegenerator);
            if (identManager == null || awlRegenerator == null)
                return false;

            m_Block.CompileUnits.DeleteAll();
            var compileUnit = m_Block.CompileUnits.InsertNewCompileUnitAt(0, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.STL) as IOnlineCompileUnit;
            if (compileUnit == null)
                return false;

            return awlRegenerator.Regenerate(identManager, compileUnit, compileUnit.GetAwlCompiler(), loadableBinary.MC7);
        }
    }
}
