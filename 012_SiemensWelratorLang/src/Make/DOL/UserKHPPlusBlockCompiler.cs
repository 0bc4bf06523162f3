/*
 * Compiles user know-how-protected Plus blocks, whose default message is
 * "BL_COMPILE_NOT_POSSIBLE_KHP2". DoCompile checks, in order, the security flag, extension memory,
 * binding and family key, and then patches the block. Data blocks are also compiled when they are
 * not in Flash state or a rebuild was requested. The compile then fails if the block carries the
 * CalleeList_IsInconsistent expando flag.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.ActiveData;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.DOLInternal;
using Siemens.Welrator.Lang.Build.Interfaces;
using Siemens.Welrator.Lang.ProgramParts.DOLExternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic.LoadableBinary;
using Siemens.Welrator.Lang.Make.DOL;
using Siemens.Welrator.Lang.Build.LoadableBinary.Content;
using Siemens.Welrator.Lang.Build.LoadableBinary.ProtectBlock;
using Siemens.Welrator.Lang.Make.DOL.Logging;
using Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager;

namespace Siemens.Welrator.Lang.Make.DOL
{
    internal sealed class UserKHPPlusBlockCompiler : ProtectedBlockCompilerBase
    {
        public UserKHPPlusBlockCompiler(IBlock compileBlock, IMakeContext makeContext, Func<ICoreObject, IIecplFeedbackContext> getCompileFeedback)
            : base(compileBlock, makeContext, "BL_COMPILE_NOT_POSSIBLE_KHP2", getCompileFeedback)
        {
        }

        protected override bool DoCompile()
        {
            if (!CheckProtectedBlockForCompile())
                return false;

            // After a successful patch, the default-message flag is set, so any later failure logs
            // only its own messages.
            if (!PatchProtectedBlock())
                return false;

            if (Block is IDataBlock)
            {
                // Fix "Compilation of download only objects not requested" for: instance DBs (TIA original DBs created in the compiler) and IDataBlocks generated from C# blocks
                if (Block.CurrentChangeState != ChangeState.Flash || this.MakeContext.Selection.Rebuild)
                {
                    // A failed data-block compile returns false, and ReturnError does not repeat
                    // the default message.
                    if (!Block.Compile())
                    {
                        return false;
                    }

                    // Assure that immediatly after compile of the block the interface versions are valid for the LB
                    Block.CacheLoadMemorySize(true);
                }
            }

            // Read from IECPL expando data, which defaults to false when the flag is absent.
            bool calleeListInconsistent = ((IBusinessLogicObject)Block).CoreObject.GetIECPLExpandoData<bool>("CalleeList_IsInconsistent", false);
            if (calleeListInconsistent)
            {
                // Fatal - KHP2-H depending outdated KHP2-D not compiled
                LogMessage("BL_FATAL");
                // Logged explicitly because the patch has already silenced the default message.
                LogMessage("BL_COMPILE_NOT_POSSIBLE_KHP2");
                return false;
            }

            return true;
        }

        private bool CheckProtectedBlockForCompile()
        {
            if (!ValidateBlockSecurity(Block))
            {
                // No default message is logged here. ReturnError adds it, because the patch has
                // not yet set the flag.
                LogMessageDirect("BL_LOADABLE_BINARY_INCOMPATIPLE");
                return false;
            }

            if (this.MakeContext.Selection.ResetExtensionMemory)
            {
                if (((IBLBlockInterfaceInternal)Block.BlockInterface).IsExtensionMemoryUsed)
                {
                    // Only a message is logged; the compile goes on.
                    LogMessage("BL_COMPILE_NO_MEMORY_RESET");
                }
            }

            if (Block is IPlusCodeBlock plusCodeBlock && BlockCompileSupport.NeedCompileDueToBinding(plusCodeBlock))
            {
                // Returns without a specific message, so only ReturnError's default message is
                // reported.
                return false;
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
        /// Non-code blocks always pass. A Plus block on a virtual PLC must be secure. Another Plus
        /// block's secure flag must equal the target's security support: for example, an unsecured
        /// block for a target that supports security fails. A classic block fails only when it is
        /// secure and the target lacks security support.
        /// </summary>
        public static bool ValidateBlockSecurity(IIECPLObject block)
        {
            if (!(block is ICodeBlock codeBlock))
                return true;

            IInternalFeatureSet featureSet = block.PLC.GetFeatureSet<IInternalFeatureSet>(); // Block internal to access set security flag
            if (block is IPlusCodeBlock)
            {
                if (block.PLC.IsVPlc)
                {
                    // In control IDE emulation secure flag needs to be equal
                    return IsBlockSecure(codeBlock);
                }

                if (IsBlockSecure(codeBlock) != featureSet.IsSecuritySupported())
                    return false;
            }
            else // classic blocks
            {
                if (IsBlockSecure(codeBlock) && !featureSet.IsSecuritySupported())
                    return false; // Not allowed to compile object with secure flag set for target which does not support the feature
            }

            return true;
        }

        private static bool IsBlockSecure(ICodeBlock codeBlock)
        {
            // A block without a loadable binary counts as not secure.
            return codeBlock.LoadableBinary?.IsBlockSecure ?? false;
        }
    }
}
