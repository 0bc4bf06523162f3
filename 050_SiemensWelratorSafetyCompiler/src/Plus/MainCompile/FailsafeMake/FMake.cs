/*
 * Drives the failsafe make step for one F-program. It first decides which plain blocks need coded
 * counterparts, then runs the generation tasks over a coded tree. GetBlocksToCreateCodeds starts
 * from the generator's block set. It marks as used the frame make's library source blocks, plus
 * whatever each finder reports for each plain tree. GenerateFProgram builds a coded tree and runs
 * the factory's task sequence in order. Whether that succeeds or throws, it then asks every
 * registered client to remove its coded tree. The plain trees are copied once at construction and
 * shared by the frame make, the finders, the verification and the tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Common.Tasks;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlocksFinder;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.UserKnowHowProtection;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake
{
    internal class FMake : IFMake
    {
        #region Members

        private readonly IFMakeBlFactory m_FMakeBlFactory;
        private readonly IProgressFeedback m_ProgressFeedback;
        private readonly IEnumerable<IFNeedsCodedTree> m_ClientsWhichNeedCodedTree;
        private readonly IFProgram m_FProgram;
        private readonly IFFrameMake m_FrameMake;
        private readonly List<IPlainTree> m_PlainTrees;
        private readonly CompileType m_CompileType;
        private readonly IFCompileData m_FCompileData;
        private readonly IUserKnowHowProtectionVerification m_CodedExistsUserKnowHowProtectionVerification;
        private readonly IPlainBlockToCreateDataGenerator m_DataGenerator;
        private readonly IEnumerable<IPlainBlocksToCreateCodedsFinder> m_Finders;

    #endregion

        #region Constructor

        internal FMake(IFMakeBlFactory fMakeBlFactory,
            IFProgram fProgram,
            IEnumerable<IPlainTree> plainTrees,
            CompileType compileType,
            IFCompileData fCompileData,
            IProgressFeedback progressFeedback,
            IEnumerable<IFNeedsCodedTree> clientsWhichNeedCodedTree,
            IUserKnowHowProtectionVerification codedExistsUserKnowHowProtectionVerification,
            IBlockReferenceResolver blockReferenceResolver,
            IPlainBlockToCreateDataGenerator dataGenerator,
            IEnumerable<IPlainBlocksToCreateCodedsFinder> finders)
        {
            this.m_FMakeBlFactory = fMakeBlFactory ?? throw new ArgumentNullException(nameof(fMakeBlFactory));
            this.m_FProgram = fProgram ?? throw new ArgumentNullException(nameof(fProgram));
            // ToList throws ArgumentNullException for a null sequence. The copy fixes the tree set
            // at construction time.
            this.m_PlainTrees = plainTrees.ToList();
            this.m_CompileType = compileType;
            this.m_FCompileData = fCompileData ?? throw new ArgumentNullException(nameof(fCompileData));
            this.m_ProgressFeedback = progressFeedback ?? throw new ArgumentNullException(nameof(progressFeedback));
            this.m_ClientsWhichNeedCodedTree = clientsWhichNeedCodedTree ?? throw new ArgumentNullException(nameof(clientsWhichNeedCodedTree));
            this.m_CodedExistsUserKnowHowProtectionVerification = codedExistsUserKnowHowProtectionVerification;
            this.BlockReferenceResolver = blockReferenceResolver;
            // The frame make is built from the copied list, so it works on the same trees as the
            // tasks in GenerateFProgramInternal.
            this.m_FrameMake = this.m_FMakeBlFactory.FrameMakeFactory.CreateFrameMake(fProgram, this.m_PlainTrees, compileType);
            this.m_DataGenerator = dataGenerator ?? throw new ArgumentNullException(nameof(dataGenerator));
            this.m_Finders = finders ?? throw new ArgumentNullException(nameof(finders));

    }
        #endregion

        #region Methods

        /// <summary>
        /// Blocks not claimed by the frame make or any finder stay in UnUsedFPlainBlocks. The
        /// caller generates them as unused coded blocks.
        /// </summary>
        public BlocksToCreateData GetBlocksToCreateCodeds()
        {
            var data = this.m_DataGenerator.GetBlocksToCreateData(this.m_FProgram);
            data.AddUsed(this.m_FrameMake.GetPlainLibrarySourceBlocks());
            foreach (var fMakeTree in this.m_PlainTrees)
            {
                // All finders are queried for each tree. A block reported by several finders or
                // trees is added only once, because AddUsed skips duplicates.
                data.AddUsed(this.m_Finders.SelectMany(item => item.GetPlainsToCreateCodeds(fMakeTree)));
            }

            return data;
        }

        public IBlockReferenceResolver BlockReferenceResolver { get; }

        /// <summary>
        /// Checks the know-how protection of the plain trees. The caller runs this before the
        /// semantic checks.
        /// </summary>
        public void PreKhpChecks()
        {
            this.m_CodedExistsUserKnowHowProtectionVerification.Verify(this.m_PlainTrees);
        }

        /// <summary>
        /// The bare throw keeps the original stack trace. The finally block runs cleanup on both
        /// success and failure.
        /// </summary>
        public void GenerateFProgram()
        {
            Exception occurredException = null;
            try
            {
                this.GenerateFProgramInternal();
            }
            catch (Exception ex)
            {
                occurredException = ex;
                throw;
            }
            finally
            {
                this.AfterGenerateFProgram(occurredException);
            }
        }

        /// <summary>
        /// If cleanup succeeds, the original generation exception (if any) keeps propagating. If
        /// cleanup throws after a successful generation, the cleanup exception is rethrown as is.
        /// If both fail, an AggregateException replaces the original exception: its inner exception
        /// is the generation error, and its message also carries the cleanup error's message.
        /// </summary>
        private void AfterGenerateFProgram(Exception firstException)
        {
            var wasErrorInFirstExceptionAndWillThrowAgain = firstException != null;
            try
            {
                this.CleanUpCodedTree();
            }
            catch (Exception ex)
            {
                if (wasErrorInFirstExceptionAndWillThrowAgain)
                {
                    throw new AggregateException(
                                                 $"Exception occurred during cleanup: {ex.Message}. See inner exception: {firstException.Message}",
                                                 firstException);

                }

                throw;
            }
        }

        private void CleanUpCodedTree()
        {
            // If one client throws, the clients after it are not asked to remove their coded tree.
            foreach (var client in this.m_ClientsWhichNeedCodedTree)
            {
                client.RemoveCodedTree();
            }
        }

        private void GenerateFProgramInternal()
        {
            // A new coded tree is created on every call. It is built from the shared plain trees,
            // the block reference resolver and the program's F-CPU.
            var codedTree = this.m_FMakeBlFactory.CreateCodedTree(this.m_PlainTrees, this.BlockReferenceResolver, this.m_FProgram.FCpu);

            // ToList creates all tasks before the first one runs.
            var sequence = this.m_FMakeBlFactory.CreateFailsafeMakeTasks(this.m_CompileType,
                                                                         this.m_FrameMake,
                                                                         this.m_ProgressFeedback,
                                                                         this.m_FCompileData).ToList();

            foreach (var task in sequence)
            {
                // Every task receives the same program, plain trees and coded tree. Tasks run in
                // the order the factory returned them, so later tasks see what earlier ones wrote
                // into the coded tree.
                task.Process(this.m_FProgram, this.m_PlainTrees, codedTree);
            }
        }

        #endregion
    }
}
