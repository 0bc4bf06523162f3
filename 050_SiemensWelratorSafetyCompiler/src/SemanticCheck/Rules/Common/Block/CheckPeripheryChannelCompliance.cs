/*
 * Reports mixed failsafe/standard I/O use and channel-compliance problems for every input or
 * output access made by the current failsafe block. Check gathers periphery accesses and the
 * standard memory accesses that fall in the input or output range, then runs a per-usage check on
 * each usage, and every check appends to m_Result. A mixed access gives an error, and the error
 * uses its UDT variant when the access is an F-compliant UDT. For failsafe periphery, channel
 * compliance is handed to the injected module know-how, except when the access has no used module
 * or more than one, where a mixed-I/O description is built here instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Ident = global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block;

internal class CheckPeripheryChannelCompliance : ISemanticRule
{
    /// <summary>
    /// Feedback collected during the current Check call; it is replaced at the start of every call
    /// and returned to the caller.
    /// </summary>
    private List<IFeedbackEntry> m_Result;

    /// <summary>
    /// Context of the current Check call; the private helpers read it, so they are only valid while
    /// Check is running.
    /// </summary>
    private ISemanticContext m_Context;

    /// <summary>
    /// Supplies the module-specific channel-compliance check; the constructor guarantees it is
    /// non-null.
    /// </summary>
    private readonly IAddressModuleKnowHow m_AddressModuleKnowHow;

    public CheckPeripheryChannelCompliance(IAddressModuleKnowHow addressModuleKnowHow)
    {
        if (addressModuleKnowHow == null)
        {
            throw new ArgumentNullException("addressModuleKnowHow");
        }

        m_AddressModuleKnowHow = addressModuleKnowHow;
    }

    public List<IFeedbackEntry> Check(ISemanticContext context)
    {
        if (context.CurrentFBlock == null)
        {
            throw new ArgumentException("context.CurrentFBlock must not be null!");
        }

        m_Context = context;
        m_Result = new List<IFeedbackEntry>();
        // Both loops below read the same plain global-access view of the block's LAD/FBD content.
        IPlainSourceBlockContent kopFupContent = m_Context.GetKopFupContent(m_Context.CurrentFBlock);
        // Periphery accesses are not filtered by range here; CheckFailsafePeripheryAccess applies
        // the input/output restriction itself.
        foreach (IPeripheryAccess peripheryAccess in kopFupContent.PlainGlobalAccesses.PeripheryAccesses)
        {
            foreach (IBlockUsages usage in peripheryAccess.Usages)
            {
                CheckFailsafePeripheryAccess(peripheryAccess, usage);
            }
        }

        // Only standard accesses to the input or output range can collide with failsafe I/O, so
        // marker and other ranges are left to other rules.
        foreach (IMemoryAccess item in kopFupContent.PlainGlobalAccesses.StandardMemoryAccesses.Where((IMemoryAccess t) => t.AddressRange.OperandRange == Ident.OperandRange.InputRange || t.AddressRange.OperandRange == Ident.OperandRange.OutputRange))
        {
            foreach (IBlockUsages usage2 in item.Usages)
            {
                CheckStandardPeripheryAccess(item, usage2);
            }
        }

        return m_Result;
    }

    /// <summary>
    /// Adds one error per usage when the analyzer flags the standard access's address range as
    /// overlapping failsafe I/O; otherwise it adds nothing.
    /// </summary>
    private void CheckStandardPeripheryAccess(IMemoryAccess standardPeripheryAccess, IBlockUsages blockUsage)
    {
        if (m_Context.Analyzer.IsMixedFailsafeAndStandardIOAccess(standardPeripheryAccess.AddressRange))
        {
            // The UDT message is chosen only when the access is an F-compliant UDT, and both
            // variants name the current block and the accessed variable.
            m_Result.Add(standardPeripheryAccess.IsFCompliantUdt
                ? FeedbackEntryFactory.CreateFeedbackEntry(
                    m_Context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(m_Context, blockUsage),
                    MessageClass.Error, FeedbackMessage.F_CODE_BLOCK_USAGES_MIXED_FAIL_SAFE_AND_STANDARD_IO_IN_UDT,
                    m_Context.CurrentFBlock,
                    m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                    standardPeripheryAccess.VariableName)
                : FeedbackEntryFactory.CreateFeedbackEntry(
                    m_Context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(m_Context, blockUsage),
                    MessageClass.Error, FeedbackMessage.F_CODE_BLOCK_USAGES_MIXED_FAIL_SAFE_AND_STANDARD_IO,
                    m_Context.CurrentFBlock,
                    m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                    standardPeripheryAccess.VariableName));
        }
    }

    private void CheckFailsafePeripheryAccess(IPeripheryAccess peripheryAccess, IBlockUsages blockUsage)
    {
        // Accesses outside the input and output ranges produce no feedback from this rule.
        if (peripheryAccess.AddressRange.OperandRange == Ident.OperandRange.InputRange || peripheryAccess.AddressRange.OperandRange == Ident.OperandRange.OutputRange)
        {
            // The mixed check runs first, so a mixed range is reported as mixed even when it is
            // failsafe periphery, and the channel check is then skipped.
            if (m_Context.Analyzer.IsMixedFailsafeAndStandardIOAccess(peripheryAccess.AddressRange))
            {
                m_Result.Add(peripheryAccess.IsFCompliantUdt
                    ? FeedbackEntryFactory.CreateFeedbackEntry(
                        m_Context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(m_Context, blockUsage),
                        MessageClass.Error, FeedbackMessage.F_CODE_BLOCK_USAGES_MIXED_FAIL_SAFE_AND_STANDARD_IO_IN_UDT,
                        m_Context.CurrentFBlock,
                        m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                        peripheryAccess.VariableName)
                    : FeedbackEntryFactory.CreateFeedbackEntry(
                        m_Context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(m_Context, blockUsage),
                        MessageClass.Error, FeedbackMessage.F_CODE_BLOCK_USAGES_MIXED_FAIL_SAFE_AND_STANDARD_IO,
                        m_Context.CurrentFBlock,
                        m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                        peripheryAccess.VariableName));
            }
            else if (m_Context.Analyzer.IsFPeriphery(peripheryAccess))
            {
                // Feedback is added only when the helper returns true and supplies descriptions; a
                // false result or a null array adds nothing.
                if (CallFPeripherieAccessChannelCompliance(peripheryAccess, out var feedbackDescriptions) && feedbackDescriptions != null)
                {
                    foreach (IFeedbackDescription feedbackDescription in feedbackDescriptions)
                    {
                        // Every description is an error except the channel-warning message, which
                        // is downgraded to a warning.
                        MessageClass messageClass = MessageClass.Error;
                        FeedbackMessage messageId = feedbackDescription.MessageId;
                        if (messageId == FeedbackMessage.F_CODE_BLOCK_USAGES_FAIL_SAFE_IO_CHANNEL_WARNING)
                        {
                            messageClass = MessageClass.Warning;
                        }

                        // Unlike the mixed-I/O entries, channel entries are attributed to the
                        // block the usage sits in rather than to the current block.
                        IFeedbackEntry item = FeedbackEntryFactory.CreateFeedbackEntry(
                            m_Context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(m_Context, blockUsage),
                            messageClass,
                            messageId,
                            blockUsage.UsedInBlock,
                            m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                            peripheryAccess.VariableName);
                        m_Result.Add(item);
                    }
                }
            }
            else
            {
                // Reached for an input/output access that is neither mixed nor failsafe periphery,
                // which is also reported with the mixed-I/O message.
                IFeedbackEntry item2 = FeedbackEntryFactory.CreateFeedbackEntry(
                    m_Context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(m_Context, blockUsage),
                    MessageClass.Error, FeedbackMessage.F_CODE_BLOCK_USAGES_MIXED_FAIL_SAFE_AND_STANDARD_IO,
                    m_Context.CurrentFBlock,
                    m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                    peripheryAccess.VariableName);
                m_Result.Add(item2);
            }
        }
    }

    /// <summary>
    /// Returns true with descriptions when the access cannot be checked against a single module,
    /// and otherwise returns whatever the know-how check returns. The variable name always comes
    /// from the first usage's identifier.
    /// </summary>
    private bool CallFPeripherieAccessChannelCompliance(IPeripheryAccess peripheryAccess, out IFeedbackDescription[] feedbackDescriptions)
    {
        // Usages is non-empty because the caller iterates it, and the cast throws
        // InvalidCastException if that identifier is not an ISimpleAccessWrapper.
        var simpleAccessWrapper = (ISimpleAccessWrapper)peripheryAccess.Usages.First().Ident;

        // With no used module there is nothing to check channels against, so a single mixed-I/O
        // description is returned.
        if (!peripheryAccess.UsedModules.Any())
        {
            feedbackDescriptions =
            [
                new FeedbackDescription(FeedbackMessage.F_CODE_BLOCK_USAGES_MIXED_FAIL_SAFE_AND_STANDARD_IO, [simpleAccessWrapper.VariableName], "FeedbackFCompiler")
            ];
            return true;
        }
        // This yields one description when there are two or more modules and none otherwise. With
        // three modules, Skip(1) leaves two and Take(1) keeps one; with one module the result is
        // empty.
        feedbackDescriptions = peripheryAccess.UsedModules.Skip(1).Take(1).Select(_ => new FeedbackDescription(
            FeedbackMessage.F_CODE_BLOCK_USAGES_MIXED_FAIL_SAFE_AND_STANDARD_IO,
            [simpleAccessWrapper.VariableName], "FeedbackFCompiler")).ToArray();

        if (feedbackDescriptions.Any())
        {
            return true;
        }

        // Reached only with exactly one used module, so FirstOrDefault returns that module.
        return m_AddressModuleKnowHow.CheckFPeripherieAccessChannelCompliance(simpleAccessWrapper, peripheryAccess.UsedModules.FirstOrDefault(), m_Context.CurrentCpu, out feedbackDescriptions);
    }
}
