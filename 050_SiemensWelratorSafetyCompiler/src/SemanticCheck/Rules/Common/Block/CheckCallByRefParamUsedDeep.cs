/*
 * Reports an error for each optional parameter of a call whose operand overlaps a global access to
 * a UDT or STRUCT member made in the called block or in any block reached from it through user
 * calls. Check walks the current block's call nodes and hands each parameter operand to
 * GetGlobalAccessesOfUdtUsedDeep, a lazy depth-first iterator. That iterator gets candidate usages
 * from GetUdtBlockUsages and filters them with BlockAccessUseStructuredGlobalAccess. Check must
 * run first on each rule instance, because the recursion resolves called blocks through the
 * context it stores.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using static Siemens.Welrator.Safety.Interface.FeedbackMessage;
using FM = Siemens.Welrator.Safety.Interface.FeedbackMessage;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    /// <summary>
    /// Check Parameter of Call Operation using GlobalAccess deep.
    /// </summary>
    class CheckCallByRefParamUsedDeep : ISemanticRule
    {
        /// <summary>
        /// Replaced by a new list on every Check call, and that same instance is returned, so
        /// entries never carry over between checked blocks.
        /// </summary>
        private List<IFeedbackEntry> m_Result;
        /// <summary>
        /// Kept so the recursive search can resolve the KOP/FUP content of each called block
        /// without passing the context along.
        /// </summary>
        private ISemanticContext m_Context;

        #region ISemanticRule Members

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // Precondition: the rule can only run against a concrete block, so a missing block
            // fails fast instead of failing later inside the content lookup.
            if (context.CurrentFBlock == null)
                throw new ArgumentException("context.CurrentFBlock must not be null!");
            
            m_Result = new List<IFeedbackEntry>();
            m_Context = context;

            IPlainSourceBlockContent cpBlockContent = m_Context.GetKopFupContent(context.CurrentFBlock);
            
            // Flattens the static and dynamic optional parameters of every call node into one
            // sequence; a call with no such parameters adds nothing.
            foreach (var optionalParameter in from node in cpBlockContent.Nodes
                                              where node.IsCall
                                              from optionalParameter in node.GetOptionalParameters(
                                                          OptionalParameterType.StaticParamterType
                                                        | OptionalParameterType.DynamicParameterType)
                                              select optionalParameter)
            {
                IIdentWrapper Operand2 = optionalParameter.GetParameterValue<IIdentWrapper>();

                // The calling block's ident manager stays registered while its operand is compared
                // and the whole deep search runs, and is released at the end of each parameter's
                // iteration.
                using(optionalParameter.ParentBlock.RegisterIdentManager(false)) 
                {
                    // A fresh visited set per parameter gives every parameter a complete search
                    // that starts at the called block. Any() stops at the first match and disposes
                    // the lazy iterator, which also closes any ident manager scope still open
                    // inside it.
                    if (GetGlobalAccessesOfUdtUsedDeep(Operand2, m_Context.GetKopFupContent(optionalParameter.CallNode.Connections.Callable.CalledCodeBlock), new HashSet<IPlainSourceBlockContent>()).Any())
                    {
                        // The editor definition points at the network where the parameter is used,
                        // not at the place of the conflicting access.
                        FeedbackEditorDefinition feedbackEditorDefinition = FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(cpBlockContent.FPlainSourceBlock.FBlock, optionalParameter.NetworkIdOfUsage);
                        // One error per offending parameter, named by the operand's variable, so
                        // two such parameters on one call give two entries.
                        IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                                                                FeedbackEntryFactory.CreateNetworkSection(optionalParameter.NetworkIdOfUsage, cpBlockContent.FPlainSourceBlock.FBlock,
                                                                    FeedbackEntryFactory.CreateBlockSection(Siemens.Welrator.Safety.Interface.Feedback.FeedbackType.FunctionEndOfMaintGroup,
                                                                        cpBlockContent.FPlainSourceBlock.FBlock, cpBlockContent.FRuntimegroup)),
                                                                Siemens.Automation.CommonServices.MessageClass.Error,
                                                                FM.GLOBAL_ACCESS_TO_DB_CALLED_IN_OTHER_FUNCTIONS,
                                                                cpBlockContent.FPlainSourceBlock.FBlock,
                                                                feedbackEditorDefinition,
                                                                Operand2.VariableName);
                        m_Result.Add(feedbackEntry);
                    }
                }

            }

            // Empty when no call parameter overlaps a deep global access.
            return m_Result;
        }

        /// <summary>
        /// The visited set is shared by the whole recursion, so a block reached by several paths,
        /// or through a call cycle, is searched only once. Example: A calls B and C, and both call
        /// D; the order is A, B, D, C, and D is skipped when reached from C. Matches from a block
        /// are yielded before its callees are searched.
        /// </summary>
        IEnumerable<IBlockUsages> GetGlobalAccessesOfUdtUsedDeep(IIdentWrapper globalAccessedUdt, IPlainSourceBlockContent plainSourceBlockContent, HashSet<IPlainSourceBlockContent> visitedBlocks)
        {
            if (!visitedBlocks.Contains(plainSourceBlockContent))
            {
                visitedBlocks.Add(plainSourceBlockContent);
                // This block's ident manager is registered only while its own usages are compared.
                // Because the method is an iterator, the scope stays open while the caller
                // inspects a yielded usage, and it is closed before the recursion into callees.
                using(plainSourceBlockContent.FPlainSourceBlock.FBlock.RegisterIdentManager(false))
                {
                    foreach (var globalAccess in GetUdtBlockUsages(plainSourceBlockContent))
                    {
                        if (BlockAccessUseStructuredGlobalAccess(globalAccess.Ident, globalAccessedUdt))
                        {
                            yield return globalAccess;
                        }
                    }
                }

                // Only user calls are followed. Other call nodes are not descended into.
                foreach (var fNode in plainSourceBlockContent.Nodes.Where(t => t.IsUserCall))
                {
                    // Callee content is looked up through the stored context, which is why Check
                    // has to set m_Context first.
                    IPlainSourceBlockContent calledPlainSourceBlockContent = m_Context.GetKopFupContent(fNode.Connections.Callable.CalledCodeBlock);
                    foreach (var globalAccessesOfUdtUsedDeep in GetGlobalAccessesOfUdtUsedDeep(globalAccessedUdt, calledPlainSourceBlockContent, visitedBlocks))
                    {
                        yield return globalAccessesOfUdtUsedDeep;
                    }
                }
            }
        }

        /// <summary>
        /// Yields every usage of each global block access whose member is defined in a UDT or
        /// STRUCT block, in access order. A block with no such accesses yields nothing.
        /// </summary>
        IEnumerable<IBlockUsages> GetUdtBlockUsages(IPlainSourceBlockContent block)
        {
            foreach (var blockAccess in
                        from t in block.PlainGlobalAccesses.BlockAccesses
                        where t.AccessedMember.HasBlock
                        && (t.AccessedMember.Block.BlockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT || t.AccessedMember.Block.BlockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.STRUCT)
                        select t)
            {
                foreach (IBlockUsages usedInBlock in blockAccess.Usages)
                {
                    yield return usedInBlock;
                }
            }
        }

        /// <summary>
        /// Decides whether two idents overlap. It tests three cases in order: both are global
        /// accesses, both live in UDT F-data blocks, or neither of these holds.
        /// </summary>
        bool BlockAccessUseStructuredGlobalAccess(IIdentWrapper left, IIdentWrapper right)
        {
            var globalAccessLeft = left as IGlobalAccessWrapper;
            var globalAccessRight = right as IGlobalAccessWrapper;
            if (globalAccessLeft != null && globalAccessRight != null)
            {
                // Overlap is the same data member, or either member nested inside the other.
                // Example: if right names a struct and left names a field inside it, left.Member
                // is found in right.DataMember.AllMembers and the result is true.
                return globalAccessLeft.DataMember.Equals(globalAccessRight.DataMember) ||
                    globalAccessLeft.DataMember.AllMembers.Any(t => t.Equals(globalAccessRight.Member)) ||
                    globalAccessRight.DataMember.AllMembers.Any(t => t.Equals(globalAccessLeft.Member));
            }

            var udtOfLeft = left.DataBlockBase as IFUdtFDataBlock;
            var udtOfRight = right.DataBlockBase as IFUdtFDataBlock;
            if (udtOfLeft != null && udtOfRight != null)
            {
                // When both sides live in UDT F-data blocks, identity of the block alone decides,
                // regardless of which member each side names.
                return udtOfLeft.Equals(udtOfRight);
            }

            // Picks whichever side is a global access, or null when neither is. Its Member is then
            // searched for in the interface of the UDT side, and null interface entries are
            // skipped rather than compared.
            var definedGlobalAccess = globalAccessLeft ?? (IIdentWrapper)globalAccessRight;

            // If neither side is a UDT data block, there is no interface to search and no
            // overlap is reported.
            return (udtOfLeft ?? udtOfRight)?.BlockInterface.AllMembers.Any(
                t => t != null ? t.Equals(definedGlobalAccess?.Member) : false) == true;
        }
        #endregion
    }
}
