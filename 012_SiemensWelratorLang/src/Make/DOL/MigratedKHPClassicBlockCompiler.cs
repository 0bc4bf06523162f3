/*
 * Compiles a migrated know-how-protected classic block by patching it rather than compiling its
 * source. The base Compile calls DoCompile only after the attribute and already-compiled checks
 * pass. DoCompile first confirms that the block's classic target context matches whether the PLC
 * is classic, and then patches the block.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Make.DOL;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Build.InMemory.DataBlockMetaData;
using Siemens.Welrator.PlcLanguages.BlockLogic.DOLInternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.Make.DOL
{
    internal sealed class MigratedKHPClassicBlockCompiler : ProtectedBlockCompilerBase
    {
        public MigratedKHPClassicBlockCompiler(IBlock compileBlock, IMakeContext makeContext, Func<ICoreObject, IIecplFeedbackContext> getCompileFeedback)
            : base(compileBlock, makeContext, "BL_COMPILE_NOT_POSSIBLE_KHP", getCompileFeedback)
        {
        }

        protected override bool DoCompile()
        {
            if (!CheckProtectedBlockForCompile())
                return false;

            return PatchProtectedBlock();
        }

        private bool CheckProtectedBlockForCompile()
        {
            // On a mismatch, the default message "BL_COMPILE_NOT_POSSIBLE_KHP" is logged once and
            // the compile fails. The base ReturnError then marks the block out of date.
            bool classicTargeted = Block.IsClassicTargetContext();
            if (classicTargeted != Block.PLC.IsClassicPLC)
            {
                LogDefaultMessage();
                return false;
            }

            return true;
        }
    }
}
