using JetBrains.Annotations;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.Controls;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;


namespace Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection
{
    /// <summary>
    /// Locks the block and removes CPU restore information for all plain blocks that are plain user known how protected.
    /// If the block that is locked is a code block user known how protected, then this code block is UnRegistered from IBlockChangeListener,
    /// so further code changes are still possible, until the block is opened again.
    /// If block given is not a plain user know how protected code block then this block should locked by FCompiler as it is called 
    /// by  FCompiler on FSource or FCode manager.
    /// </summary>
    internal class KnowHowProtectionLockUserAction : KnowHowProtectionCodedUserActionBase
    {
        private readonly IBlockChangeListener m_BlockChangeListener;

        public KnowHowProtectionLockUserAction([NotNull] IFBlock block,
                                               [NotNull] IFailsafeKnowHowProtection failsafeKnowHowProtection,
                                               [NotNull] IOverallSignatureEvent overallSignatureEvent,
                                               [NotNull] ICommandProcessor commandProcessor,
                                               [NotNull] IBlockChangeListener blockChangeListener,
                                               [NotNull] IUndoManager undoManager)
            : base(block,
                   failsafeKnowHowProtection,
                   overallSignatureEvent,
                   commandProcessor,
                   undoManager)
        {
            m_BlockChangeListener = blockChangeListener;
        }

        protected override void OnDo(IFCodedBlock codedBlock)
        {
            // Only plain code blocks under user know-how protection are locked here; any other
            // block is left untouched by this action.
            if (codedBlock.IsPlainCodeBlockUserKnowHowProtected)
            {
                // Skipping an already locked block keeps a second lock from unregistering the
                // listener again.
                if (!codedBlock.FBlock.IsLocked)
                {
                    // Unregistering from the change listener must come before locking, so the
                    // listener stops tracking the plain source while the block is locked.
                    m_BlockChangeListener.UnRegister(PlainBlock.GetFBlockExtension<IFPlainSourceBlock>());
                    FailsafeKnowHowProtection.LockBlock(codedBlock.FBlock);
                }
            }
        }
    }
}
