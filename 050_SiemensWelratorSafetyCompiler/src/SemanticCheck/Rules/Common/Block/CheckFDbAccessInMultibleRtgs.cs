using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    /// <summary>
    /// Verify that variables in CPU-visible blocks connected to this FB are in the same runtimegroup.
    /// </summary>
    // SP-310.2.001 Sharing a global data block by several safety runtime groups is not supported.
    // SP-310.2.002 Sharing of data with a DB/IDB must be done via the constant section.
    internal class CheckFDbAccessInMultibleRtgs : ISemanticRule
    {
        /// <summary>
        /// Check stores per-call state here, so one instance must not run Check for two blocks at
        /// the same time.
        /// </summary>
        private List<IFeedbackEntry> m_Result;
        private ISemanticContext m_Context;

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentFBlock == null)
            {
                throw new System.ArgumentException(@"context.CurrentFBlock must not be null!");
            }

            m_Result = new List<IFeedbackEntry>();
            m_Context = context;

            // Get all global accesses.
            IEnumerable<IBlockAccess> globalAccesses =
                m_Context.GetKopFupContent(m_Context.CurrentFBlock).PlainGlobalAccesses.BlockAccesses.Where(
                    // Only write accesses to global DBs and instance DBs are to be checked.
                    t => t.AccessType == AccessType.Write &&
                         t.AccessedMember.HasBlock &&
                         (t.AccessedMember.Block.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB ||
                          t.AccessedMember.Block.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.InstanceDb));

            // Check all global accesses
            foreach (var globalAccess in globalAccesses)
            {
                // Find all the global accesses that are used in all safety-blocks for iterate.
                foreach (var blockUsage in globalAccess.Usages)
                {
                    // Check if all write accesses are in the same runtime group.
                    CheckGlobalDbAccessInAnotherRtg(globalAccess, blockUsage);
                }
            }

            return m_Result;
        }

        private void CheckGlobalDbAccessInAnotherRtg(IBlockAccess globalAccess, IBlockUsages blockUsage)
        {
            IFDataMember accessedDatamember = globalAccess.AccessedMember;

            // Check if this DB is used in more than one runtime group.
            if (m_Context.Analyzer.GetRuntimegroupsUsingGlobalVariable(globalAccess) > 1)
            {
                // Mantis 202150: CD-Issue "Using IDB without failsafe DB check Siemens.Simatic.Safety.Compiler.CheckFDbAccessInMultibleRtgs failed" 
                var feedbackSection = m_Context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(m_Context,
                    blockUsage);

                var sharedGlobalVariableEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                    feedbackSection,
                    MessageClass.ConfigurationError,
                    FeedbackMessage.Global_variable_used_in_different_F_runtime_group,
                    m_Context.CurrentFBlock,
                    m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                    m_Context.Analyzer.SemanticCheckHelper.GetFullQualifiedName(accessedDatamember));
                m_Result.Add(sharedGlobalVariableEntry);
            }

            // Check if this idb is the driver idb of another runtime group
            string accessedDatamemberBlockName = accessedDatamember.Block.BlockName;

            if (m_Context.Analyzer.IsDriverIdbOfModuleUsedInAnotherRuntimegroup(accessedDatamemberBlockName,
                m_Context.CurrentPlainTree.Runtimegroup.Name,
                out var accessedFeedbackRuntimeGroupName))
            {
                var driverSafetyIdbInAnotherDataEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                    m_Context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(m_Context, blockUsage),
                    MessageClass.ConfigurationError,
                    FeedbackMessage.DriverSafetyIdbOfAnotherRuntimeGroup,
                    blockUsage.UsedInBlock,
                    m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                    m_Context.CurrentPlainTree.Runtimegroup.Name, accessedFeedbackRuntimeGroupName);
                m_Result.Add(driverSafetyIdbInAnotherDataEntry);
            }

            // mantis 298881
            if (m_Context.Analyzer.IsCtrlIdbOfOtherRuntimegroup(accessedDatamemberBlockName,
                    m_Context.FRuntimegroup.Name) &&
                !m_Context.Analyzer.IsAccessToNoneCodedLibraryIdbParameter(accessedDatamember))
            {
                // This entry names the current F-block as the using block, unlike the driver
                // entry, which names the block from the usage.
                var ctrlIdbOfAnotherRuntimegroupEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                    m_Context.Analyzer.SemanticCheckHelper
                        .GetCodeBlockFeedbackSection(m_Context, blockUsage),
                    MessageClass.ConfigurationError,
                    FeedbackMessage.Runtimegroup_domain_variable_is_used_in_other_runtime_group,
                    m_Context.CurrentFBlock,
                    m_Context.Analyzer.SemanticCheckHelper
                        .GetFeedbackEditorDefinition(blockUsage),
                    m_Context.Analyzer.SemanticCheckHelper
                        .GetFullQualifiedName(accessedDatamember),
                    m_Context.CurrentFBlock.Name);
                m_Result.Add(ctrlIdbOfAnotherRuntimegroupEntry);
            }
        }
    }
}
