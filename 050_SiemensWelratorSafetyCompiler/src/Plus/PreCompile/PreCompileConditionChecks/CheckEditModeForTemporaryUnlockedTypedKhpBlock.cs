/*
 * Stops compilation when a code block that is know-how protected, currently unlocked and connected
 * to a type library is not in edit mode. Check walks all blocks of the failsafe program and
 * filters them with the static predicate. It then sends one error for each match, naming the block
 * and linking its editor. The predicate and the entry factory are public and static, so they can
 * be called without an instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks
{
    internal class CheckEditModeForTemporaryUnlockedTypedKhpBlock : PreCompileConditionCheckBase
    {
        public CheckEditModeForTemporaryUnlockedTypedKhpBlock(
            ICompileFeedback compileFeedback)
            : base(compileFeedback)
        { }

        /// <inheritdoc />
        public override CompileReturnValue Check(IFCpu fCpu)
        {
            // A null fCpu fails here with ArgumentNullException, before FailsafeProgram is read.
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            CompileReturnValue checkResult = CompileReturnValue.OK;

            IEnumerable<IFBlock> listFBlock = fCpu.FailsafeProgram.GetAllFBlocks()
                .Where(IsTypedUnlockedKhpBlockAndNotInEditMode);

            // Each matching block gets its own entry, and the result stays Error once any block
            // has matched.
            foreach (IFBlock fBlock in listFBlock)
            {
                IFeedbackEntry feedbackEntry = CreateFeedbackEntry(fCpu, fBlock);

                CompileFeedback.Send(feedbackEntry);

                checkResult = CompileReturnValue.Error;
            }

            return checkResult;
        }

        public static bool IsTypedUnlockedKhpBlockAndNotInEditMode(IFBlock fBlock)
        {
            // All four conditions must hold. A block is skipped if it is not an IFCodeBlock, is
            // locked or unprotected, has no type library connection, or is already in edit mode.
            // The && order also means the extension and the connection are read only on code
            // blocks.
            return fBlock is IFCodeBlock fCodeBlock &&
                   fCodeBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndUnLocked &&
                   fCodeBlock.TypeLibraryConnection.IsConnected &&
                   !fCodeBlock.TypeLibraryConnection.IsInEditMode;
        }

        /// <summary>
        /// The block is both the feedback object and the editor target, so the entry opens that
        /// block; its name is the message argument.
        /// </summary>
        public static IFeedbackEntry CreateFeedbackEntry(IFCpu fCpu, IFBlock fBlock)
        {
            IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                FeedbackEntryFactory.CreateCpuSection(FeedbackType.Settings, fCpu),
                MessageClass.Error,
                FeedbackMessage.TypedKhpBlockChangedDuringCompilation,
                fBlock,
                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(fBlock),
                fBlock.Name);

            return feedbackEntry;
        }
    }
}
