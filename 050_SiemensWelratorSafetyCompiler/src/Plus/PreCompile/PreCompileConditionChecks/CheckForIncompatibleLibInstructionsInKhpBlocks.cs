/*
 * Reports calls to library function blocks whose display version is incompatible with the CPU,
 * inside know-how-protected blocks that are locked. Check walks every block of the failsafe
 * program and keeps the protected and locked plain source extensions. For each one it opens an
 * ident manager and scans the instruction idents for library block calls.
 * IsIncompatibleDisplayVersionUsed both sends the error and reports whether it did, so Check only
 * lowers its result to Error.
 */
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;

namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks
{
    internal class CheckForIncompatibleLibInstructionsInKhpBlocks : PreCompileConditionCheckBase
    {
        /// <summary>
        /// Maps a call's version GUID to a possibly incompatible library type definition and judges
        /// that definition's display version against the CPU.
        /// </summary>
        private readonly ILibraryDisplayVersionSerivce m_LibraryDisplayVersionSerivce;

        public CheckForIncompatibleLibInstructionsInKhpBlocks(
            ICompileFeedback compileFeedback,
            ILibraryDisplayVersionSerivce libraryDisplayVersionSerivce)
            : base(compileFeedback)
        {
            m_LibraryDisplayVersionSerivce = libraryDisplayVersionSerivce;
        }

        public override CompileReturnValue Check(IFCpu fCpu)
        {
            CompileReturnValue checkResult = CompileReturnValue.OK;

            foreach (IFPlainSourceBlock plainSourceBlock in fCpu.FailsafeProgram
                .GetAllFBlocks()
                .Select(t => t.FBlockExtension)
                .OfType<IFPlainSourceBlock>()
                .Where(t => t.IsPlainCodeBlockUserKnowHowProtectedAndLocked))
            {
                // The ident manager is created with reference maintenance turned off; the using
                // block disposes it once the block's instructions have been scanned.
                using (IFailsafeIdentManager identManager = plainSourceBlock.FBlock
                    .RegisterIdentManager(/*allowReferenceMaintenance*/ false))
                {
                    // Instruction idents that are not ILibBlockCallWrapper are ignored by the test
                    // below.
                    foreach (IIdentWrapper instruction in identManager.GetIdentsByType(
                        typeof(IInstruction), true, IdentSearchMode.UserLevel))
                    {
                        // The loop does not stop at the first hit, so every incompatible call in
                        // every locked block gets its own entry.
                        if (instruction is ILibBlockCallWrapper libBlockCallWrapper &&
                            IsIncompatibleDisplayVersionUsed(fCpu, libBlockCallWrapper, plainSourceBlock))
                        {
                            // The compiler needs to be worsened from success (OK) to error for PLC programs:
                            checkResult = CompileReturnValue.Error;
                        }
                    }
                }
            }

            return checkResult;
        }

        private bool IsIncompatibleDisplayVersionUsed(
            IFCpu fCpu,
            ILibBlockCallWrapper libBlockCallWrapper,
            IFPlainSourceBlock fPlainSourceBlock)
        {
            // A null result means the GUID names no possibly incompatible definition, and the call
            // is accepted without a further check.
            LibraryTypeDefinition possibleIncompatibleLibraryTypeDefinition =
                m_LibraryDisplayVersionSerivce.TryGetPossibleIncompatibleLibraryTypeDefinition(
                    libBlockCallWrapper.VersionGuid);

            if (possibleIncompatibleLibraryTypeDefinition != null &&
                m_LibraryDisplayVersionSerivce.IsDisplayVersionIncompatible(
                    fCpu, possibleIncompatibleLibraryTypeDefinition))
            {
                // The entry points at the plain source block and opens its block in the editor.
                // Its message arguments are the called block's name, the calling block's name and
                // the version taken from the type definition.
                IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                    FeedbackEntryFactory.CreateCpuSection(FeedbackType.Settings, fCpu),
                    MessageClass.Error,
                    FeedbackMessage.IncompatibleLibraryFunctionBlockVersionUsed,
                    fPlainSourceBlock,
                    FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(
                        fPlainSourceBlock.FBlock),
                    GetFeedbackMessageParams(libBlockCallWrapper, fPlainSourceBlock,
                        possibleIncompatibleLibraryTypeDefinition.TypeVersionDefinition.VersionDefinition.Version)
                        .ToArray());

                CompileFeedback.Send(feedbackEntry);

                return true;
            }

            return false;
        }

        /// <summary>
        /// The order of the yielded values fixes which argument position each takes in the message:
        /// call name first, then block name, then version.
        /// </summary>
        private System.Collections.Generic.IEnumerable<object>
            GetFeedbackMessageParams(
            ILibBlockCallWrapper libBlockCallWrapper,
            IFPlainSourceBlock fPlainSourceBlock,
            string calledVersion)
        {
            yield return libBlockCallWrapper.Name;
            yield return fPlainSourceBlock.Name;
            yield return calledVersion;
        }
    }
}
