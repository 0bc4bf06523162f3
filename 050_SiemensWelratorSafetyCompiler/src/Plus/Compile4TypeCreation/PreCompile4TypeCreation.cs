/*
 * Runs as a pre-step before compiling and stops the compile when the selected blocks cannot be
 * processed. DispCompileInternal is the entry point. It cancels at once when fast commissioning is
 * on. Otherwise it gathers the code blocks and their know-how-protected subset, and
 * CollectInvalidBlocks turns them into (block, message, extra text) tuples. It does this from the
 * cached CPU consistency state or from plain call trees built over the runtime groups. Any tuple
 * cancels the compile with one feedback entry per tuple. Every affected block name is also written
 * into the compile command's ErrorBlockList argument.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Compiler.Plus.CompileFilter;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.Utils;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

using System;
using System.Collections.Generic;
using System.Linq;


namespace Siemens.Welrator.Safety.Compiler.Plus.Compile4TypeCreation
{
    /// <summary>
    /// This is the precompile for KHP and it uses the PLUS Workflow
    /// </summary>
    internal class PreCompile4TypeCreation : DisposableCompileBase
    {
        /// <summary>
        /// Supplies the plain call trees from which block contents and callees are read.
        /// </summary>
        private readonly ITreeBuilder m_TreeBuilder;
        private readonly IConsistencyCheckService m_ConsistencyCheckService;
        /// <summary>
        /// Developer settings here only switch checks off; an active setting suppresses the
        /// matching failure.
        /// </summary>
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;

        /// <summary>
        /// Key of the compile command argument that holds a HashSet of "Name (AbsoluteName)"
        /// strings for the blocks of a cancelled compile.
        /// </summary>
        private const string BlockNamesKey = "ErrorBlockList";

        /// <summary>
        ///   Gets a reference to the <see cref="ICompileFeedbackProvider"/> to use.
        /// </summary>
        private ICompileFeedbackProvider CompilerFeedbackProvider { get; }


        /// <summary>
        /// Validates the four services it stores and throws ArgumentNullException for a null one;
        /// fCompileData and the factory go to the base unchecked here.
        /// </summary>
        public PreCompile4TypeCreation(IFCompileData fCompileData, IPlusCompileBlFactory plusCompilerBlFactory,
                                       ITreeBuilder treeBuilder, IConsistencyCheckService consistencyCheckService, ICompileFeedbackProvider compilerFeedbackProvider, IFailsafeDevSetting failsafeDevSetting) : base(fCompileData, plusCompilerBlFactory)
        {
            if (treeBuilder == null)
            {
                throw new ArgumentNullException(nameof(treeBuilder));
            }

            if (consistencyCheckService == null)
            {
                throw new ArgumentNullException(nameof(consistencyCheckService));
            }

            if (compilerFeedbackProvider == null)
            {
                throw new ArgumentNullException(nameof(compilerFeedbackProvider));
            }
            if (failsafeDevSetting == null)
            {
                throw new ArgumentNullException(nameof(failsafeDevSetting));
            }

            this.m_TreeBuilder = treeBuilder;
            this.m_ConsistencyCheckService = consistencyCheckService;
            this.m_FailsafeDevSetting = failsafeDevSetting;


            CompilerFeedbackProvider = compilerFeedbackProvider;
        }

        /// <summary>
        /// Returns true unconditionally.
        /// </summary>
        protected override bool CheckOverallCompileResult => true;

        /// <summary>
        /// Reading this property always throws, while FCompileFilterType reports No.
        /// </summary>
        public override FCompileFilterBase FCompileFilter => throw new NotSupportedException("PreCompile4TypeCreation does not have a compile filter.");

        public override CompileFilterType FCompileFilterType => CompileFilterType.No;
        /// <summary>
        /// Returns Failed when the compile is cancelled and Undefined when no check blocks it.
        /// </summary>
        protected override CompileReturnValue DispCompileInternal()
        {
            if (FCompileData.FCpu.FProgramSettings.FastCommissioningEnabled)
            {
                // With fast commissioning, every block to compile is recorded, not only code
                // blocks, and no consistency check runs.
                FCompileData.FBlocksToCompile.ForEach(AddBlockToCompileCommand);
                CompilerFeedbackProvider.CompileFeedback.CancelCompile(CreateFastCommissioningFeedback(FCompileData.FCpu));
                return CompileReturnValue.Failed; // We are sure nothing was compiled.
            }

            // Only IFCodeBlock entries take part in the checks below; other block kinds pass
            // through untouched.
            var codeBlocks = FCompileData.FBlocksToCompile.OfType<IFCodeBlock>().ToList();
            var khpCodeBlocks = codeBlocks.Where(t => t.FBlockExtension.IsPlainCodeBlockUserKnowHowProtected).ToList();
            // Materialised once because the result is read by Any and again by CreateFeedbackList.
            var invalidKhpDataBlocks = CollectInvalidBlocks(khpCodeBlocks, codeBlocks).ToList();

            // An active CheckKhpBlocksConsistency setting lets the compile go on even with
            // findings.
            if (invalidKhpDataBlocks.Any() && !m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.CheckKhpBlocksConsistency))
            {
                // All code blocks are recorded in ErrorBlockList, not just the ones with findings.
                codeBlocks.ForEach(AddBlockToCompileCommand);
                CompilerFeedbackProvider.CompileFeedback.CancelCompile(CreateFeedbackList(invalidKhpDataBlocks));
                return CompileReturnValue.Failed; // We are sure nothing was compiled.
            }

            return CompileReturnValue.Undefined;
        }

        /// <summary>
        /// Returns tuples of (reported block, message, extra text), where the extra text is empty
        /// or holds names for the message.
        /// </summary>
        private IEnumerable<Tuple<IFCodeBlock, FeedbackMessage, string>> CollectInvalidBlocks(List<IFCodeBlock> khpFBlocksToRelease, IEnumerable<IFCodeBlock> blocksToRelease)
        {
            // When the cached CPU state is inconsistent and CheckConsistency is not active, every
            // code block is reported as inconsistent, and no trees are built.
            if (!m_ConsistencyCheckService.GetIsConsistentCached(FCompileData.Cpu) && !m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.CheckConsistency))
            {
                return blocksToRelease.Select(t => new Tuple<IFCodeBlock, FeedbackMessage, string>(t, FeedbackMessage.KhpCodeBlocksInCpuAreInconsistent, string.Empty));
            }

            // The tree enumeration is disposed at the end of the using block.
            using (ITreeEnumeration trees = m_TreeBuilder.GetPlainTrees(FCompileData.FProgram.Runtimegroups))
            {
                // ToList forces both lazy sequences to run here, while the trees are still
                // undisposed.
                return CollectInconsistentKhpBlocks(khpFBlocksToRelease, trees)
                    .Concat(CollectInvalidOldBlocksWhichAreCalled(blocksToRelease, trees)).ToList();
            }
        }



        /// <summary>
        /// Builds the single entry for the fast-commissioning cancel, tied to the CPU and with
        /// FailsafeLeaf.NONE as the editor target.
        /// </summary>
        private IFeedbackEntry CreateFastCommissioningFeedback(IFCpu fCpu)
        {
            return FeedbackEntryFactory.CreateFeedbackEntryWithoutSection(fCpu, FeedbackMessage.CannotCompileFastCommissioning,
                                                                          fCpu,
                                                                          FeedbackEditorDefinitionFactory.CreateSAEDefinition(fCpu, FailsafeLeaf.NONE));
        }

        private List<IFeedbackEntry> CreateFeedbackList(IEnumerable<Tuple<IFCodeBlock, FeedbackMessage, string>> khpBlocks)
        {
            return khpBlocks.Select(CreateInvalidFTypeEntry).ToList();
        }



        /// <summary>
        /// An empty Item3 gives an entry with only the block name as argument; otherwise Item3 is
        /// passed as a second argument, for example "X,Y" for uncompiled callees or a library type
        /// name.
        /// </summary>
        private IFeedbackEntry CreateInvalidFTypeEntry(Tuple<IFCodeBlock, FeedbackMessage, string> fb)
        {
            if (string.IsNullOrEmpty(fb.Item3))
            {
                return FeedbackEntryFactory.CreateFeedbackEntryWithoutSection(fb.Item1.FCpu,
                                                                              fb.Item2,
                                                                              fb.Item1.FCpu,
                                                                              FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(fb.Item1),
                                                                              fb.Item1.BlockName);
            }

            return FeedbackEntryFactory.CreateFeedbackEntryWithoutSection(fb.Item1.FCpu,
                                                                          fb.Item2,
                                                                          fb.Item1.FCpu,
                                                                          FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(fb.Item1),
                                                                          fb.Item1.BlockName, fb.Item3);
        }

        /// <summary>
        /// Creates the set on first use, so later calls only add. The HashSet drops a block
        /// recorded twice, and the cast requires the stored value to be a HashSet&lt;string&gt;.
        /// </summary>
        private void AddBlockToCompileCommand(IFBlock block)
        {
            if (!FCompileData.CompileCommand.Arguments.AllKeys.Contains(BlockNamesKey))
            {
                FCompileData.CompileCommand.Arguments.Add(BlockNamesKey, new HashSet<string>());
            }

            ((HashSet<string>)FCompileData.CompileCommand.Arguments[BlockNamesKey]).Add(block.Name + " (" + block.AbsoluteName + ")");
        }



        /// <summary>
        /// Works in two stages. First the stored protection status is checked, and only when every
        /// block passes do the tree-based checks run.
        /// </summary>
        private IEnumerable<Tuple<IFCodeBlock, FeedbackMessage, string>> CollectInconsistentKhpBlocks(List<IFCodeBlock> khpFBlocks,
                                                                                                       ITreeEnumeration trees)
        {
            // No know-how-protected blocks means nothing to report.
            if (!khpFBlocks.Any())
            {
                return Enumerable.Empty<Tuple<IFCodeBlock, FeedbackMessage, string>>();
            }

            List<Tuple<IFCodeBlock, FeedbackMessage, string>> invalidKhpBlock = new List<Tuple<IFCodeBlock, FeedbackMessage, string>>();

            // Buggy block (no content) KHP consistency status
            foreach (IFPlainSourceBlock plainSourceBlock in khpFBlocks.Select(t => t.FBlockExtension)
                                                                    .OfType<IFPlainSourceBlock>().Where(t => !t.IsUserKnowProtectedStoredConsistent))
            {
                // Only extensions that are IFPlainSourceBlock are looked at; the reported block is
                // the code block that owns the extension.
                invalidKhpBlock.Add(new Tuple<IFCodeBlock, FeedbackMessage, string>(plainSourceBlock.GetFBlock<IFCodeBlock>(), FeedbackMessage.KhpCodeBlocksInCpuAreInconsistent, string.Empty));
            }

            if (invalidKhpBlock.Any())
            {
                // Stored-status findings are returned alone, so the tree checks never run for this
                // call.
                return invalidKhpBlock;
            }

            InvalidPlainTreeChecks(khpFBlocks, invalidKhpBlock, trees);
            return invalidKhpBlock;
        }


        /// <summary>
        /// Runs over every code block, protected or not, and reports the caller, with the callee's
        /// library type name as extra text.
        /// </summary>
        private IEnumerable<Tuple<IFCodeBlock, FeedbackMessage, string>> CollectInvalidOldBlocksWhichAreCalled(IEnumerable<IFCodeBlock> blocksToRelease,
                                                                                                                ITreeEnumeration trees)
        {
            // Materialised once because the list is both iterated and searched with Contains for
            // each callee.
            IEnumerable<IFCodeBlock> fCodeBlocks = blocksToRelease as IList<IFCodeBlock> ?? blocksToRelease.ToList();

            foreach (IFCodeBlock codeBlock in fCodeBlocks)
            {
                if (!trees.TryGetContent(codeBlock, out IPlainSourceBlockContent content))
                {
                    // A block with no plain content is reported as not online unless
                    // CheckConsistency is active; either way it is skipped.
                    if (!m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.CheckConsistency))
                    {
                        yield return new Tuple<IFCodeBlock, FeedbackMessage, string>(codeBlock, FeedbackMessage.BrivobexBlockNotOnline, string.Empty);
                    }
                    continue;
                }

                // Only direct user calls of this block are inspected, not deeper ones.
                foreach (IFCodeBlock fCodeBlock in content.Nodes.Where(t => t.IsUserCall).Select(t => t.Connections.Callable.CalledCodeBlock))
                {
                    // Only callees connected to a type library and not flagged
                    // IsTypeLibElementWithCoded are checked.
                    if (!(fCodeBlock.TypeLibraryConnection.IsConnected && !fCodeBlock.TypeLibraryConnection.IsTypeLibElementWithCoded))
                    {
                        continue;
                    }

                    // A connected callee passes only when it is in edit mode and also part of this
                    // compile. A callee reached by several calls is reported once per call.
                    if (!fCodeBlock.TypeLibraryConnection.IsInEditMode || !fCodeBlocks.Contains(fCodeBlock))
                    {
                        yield return new Tuple<IFCodeBlock, FeedbackMessage, string>(codeBlock, FeedbackMessage.CodeBlockNotReleased, fCodeBlock.TypeLibraryConnection.TypeName);
                    }
                }
            }
        }

        /// <summary>
        /// Checks each know-how-protected block in turn, adding findings to the shared list.
        /// </summary>
        private void InvalidPlainTreeChecks(List<IFCodeBlock> khpFBlocks, List<Tuple<IFCodeBlock, FeedbackMessage, string>> invalidKhpBlock, ITreeEnumeration trees)
        {
            foreach (IFCodeBlock khpFBlock in khpFBlocks)
            {
                InvalidPlainTreeChecks(invalidKhpBlock, trees, khpFBlock);
            }
        }

        private void InvalidPlainTreeChecks(List<Tuple<IFCodeBlock, FeedbackMessage, string>> invalidKhpBlock, ITreeEnumeration trees, IFCodeBlock khpFBlock)
        {
            // A know-how-protected block without online content gets BrivobexBlockNotOnline, and its
            // callees are not examined.
            if (!trees.TryGetContent(khpFBlock, out IPlainSourceBlockContent content))
            {
                invalidKhpBlock.Add(new Tuple<IFCodeBlock, FeedbackMessage, string>(khpFBlock, FeedbackMessage.BrivobexBlockNotOnline, string.Empty));
                return;
            }

            // Skipped entirely while CheckKhpBlocksCallLibraryFunctions is active.
            if (!m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.CheckKhpBlocksCallLibraryFunctions))
            {
                // Keeps the direct and indirect callees that are neither know-how-protected nor
                // library blocks.
                var calledCodeBlocks = GetCalledCodeBlocksDeep(content, trees).Where(t => !t.FBlockExtension.IsPlainCodeBlockUserKnowHowProtected
                                                                                          && !(t.FBlockExtension is IFLibraryBlock)).ToList();
                if (calledCodeBlocks.Any())
                {
                    // Buggy block used in block, which have not been compiled.
                    // If code blocks is not compiled, it is not consistent.
                    //   If code block has not been changed, it is inconsistent -> exception
                    //   E.g. someone manipulates Code block and commits that change.
                    //        If we map the inconsitent online blocks to the offline equals,
                    //        all is fine and the update of the KHP would be accepted,
                    //        even though the code block is not consistent.
                    //        After the update of the KHP, the program would be inconsitent because
                    //        the KHP has been updated, but not the old code block.
                    string calledBlockNames = calledCodeBlocks.Aggregate(string.Empty, (s, b) => string.IsNullOrEmpty(s) ? b.BlockName : s + "," + b.BlockName);
                    // One entry per protected block carries all offending callee names, joined by
                    // commas without spaces; callees "X" and "Y" give "X,Y".
                    invalidKhpBlock.Add(new Tuple<IFCodeBlock, FeedbackMessage, string>(khpFBlock, FeedbackMessage.AssignedBlockNotCompiled, calledBlockNames));
                }
            }
        }

        /// <summary>
        /// Lazily walks calls depth first, yielding each callee before its own callees.
        /// </summary>
        private IEnumerable<IFCodeBlock> GetCalledCodeBlocksDeep(IPlainSourceBlockContent content, ITreeEnumeration trees)
        {
            foreach (IPlainCallable callable in content.Callables)
            {
                yield return callable.CalledCodeBlock;
                // Recursion goes on only into callees that have plain content; others are yielded
                // but not expanded. A block reached by several paths is yielded once per path.
                if (trees.TryGetContent(callable.CalledCodeBlock, out IPlainSourceBlockContent nextContent))
                {
                    foreach (IFCodeBlock nextCallable in GetCalledCodeBlocksDeep(nextContent, trees))
                    {
                        yield return nextCallable;
                    }
                }
            }
        }


    }
}
