/*
 * Enforces acknowledgement and reintegration rules for the current node of a safety block. Check
 * runs three steps in a fixed order. First it flags an ACK_GL or F_ACK_GL library call when its
 * runtime group already has one recorded, then records it. Second it rejects writes to output
 * members of safety instance data blocks and records ACK_REI writes. Third, for ACK_GL calls, it
 * walks the callers upward to find more than one call path. The first two steps keep state in the
 * analyzer across nodes, so their feedback depends on the order in which a runtime group's nodes
 * are checked.
 */
namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.CompileInterface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;
    using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.Feedback;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;

    /// <summary>
    /// Check reintegration rules.
    /// </summary>
    internal class CheckReintegration : ISemanticRule
    {
        #region Constants
        /// <summary>
        /// Both names are compared against CalledLibBlock.Name in CheckAckGlCalls and against
        /// LibraryPartDisplayName in IsAckGlCall.
        /// </summary>
        private const string AckGl = "ACK_GL";
        private const string AckGlF = "F_ACK_GL";
        /// <summary>
        /// Depth limit for the upward walk in IsBlockCalledMoreThanOnce; after 25 single-caller
        /// levels the walk stops and returns false.
        /// </summary>
        private const int MAX_CALL_LEVEL = 25;
        #endregion Constants

        #region Members
        private ISemanticContext m_Context;
        private List<IFeedbackEntry> m_Result;
        /// <summary>
        /// Recursion depth of the current walk; reset to 0 before each walk and raised and lowered
        /// around every recursive call.
        /// </summary>
        private int m_CallLevel;
        #endregion Members

        #region Public Methods

        /// <summary>
        /// Check reintegration rules.
        /// </summary>
        /// <param name="context">The context this rule is checked for</param>
        /// <returns>Entry containing feedback to show</returns>
        /// <exception cref="ArgumentException">
        /// <para> 1. context.CurrentNode must not be null! </para>
        /// </exception>
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentNode == null)
                throw new ArgumentException("context.CurrentNode must not be null!");
            m_Context = context;
            m_Result = new List<IFeedbackEntry>();
            // The runtime-group check must test the analyzer set before recording this call, so it
            // runs first.
            CheckIfAckGlExistsOncePerRuntimegroup();
            CheckWriteAccessToCoverIDbs();
            CheckAckGlCalls();
            return m_Result;
        }

        #endregion Public Methods

        #region Private Methods

        private void CheckAckGlCalls()
        {
            var node = m_Context.CurrentNode;
            if (node.IsCall == true && node.IsLibraryCall == true && node.HasIdent == true)
            {
                var libCall = node as IFLibraryCallNode;
                if (libCall != null && (libCall.CalledLibBlock.Name == AckGlF || libCall.CalledLibBlock.Name == AckGl))
                {
                    m_CallLevel = 0;
                    // The returned boolean is discarded; only feedback entries added during the
                    // walk reach the result.
                    IsBlockCalledMoreThanOnce(m_Context.CurrentFBlock);
                }
            }
        }

        private bool IsBlockCalledMoreThanOnce(IFBlock block)
        {

            // All callables of the plain tree whose called block equals block; their call sites
            // give the caller blocks.
            List<IPlainCallable> usages = m_Context.CurrentPlainTree.Callables.Where(t => t.CalledCodeBlock.Equals(block)).ToList();
            List<IFBlock> resultCallers = new List<IFBlock>();
            foreach (var callable in usages)
            {
                resultCallers.AddRange(callable.AllCallsOfCallable.Select(fNode => fNode.ParentBlock.FBlock));
            }
            // More than one call site is an error listing the callers, e.g. blocks A and B calling
            // it give "A, B"; a block with two call sites is listed twice.
            if (resultCallers.Count > 1)
            {
                var blockNames = string.Empty;
                var i = 0;
                foreach (var fBlock in resultCallers)
                {
                    if (i++ > 0)
                    {
                        blockNames += ", ";
                    }

                    blockNames += fBlock.BlockName;
                }

                var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                              m_Context.Section,
                              MessageClass.Error,
                              FeedbackMessage.A_RED_1_ACK_GL_CAN_ONLY_STARTED_ONCE____SAFEcombiPGSRED_1_DOUBLED_IN___0,
                              m_Context.CurrentFBlock,
                              FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_Context.CurrentNode),
                              blockNames);
                m_Result.Add(feedbackEntry);
                return true;
            }
            // Exactly one caller: the walk continues with that caller. For a chain C called by B
            // called by A, C recurses to B at level 1 and B to A at level 2.
            if ((resultCallers.Count == 1) && m_CallLevel < MAX_CALL_LEVEL)
            {
                m_CallLevel++;
                var isMultipleCallers = IsBlockCalledMoreThanOnce(resultCallers[0]);
                m_CallLevel--;
                return isMultipleCallers;
            }

            // A block with no callers returns true if it is not the main safety block, without
            // adding feedback; in the chain above, A being the main safety block gives false.
            if (resultCallers.Count == 0 && m_Context.CurrentPlainTree.Runtimegroup.MainBlocks.HasMainSafetyBlock)
            {
                var mainBlock = m_Context.CurrentPlainTree.Runtimegroup.MainBlocks.MainSafetyBlock;
                return block.AbsoluteName != mainBlock.AbsoluteName;
            }

            return false;
        }

        private void CheckWriteAccessToCoverIDbs()
        {
            var fNode = m_Context.CurrentNode;
            if (fNode.HasIdent && fNode.Ident.IsAnyKindContaining(IdentKind.Global))
            {
                if (fNode.Ident.IsFailSafe)
                {
                     // Only fail-safe global accesses into safety or slave safety instance data
                     // blocks are checked; the pattern also binds the data block used below.
                     if (fNode.Ident.DataBlockBase is IFDataBlock dataBlock && (dataBlock.FBlockExtension.Group == BlockGroup.SafetyInstanceData || dataBlock.FBlockExtension.Group == BlockGroup.SlaveSafetyInstanceData))
                    {
                        // The direct cast throws InvalidCastException if a global ident does not
                        // implement IGlobalAccessWrapper.
                        var identWrapper = (IGlobalAccessWrapper)fNode.Ident;
                        var idbInterfaceMember = identWrapper.CompileInterfaceMember;

                        if (fNode.XRefLocation.AccessKind == CrossRefAccessKind.Write || fNode.XRefLocation.AccessKind == CrossRefAccessKind.ReadWrite)
                        {
                            // Writing an Out member is rejected; the message differs between
                            // safety and slave safety instance data blocks.
                            if (GetSection(idbInterfaceMember) == Section.Out)
                            {
                                var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                                    m_Context.Section,
                                    MessageClass.Error,
                                    dataBlock.FBlockExtension.Group == BlockGroup.SafetyInstanceData?FeedbackMessage.RedundantCallCoverSInstanceDB1___Write_Access_OUT_Var_DB1that_was_declared_in_the_interface_is_not_permitted
                                                                                                    :FeedbackMessage.RedundantCallCoverSlavesInstanceDB1___Write_Access_OUT_Var_DB1that_was_declared_in_the_interface_is_not_permitted
                                    ,
                                    m_Context.CurrentFBlock,
                                    FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_Context.CurrentNode),
                                    idbInterfaceMember.FullName);
                                m_Result.Add(feedbackEntry);
                            }
                        }

                        // Only a write or read-write access to ACK_REI is recorded for this runtime
                        // group and data block number.
                        if (identWrapper.MemberName == "ACK_REI" && (fNode.XRefLocation.AccessKind == CrossRefAccessKind.Write || fNode.XRefLocation.AccessKind == CrossRefAccessKind.ReadWrite))
                        {
                            // The analyzer keeps this per runtime group and block number for use
                            // outside this rule.
                            m_Context.Analyzer.AddAckReiWrittenForIdb(m_Context.CurrentPlainTree.Runtimegroup, dataBlock.BlockNumber);
                        }
                    }
                }
            }
        }

        private static Section GetSection(ICompileInterfaceMember globAccessCompileInterfaceMember)
        {
            // Uses the section of the last parent that is not an InDB member context, and falls
            // back to the member's own section when there is no such parent.
            return globAccessCompileInterfaceMember.Parents.LastOrDefault(t => t.AreYouNotA(DataMemberContext.InDB))?.Section ?? globAccessCompileInterfaceMember.Section;
        }

        private void CheckIfAckGlExistsOncePerRuntimegroup()
        {
            var node = m_Context.CurrentNode;
            if (node.IsLibraryCall)
            {
                if (IsAckGlCall(node.Connections.Callable))
                {
                    // Set by earlier nodes of the same runtime group, so the first ACK_GL call
                    // passes and each later one is reported.
                    if (m_Context.Analyzer.RuntimegroupsThatUseAckGl.Contains(m_Context.CurrentPlainTree.Runtimegroup))
                    {
                        var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                              m_Context.Section,
                              MessageClass.Error,
                              FeedbackMessage.AckGl_CAN_ONLY_BE_USED_ONCE_PER_RUNTIME_GROUP__IS_CALLED__IN____0,
                              m_Context.CurrentFBlock,
                              FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_Context.CurrentNode),
                              GetBlockNamesAckGlIsUsedIn());
                        m_Result.Add(feedbackEntry);
                    }

                    m_Context.Analyzer.AddAckGlUsedForRuntimegroup(m_Context.CurrentPlainTree.Runtimegroup);
                }
            }
        }

        private string GetBlockNamesAckGlIsUsedIn()
        {
            // Joins the names of every block containing an ACK_GL call site; no call sites give an
            // empty string.
            return string.Join(", ", GetBlocksUsingAckGl().Select(x => x.Name));
        }

        private IEnumerable<IOfflineBlockBase> GetBlocksUsingAckGl()
        {
            // Lazy: the tree is scanned only when string.Join enumerates the result.
            IEnumerable<IPlainCallable> usages = m_Context.CurrentPlainTree.Callables.Where(IsAckGlCall);
            foreach (var callable in usages)
            {
                foreach (var fNode in callable.AllCallsOfCallable)
                {
                    yield return fNode.ParentBlock.FBlock;
                }
            }
        }

        private bool IsAckGlCall(IPlainCallable callable)
        {
            var libraryBlockDisplayName = string.Empty;
            // Called blocks without a library extension keep the empty display name and never
            // match.
            if (callable.CalledCodeBlock.FBlockExtension is IFLibraryBlock flgLibrary)
            {
                libraryBlockDisplayName = flgLibrary.LibraryPartDisplayName;
            }

            return libraryBlockDisplayName == AckGl || libraryBlockDisplayName == AckGlF;
        }
        #endregion Private Methods
    }
}
