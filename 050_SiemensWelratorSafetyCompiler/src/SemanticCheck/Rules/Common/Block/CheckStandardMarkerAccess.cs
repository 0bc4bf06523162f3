/*
 * Checks every usage of a standard marker-range access made by the current block in three stages,
 * each of which reports an error and stops the later ones. Use in a set or reset coil is always an
 * error. Otherwise the usage is checked as a read-write standard marker access, and if that
 * reports nothing it is compared with the overlapping memory accesses the analyzer has recorded. A
 * single usage can add several entries in the overlap stage, one per conflicting overlapping
 * access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Ident = global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block;

internal class CheckStandardMarkerAccess : ISemanticRule
{
    private List<IFeedbackEntry> m_Result;

    private ISemanticContext m_Context;

    public List<IFeedbackEntry> Check(ISemanticContext context)
    {
        if (context.CurrentFBlock == null)
        {
            throw new ArgumentException("context.CurrentFBlock must not be null!");
        }

        m_Context = context;
        m_Result = new List<IFeedbackEntry>();
        // Only marker-range accesses are examined, and input/output memory is handled by the
        // periphery rule.
        foreach (IMemoryAccess item in m_Context.GetKopFupContent(m_Context.CurrentFBlock).PlainGlobalAccesses.StandardMemoryAccesses.Where((IMemoryAccess t) => t.AddressRange.OperandRange == Ident.OperandRange.MarkerRange))
        {
            foreach (IBlockUsages usage in item.Usages)
            {
                CheckReadWriteAccessToMarker(item, usage);
            }
        }

        return m_Result;
    }

    private void CheckReadWriteAccessToMarker(IMemoryAccess markerAccess, IBlockUsages blockUsage)
    {
        // The short-circuit order relies on the stage helpers returning true once they have
        // reported.
        if (!IsMarkerUsedInScoilOrRcoil(markerAccess, blockUsage))
        {
            if (!IsReadWriteAccessToMarker(markerAccess, blockUsage))
            {
                CheckOverlappingWithReadWriteAccess(markerAccess, blockUsage);
            }
        }
    }

    private bool IsMarkerUsedInScoilOrRcoil(IMemoryAccess markerAccess, IBlockUsages blockUsage)
    {
        // HasNode is tested first so Node is read only for usages attached to a diagram node.
        if (blockUsage.HasNode && (blockUsage.Node.GateType == GateType.Scoil || blockUsage.Node.GateType == GateType.Rcoil))
        {
            // Always returns true, because CreateMarkerErrorMessage always does.
            return CreateMarkerErrorMessage(FeedbackMessage.F_CODE_BLOCK_USAGES_READWRITE_WRITE_MEMORY, markerAccess, blockUsage);
        }

        return false;
    }

    private bool IsReadWriteAccessToMarker(IMemoryAccess markerAccess, IBlockUsages blockUsage)
    {
        if (TryGetReadWriteStandardMarkerAccess(markerAccess, blockUsage, out var feedbackMessage))
        {
            // Exempt usages return false, so they still go on to the overlap check.
            if (!blockUsage.IsLibraryParameterWithAllowedStandardReadWrite && !blockUsage.IsAckOpParameter)
            {
                return CreateMarkerErrorMessage(feedbackMessage, markerAccess, blockUsage);
            }
        }

        return false;
    }

    /// <summary>
    /// Maps a flagged write usage to its message: WriteInput gives the write-memory message,
    /// WriteDeclaredOutput the read-write-memory message and WriteOutput the read-write-input
    /// message. Other usage types return false with NAN.
    /// </summary>
    private bool TryGetReadWriteStandardMarkerAccess(IMemoryAccess markerAccess, IBlockUsages blockUsage, out FeedbackMessage feedbackMessage)
    {
        if (m_Context.Analyzer.IsReadWriteStandardMarkerAccess(markerAccess, blockUsage))
        {
            switch (blockUsage.Usage)
            {
                case UsageType.WriteInput:
                    feedbackMessage = FeedbackMessage.F_CODE_BLOCK_USAGES_READWRITE_WRITE_MEMORY;
                    return true;
                case UsageType.WriteDeclaredOutput:
                    feedbackMessage = FeedbackMessage.F_CODE_BLOCK_USAGES_READWRITE_MEMORY;
                    return true;
                case UsageType.WriteOutput:
                    feedbackMessage = FeedbackMessage.F_CODE_BLOCK_USAGES_READWRITE_INPUT;
                    return true;
            }
        }

        feedbackMessage = FeedbackMessage.NAN;
        return false;
    }

    private void CheckOverlappingWithReadWriteAccess(IMemoryAccess markerAccess, IBlockUsages blockUsage)
    {
        // An access with no entry in the overlap map has no recorded overlaps and gets no overlap
        // feedback.
        if (!m_Context.Analyzer.AllOverlappingMemoryAddressRanges.TryGetValue(markerAccess, out var value))
        {
            return;
        }

        // Each usage of the access is compared on its own.
        UsageType usage = blockUsage.Usage;
        foreach (IMemoryAccess item in value)
        {
            // Overlapping accesses whose usages all share this usage type are not conflicts and
            // are skipped.
            if (!IsReadWriteOverlappingAccess(usage, item))
            {
                continue;
            }

            FeedbackMessage messageId;
            // Both start and end must match for a full overlap. For example, a byte at 10 against
            // a word spanning 10–11 shares the start but not the end, so it gets the partial
            // message.
            if (markerAccess.AddressRange.StartAdress.IsEqu(item.AddressRange.StartAdress) && markerAccess.AddressRange.EndAdress.IsEqu(item.AddressRange.EndAdress))
            {
                if (usage == UsageType.WriteInput)
                {
                    messageId = FeedbackMessage.F_CODE_BLOCK_USAGES_READWRITE_WRITE_MEMORY;
                }
                else
                {
                    messageId = FeedbackMessage.F_CODE_BLOCK_USAGES_READWRITE_MEMORY;
                }
            }
            else
            {
                messageId = FeedbackMessage.F_CODE_BLOCK_USAGES_PARTIAL_READWRITE_AT_SAME_ADDRESS;
            }

            CreateMarkerErrorMessage(messageId, markerAccess, blockUsage);
        }
    }

    /// <summary>
    /// Returns true as soon as any usage of the overlapped access differs in type from the marker
    /// usage. It returns false when every usage matches or when the overlapped access has no
    /// usages.
    /// </summary>
    private bool IsReadWriteOverlappingAccess(UsageType markerUsage, IMemoryAccess overlappedAccess)
    {
        foreach (IBlockUsages usage in overlappedAccess.Usages)
        {
            if (usage.Usage != markerUsage)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Always returns true so the stage helpers can return its result directly to signal that a
    /// report was made.
    /// </summary>
    private bool CreateMarkerErrorMessage(FeedbackMessage errorMessage, IMemoryAccess markerAccess, IBlockUsages blockUsage)
    {
        IFeedbackEntry item = FeedbackEntryFactory.CreateFeedbackEntry(
            m_Context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(m_Context, blockUsage),
            MessageClass.Error,
            errorMessage, blockUsage.UsedInBlock,
            m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
            markerAccess.VariableName);
        m_Result.Add(item);
        return true;
    }
}
