/*
 * Reports errors where the current failsafe block writes to a global data member that the analyzer
 * classifies as a read-write standard global access. Check keeps the write accesses, and for each
 * of their usages the try-get helper maps the usage type to a message. Usages that are library
 * parameters with allowed standard read/write, or acknowledgement operator parameters, are exempt.
 * Each remaining hit becomes one error entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block;

internal class CheckStandardGlobalAccess : ISemanticRule
{
    private ISemanticContext m_Context;

    private List<IFeedbackEntry> m_Result;

    public List<IFeedbackEntry> Check(ISemanticContext context)
    {
        if (context.CurrentFBlock == null)
        {
            throw new ArgumentException("context.CurrentFBlock must not be null!");
        }

        m_Result = new List<IFeedbackEntry>();
        m_Context = context;
        // Read-only accesses are dropped here, so only write accesses are examined per usage.
        foreach (IBlockAccess item in m_Context.GetKopFupContent(m_Context.CurrentFBlock).PlainGlobalAccesses.BlockAccesses.Where((IBlockAccess t) => t.AccessType == AccessType.Write))
        {
            foreach (IBlockUsages usage in item.Usages)
            {
                IsReadWriteAccessToStandardParameter(item.AccessedMember, usage);
            }
        }

        return m_Result;
    }

    private void IsReadWriteAccessToStandardParameter(IFDataMember accessedMember, IBlockUsages blockUsages)
    {
        if (TryGetReadWriteStandardGlobalAccess(accessedMember, blockUsages, out var feedbackMessage))
        {
            // The exemptions are checked after classification, so an exempt usage is still
            // classified but produces no entry.
            if (!blockUsages.IsLibraryParameterWithAllowedStandardReadWrite && !blockUsages.IsAckOpParameter)
            {
                CreateErrorMessage(feedbackMessage, accessedMember, blockUsages);
            }
        }
    }

    /// <summary>
    /// Returns true only when the analyzer flags the access and the usage is one of the three write
    /// kinds below. Any other usage type, even if flagged, returns false with NAN.
    /// </summary>
    private bool TryGetReadWriteStandardGlobalAccess(IFDataMember accessedMember, IBlockUsages blockUsages, out FeedbackMessage feedbackMessage)
    {
        if (m_Context.Analyzer.IsReadWriteStandardGlobalAccess(accessedMember, blockUsages.Usage))
        {
            switch (blockUsages.Usage)
            {
                case UsageType.WriteInput:
                    feedbackMessage = FeedbackMessage.F_CODE_BLOCK_USAGES_READWRITE_INPUT;
                    return true;
                case UsageType.WriteDeclaredOutput:
                    feedbackMessage = FeedbackMessage.F_CODE_BLOCK_USAGES_READWRITE_DECLARED_OUTPUT;
                    return true;
                case UsageType.WriteOutput:
                    // WriteOutput reports the same message as WriteInput.
                    feedbackMessage = FeedbackMessage.F_CODE_BLOCK_USAGES_READWRITE_INPUT;
                    return true;
            }
        }

        // NAN is only a placeholder for the out parameter, and callers use the message only when
        // the result is true.
        feedbackMessage = FeedbackMessage.NAN;
        return false;
    }

    private void CreateErrorMessage(FeedbackMessage messageId, IFDataMember accessedMember, IBlockUsages blockUsage)
    {
        // The entry names the block the usage occurs in and the member's fully qualified name.
        IFeedbackEntry item = FeedbackEntryFactory.CreateFeedbackEntry(
            m_Context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(m_Context, blockUsage),
            MessageClass.Error,
            messageId,
            blockUsage.UsedInBlock,
            m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
            m_Context.Analyzer.SemanticCheckHelper.GetFullQualifiedName(accessedMember));
        m_Result.Add(item);
    }
}
