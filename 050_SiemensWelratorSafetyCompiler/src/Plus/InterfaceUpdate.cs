/*
 * Brings an F block's interface up to date, choosing the path by the block's runtime type. Data
 * blocks get an interface update without error validation. Compiled instance DBs of non-generated
 * function blocks are compiled instead, and if configured a failed update falls back to a compile.
 * Code blocks are patched through the block patcher when locked and user know-how protected, and
 * otherwise get a validated interface update; each path returns whether it succeeded.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CommonLogic.DOLInternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus
{
    internal class InterfaceUpdate : IInterfaceUpdate
    {
        private readonly IBlockPatcher m_BlockPatcher;
        /// <summary>
        /// Off by default. When set, a failed data block interface update is followed by a compile
        /// of that data block, and the compile's result is returned instead.
        /// </summary>
        private readonly Boolean m_RecompileDbIfUpdateNotSuccessfull;
     
        public InterfaceUpdate(IBlockPatcher blockPatcher, Boolean recompileDbIfUpdateNotSuccessfull = false)
        {
            m_BlockPatcher = blockPatcher;
            m_RecompileDbIfUpdateNotSuccessfull = recompileDbIfUpdateNotSuccessfull;
        }

        /// <summary>
        /// Null throws ArgumentNullException. Data blocks are tried before code blocks, and a block
        /// that is neither throws ArgumentOutOfRangeException.
        /// </summary>
        public Boolean UpdateBlock(IFBlock blockBase)
        {
            if(blockBase == null)
            {
                throw new ArgumentNullException("blockBase");
            }
            IFDataBlock fDataBlock = blockBase as IFDataBlock;
            if(fDataBlock != null)
            {
                return UpdateBlock(fDataBlock);
            }
            IFCodeBlock fCodeBlock = blockBase as IFCodeBlock;
            if(fCodeBlock != null)
            {
                return UpdateBlock(fCodeBlock);
            }
            throw new ArgumentOutOfRangeException("blockBase");
        }

        public Boolean UpdateBlock(IFDataBlock dataBlock)
        {
            if(dataBlock == null)
            {
                throw new ArgumentNullException("dataBlock");
            }

            // Null for a data block that is not an instance DB, so such a block never takes the
            // compile path below.
            IFInstanceDataBlock fInstanceDataBlock = dataBlock as IFInstanceDataBlock;
            // A compiled instance DB whose function block exists and is not compiler
            // generated is fully compiled instead of updated.
            if (dataBlock.CompileState != ChangeState.Uncompiled && fInstanceDataBlock != null && fInstanceDataBlock.HasFunctionBlock && fInstanceDataBlock.FunctionBlock.FBlockExtension.Origin != FBlockExtensions.BlockOrigin.CompilerGenerated)
            {
                return fInstanceDataBlock.Compile();
            }

            // validateErrors is false here, unlike the validated update on the code block path.
            Boolean updateSuccessfull = dataBlock.BlockInterface.UpdateBlockInterface(validateErrors: false);
            if(!updateSuccessfull && m_RecompileDbIfUpdateNotSuccessfull)
            {
                updateSuccessfull = dataBlock.Compile();
            }

            return updateSuccessfull;
        }

        public Boolean UpdateBlock(IFCodeBlock codeBlock)
        {
            if(codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }

            // Only blocks that are both user know-how protected and locked are patched; an
            // unlocked protected block takes the ordinary interface update.
            if(codeBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
            {
                return UpdateKhpBlock(codeBlock);
            }

            return UpdateNonKhpBlock(codeBlock);
        }

        /// <summary>
        /// Returns exactly what PatchBlock reports for the stored patcher.
        /// </summary>
        private Boolean UpdateKhpBlock(IFCodeBlock codeBlock)
        {
            if(!codeBlock.PatchBlock(m_BlockPatcher))
            {
                return false;
            }
            
            return true;
        }

        private Boolean UpdateNonKhpBlock(IFCodeBlock codeBlock)
        {
            if(!codeBlock.BlockInterface.UpdateBlockInterface(validateErrors: true))
            {
                return false;
            }
            
            return true;
        }
    }
}
