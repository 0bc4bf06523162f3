/*
 * Compiles system know-how-protected Plus blocks. Blocks that are not Plus code blocks succeed
 * with no work. Code blocks are recoded first. Those whose kind is not SystemKHP may be patched
 * and must keep a consistent callee list. Every code block's family key must also match the
 * target.
 */
using System;
using Siemens.Welrator.Lang.Make.DOL;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.ObjectConsistency;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.Blocks.Internal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Make;
using Siemens.Welrator.Lang.ProgramParts.DOLExternal;
using Siemens.Automation.ObjectFrame.LegacyAdapter;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.Make;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Make.DOL.Events;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Make.DOL.Logging;
using Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager;

namespace Siemens.Welrator.Lang.Make.DOL
{
    internal sealed class SystemKHPPlusBlockCompiler : ProtectedBlockCompilerBase
    {
        public SystemKHPPlusBlockCompiler(IBlock compileBlock, IMakeContext makeContext, Func<ICoreObject, IIecplFeedbackContext> getCompileFeedback)
            : base(compileBlock, makeContext, "BL_COMPILE_NOT_POSSIBLE_KHP", getCompileFeedback)
        {
        }

        protected override bool DoCompile()
        {
            IPlusCodeBlock pcBlock = Block as IPlusCodeBlock;
            // Returning true lets the base Compile report success for non-code blocks.
            if (pcBlock == null)
                return true;

            BlockCompileSupport.Recode(pcBlock);

            if (pcBlock.Kind != BlockKind.SystemKHP)
            {
                // When patching is not possible, the callee-list check still runs, on the
                // unpatched block.
                if (IsUpdateProtectedBlockForCompilePossible(pcBlock))
                {
                    if (!PatchProtectedBlock())
                    {
                        return false;
                    }
                }

                if (!BlockCompileSupport.CheckCalleeList(pcBlock))
                {
                    LogMessage("BL_COMPILE_NOT_POSSIBLE_KHP_CALLED_BLOCK_CHANGED");
                    // After a patch, PatchProtectedBlock has already set the default-message flag,
                    // so this call logs nothing.
                    LogDefaultMessage();
                    return false;
                }
            }

            if (!CheckFamilyKeyProtectedBlockForCompile())
            {
                LogMessage("BL_COMPILE_NOT_POSSIBLE_KHP_DIFFERENT_FAMILY");
                LogDefaultMessage();
                return false;
            }

            return true;
        }

        /// <summary>
        /// GRAPH blocks can always be patched. Other blocks need ReadOnlyWithPublicApi protection
        /// and a non-empty password.
        /// </summary>
        private static bool IsUpdateProtectedBlockForCompilePossible(IPlusCodeBlock block)
        {
            if (block.Language == ProgrammingLanguage.S7_GRAPH)
                return true;

            ICoreAttributes attributes = block.CoreObject.GetCoreAttributes();
            return (attributes.Protection == ProtectionMode.ReadOnlyWithPublicApi && !string.IsNullOrEmpty(attributes.Password));
        }
    }
}
