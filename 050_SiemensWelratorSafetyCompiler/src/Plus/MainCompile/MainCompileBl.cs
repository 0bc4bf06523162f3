/*
 * Runs the main safety compile for one F-CPU on top of CompileBase. When no generation is needed,
 * it only reports that the program is unchanged. Otherwise it requires user access and then works
 * inside one bulk scope. There it updates compile info, notifies clients, builds plain trees and
 * runs the know-how-protection and semantic checks. If the checks pass, it cleans up library
 * blocks, generates coded blocks and the F-program through an FMake, stores know-how data and
 * notifies clients again. CompileResult is refined along the way and returned. The library cleanup
 * also decides which compile filter FCompileFilter returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.CSharpExtensions;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Common.Tasks;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Compiler.Plus.CompileFilter;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Additionals;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.Feedback.Resources;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile
{
    internal class MainCompileBl : CompileBase
    {
        #region Members

        private readonly IEnumerable<IFCompileNotifications> m_ClientsWhichNeedFCompileNotifications;
        private readonly ICompilerFlagService m_CompilerFlagService;
        private readonly ICodedBlocksGeneratorFactory m_CodedBlocksGeneratorFactory;
        private readonly ITreeBuilder m_TreeBuilder;
        private readonly IFMakeBlFactory m_FMakeBlFactory;
        private readonly ISemanticCheckExecutor m_SemanticCheckExecutor;
        private readonly IEnumerable<IUpdateFCompileInfo> m_UpdateFCompileInfos;
        private readonly IBulkService m_BulkService;
        private readonly IUserKnowHowProtectionStorageService m_UserKnowHowProtectionStorageService;
        private readonly ILibraryBlocksValidation m_LibraryBlocksValidation;

        #endregion

        #region Constructor

        internal MainCompileBl(
            CompileType compileType,
            IFCompileData fCompileData,
            ISemanticCheckExecutor semanticCheckExecutor,
            IEnumerable<IFCompileNotifications> clientsWhichNeedFCompileNotifications,
            IEnumerable<IUpdateFCompileInfo> updateFCompileInfos,
            ICompilerFlagService compilerFlagService,
            ILibraryBlocksValidation libraryBlocksValidation,
            IFailsafeDevSetting failsafeDevSetting,
            ICodedBlocksGeneratorFactory codedBlocksGeneratorFactory,
            ITreeBuilder treeBuilder,
            IFailsafeAccessControl failsafeAccessControl,
            IFMakeBlFactory fMakeBlFactory,
            IPlusCompileBlFactory compilerBlFactory,
            IBulkService bulkService,
            IUserKnowHowProtectionStorageService userKnowHowProtectionStorageService,
            IFailsafeKnowHowProtection failsafeKnowHowProtection)
            : base(compileType, fCompileData, compilerBlFactory, failsafeDevSetting, failsafeAccessControl, failsafeKnowHowProtection)
        {
            this.m_ClientsWhichNeedFCompileNotifications = clientsWhichNeedFCompileNotifications ??
                                                           throw new ArgumentNullException(nameof(clientsWhichNeedFCompileNotifications));
            this.m_UpdateFCompileInfos = updateFCompileInfos ?? throw new ArgumentNullException(nameof(updateFCompileInfos));
            this.m_SemanticCheckExecutor = semanticCheckExecutor ?? throw new ArgumentNullException(nameof(semanticCheckExecutor));
            this.m_CompilerFlagService = compilerFlagService ?? throw new ArgumentNullException(nameof(compilerFlagService));
            this.m_LibraryBlocksValidation = libraryBlocksValidation ?? throw new ArgumentNullException(nameof(libraryBlocksValidation));

            this.m_CodedBlocksGeneratorFactory = codedBlocksGeneratorFactory ?? throw new ArgumentNullException(nameof(codedBlocksGeneratorFactory));
            this.m_TreeBuilder = treeBuilder ?? throw new ArgumentNullException(nameof(treeBuilder));
            this.m_FMakeBlFactory = fMakeBlFactory ?? throw new ArgumentNullException(nameof(fMakeBlFactory));
            this.m_BulkService = bulkService ?? throw new ArgumentNullException(nameof(bulkService));
            this.m_UserKnowHowProtectionStorageService = userKnowHowProtectionStorageService ?? throw new ArgumentNullException(nameof(userKnowHowProtectionStorageService));
        }

        /// <summary>
        /// A new coded blocks generator is created for each generation run.
        /// </summary>
        private ICodedBlocksGenerator CreateCodedBlocksGenerator()
        {
            return this.m_CodedBlocksGeneratorFactory.CreateCodedBlocksGenerator();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reset to Success at the start of CompileInternal. It is lowered to CompileAborted or
        /// FormallyError, or changed to SuccessWithWarning, by the steps below.
        /// </summary>
        private CompileReturnValue CompileResult { get; set; }

        /// <summary>
        /// Set only by CleanupInvalidLibraryBlocks. Until that runs it is false, so the coded-only
        /// filter is returned.
        /// </summary>
        private bool NeedsPlainCompilationDuringCodedCompile { get; set; }

        protected override bool CheckOverallCompileResult => true;

        /// <summary>
        /// The filter also covers plain blocks only after the library cleanup has adapted a display
        /// name. In that case the plain blocks need compiling again during the coded compile.
        /// </summary>
        public override FCompileFilterBase FCompileFilter
        {
            get
            {
                if (this.NeedsPlainCompilationDuringCodedCompile)
                {
                    return this.PlusCompilerBlFactory.CreateFCodedAndPlainCompileFilter(this.FCompileData.Cpu);
                }

                return this.PlusCompilerBlFactory.CreateFCodedCompileFilter(this.FCompileData.Cpu);
            }
        }

        public override CompileFilterType FCompileFilterType => CompileFilterType.AfterMainCompile;
        
        #endregion

        #region Override

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override CompileReturnValue CompileInternal()
        {
            // Resetting here keeps a result from an earlier run on the same instance from leaking
            // into this one.
            this.CompileResult = CompileReturnValue.Success;
            this.ProgressFeedback.Send(
                FeedbackEntryFactory.CreateCpuSection(FeedbackType.CreateNew, this.FCompileData.FCpu)
                );
            // Without pending generation, only an information entry is sent, and the result stays
            // Success.
            if (this.FCompileData.GenerationNeeded)
            {
                this.GeneratingCompile();
            }
            else
            {
                this.SendProgramConsistentEntry(this.FCompileData.FCpu);
            }

            return this.CompileResult;
        }

        private void GeneratingCompile()
        {
            // Without access the compile stops before any bulk scope, check or generation, and
            // reports CompileAborted.
            if (!UserHasAccess)
            {
                CompileResult = CompileReturnValue.CompileAborted;
                return;
            }

            // All generating steps run within one Bulking scope. The scope is disposed when they
            // finish or throw.
            using (new Bulking(m_BulkService))
            {
                // Compile info is updated before clients are notified, so clients see the updated
                // F-CPU.
                this.UpdateFCompileInfo();

                this.NotifyClientsBeforeSafetyCompile(this.FProgram.FCpu);
                this.RunChecksAndGenerate();
            }
        }

        private void UpdateFCompileInfo()
        {
            this.m_UpdateFCompileInfos.ForEach(
                t => { t.Update(this.FProgram.FCpu); });
        }

        private void NotifyClientsBeforeSafetyCompile(IFCpu fCpu)
        {
            foreach (var client in this.m_ClientsWhichNeedFCompileNotifications)
            {
                client.NotifyBeforeSafetyCompile(fCpu);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RunChecksAndGenerate()
        {
            this.ProgressFeedback.UpdateProgress(PlusCompileResources.VerifiyingSafetyProgram);
            
            // The built trees are also stored in FCompileData, so later stages of the compile work
            // on the same trees.
            var trees = this.FCompileData.PlainTrees = this.BuildTreeList(this.FProgram);
            // The FMake is created before the checks because PreKhpChecks runs through it.
            var fMake = this.m_FMakeBlFactory.CreateFMake(this.FProgram, trees, this.ProgressFeedback, this.CompileType, FCompileData);

            // Runs before the semantic checks. An exception thrown here ends the compile before
            // any feedback from the semantic checks is sent.
            fMake.PreKhpChecks();
            
            IEnumerable<IFeedbackEntry> semanticChecks;
            var result = this.m_SemanticCheckExecutor.Execute(this.FProgram, trees, out semanticChecks);
            // The semantic check entries are sent whether the checks passed or failed.
            this.ProgressFeedback.Send(semanticChecks.ToArray());
            if (result == false)
            {
                // A failed check stops before library cleanup and generation.
                // NeedsFinishOfFSignature is then left unchanged.
                this.CompileResult = CompileReturnValue.FormallyError;
                return;
            }

            // This step can only change Success into SuccessWithWarning.
            if (this.m_SemanticCheckExecutor.HasWarnings(semanticChecks)) this.CompileResult = CompileReturnValue.SuccessWithWarning;
            
            // Must run before generation. It may delete or adapt library blocks, and its result
            // switches the compile filter.
            this.CleanupInvalidLibraryBlocks(this.FProgram.FCpu);

            this.UnlockCompileGeneratedSystemBlocks();
            // Generation comes after the generated system blocks are unlocked and before know-how
            // data is stored and clients are notified.
            this.GenerateFProgramFromTree(fMake);
            this.StoreKhpInformations(trees);
            this.SetNotCertificationRelevant();
            this.NotifyClientsAfterCompile(this.FProgram.FCpu);
            // Set only at the end of a run that passed the semantic checks.
            this.FCompileData.NeedsFinishOfFSignature = true;
        }

        private void StoreKhpInformations(ITreeEnumeration trees)
        {
            // Know-how data is stored only for a successful result that the base class also
            // considers valid.
            if (this.CompileResult == CompileReturnValue.Success || this.CompileResult == CompileReturnValue.SuccessWithWarning)
            {
                if (this.IsCompileResultValid)
                {
                    this.m_UserKnowHowProtectionStorageService.StoreKnowHowProtectionInformationOfPlains(this.GetUnlockedUserKnowHowProtectedBlocks(), trees);
                }
            }
        }

        private void CleanupInvalidLibraryBlocks(IFCpu fCpu)
        {
            LibraryBlockChangeType type = this.m_LibraryBlocksValidation.DeleteAndAdaptBlocksWithInvalidDisplayVersion(fCpu);
            // HasFlag tests only the AdaptedDisplayName bit. Other change types reported by the
            // cleanup leave the coded-only filter in place.
            this.NeedsPlainCompilationDuringCodedCompile = type.HasFlag(LibraryBlockChangeType.AdaptedDisplayName);
        }

        private void SetNotCertificationRelevant()
        {
            this.m_CompilerFlagService.SetNotCertificationRelevantInFProgram(this.FProgram);
        }

        private void GenerateFProgramFromTree(IFMake fMake)
        {
            var codedsGenerator = this.CreateCodedBlocksGenerator();

            // The FMake splits the plain blocks into used and unused.
            var data = fMake.GetBlocksToCreateCodeds();

            // Used blocks get coded blocks first, then the rest are generated as unused coded
            // blocks. Both happen before GenerateFProgram builds the coded tree and runs the
            // tasks.
            codedsGenerator.GenerateCodedBlocks(fMake.BlockReferenceResolver, data.UsedFPlainBlocks);
            codedsGenerator.GenerateUnusedCodedBlocks(fMake.BlockReferenceResolver, data.UnUsedFPlainBlocks);
            
            fMake.GenerateFProgram();
        }

        private void NotifyClientsAfterCompile(IFCpu fCpu)
        {
            foreach (var client in this.m_ClientsWhichNeedFCompileNotifications)
            {
                client.NotifyAfterSafetyCompile(fCpu);
            }
        }

        private ITreeEnumeration BuildTreeList(IFProgram fProgram)
        {
            // The plain trees come from the program's runtime groups.
            return this.m_TreeBuilder.GetPlainTrees(fProgram.Runtimegroups);
        }

        /// <summary>
        /// Reports an information entry about a compile without changes, under a new CPU section.
        /// It links to the safety administration editor for the CPU.
        /// </summary>
        private void SendProgramConsistentEntry(IFCpu fCpu)
        {
            var entry =
                FeedbackEntryFactory.CreateFeedbackEntry(
                    FeedbackEntryFactory.CreateCpuSection(FeedbackType.CreateNew, fCpu),
                    MessageClass.Information,
                    FeedbackMessage.NoChangesDuringFCompile,
                    fCpu,
                    FeedbackEditorDefinitionFactory.CreateSAEDefinition(fCpu, FailsafeLeaf.Cpu),
                    PlusCompileResources.SafetyAdministration);

            this.ProgressFeedback.Send(entry);
        }

        #endregion
    }
}
