/*
 * Builds AdapterDebugSupport instances for members of the selected element, each bound to a
 * StructureMember that describes where the member lies. The constructor asks the debug support
 * once whether the selected network and element can be monitored and whether the element sits in a
 * loop. Both answers are reused for every adapter created. The three public create methods differ
 * only in parameter direction: taken from the selection's access kind, or fixed to input or
 * output.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online;

using Siemens.Welrator.Lang.BlockLogic.SplTypeInfo;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

using System;

/// <summary>
/// Adapter debug support factory.
/// </summary>
internal class AdapterDebugSupportFactory : IAdapterDebugSupportFactory
{
    private readonly IDebugSupport m_DebugSupport;
    private readonly ISelectionInfo m_SelectionInfo;
    private readonly IMemberOffsetCalculator m_OffsetCalculator;
    /// <summary>
    /// Passed to every adapter, so each one can hide its value while loop monitoring is off.
    /// </summary>
    private bool m_IsInsideLoop;
    /// <summary>
    /// Stays false when the debug support has no structure monitoring supplier, which makes every
    /// create call return null.
    /// </summary>
    private bool m_CanBeMonitored;

    /// <summary>
    /// Gets or sets operand type access.
    /// </summary>
    public Func<IMember, ISplSwType> OperandTypeAccess { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterDebugSupportFactory"/> class.
    /// </summary>
    public AdapterDebugSupportFactory(IDebugSupport debugSupport, ISelectionInfo selectionInfo, IMemberOffsetCalculator offsetCalculator)
    {
        if (debugSupport == null)
        {
            throw new ArgumentNullException(nameof(debugSupport));
        }

        if (selectionInfo == null)
        {
            throw new ArgumentNullException(nameof(selectionInfo));
        }

        if (offsetCalculator == null)
        {
            throw new ArgumentNullException(nameof(offsetCalculator));
        }

        m_DebugSupport = debugSupport;
        m_SelectionInfo = selectionInfo;
        m_OffsetCalculator = offsetCalculator;

        IStructureMonitoringSupplier structureMonitoringSupplier = m_DebugSupport.StructureMonitoringSupplier;
        if (structureMonitoringSupplier != null)
        {
            if (m_DebugSupport.StructureMonitoringSupplier.CanBeMonitored(m_SelectionInfo.NetId, m_SelectionInfo.UId))
            {
                m_CanBeMonitored = true;
            }
        }

        m_IsInsideLoop = m_DebugSupport.IsElementInLoop(m_SelectionInfo.NetId, m_SelectionInfo.UId);
    }

    /// <summary>
    /// Creates for value.
    /// </summary>
    public AdapterDebugSupport CreateForValue(IMember member)
    {
        if (member == null)
        {
            throw new ArgumentNullException(nameof(member));
        }

        // The direction follows how the selection accesses the element; for example, an element
        // write yields Output.
        ParameterDirection direction = GetParameterDirection(m_SelectionInfo.AccessKind);
        return Create(member, direction);
    }

    /// <summary>
    /// Creates for value in.
    /// </summary>
    public AdapterDebugSupport CreateForValueIn(IMember member)
    {
        if (member == null)
        {
            throw new ArgumentNullException(nameof(member));
        }

        ParameterDirection direction = ParameterDirection.Input;
        return Create(member, direction);
    }

    /// <summary>
    /// Creates for value out.
    /// </summary>
    public AdapterDebugSupport CreateForValueOut(IMember member)
    {
        if (member == null)
        {
            throw new ArgumentNullException(nameof(member));
        }

        ParameterDirection direction = ParameterDirection.Output;
        return Create(member, direction);
    }

    /// <summary>
    /// Gets parameter direction.
    /// </summary>
    private static ParameterDirection GetParameterDirection(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind accessKind)
    {
        // Read and address-read accesses map to Input, write and address-write accesses map to
        // Output, and any other access kind falls back to Input.
        switch (accessKind)
        {
            case Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.ElementRead:
            case Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.ElementAddressRead:
                return ParameterDirection.Input;
            case Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.ElementWrite:
            case Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.ElementAddressWrite:
                return ParameterDirection.Output;
            default:
                return ParameterDirection.Input;
        }
    }

    /// <summary>
    /// Creates adapter debug support.
    /// </summary>
    private AdapterDebugSupport Create(IMember member, ParameterDirection parameterDirection)
    {
        int netId = m_SelectionInfo.NetId;
        int uId = m_SelectionInfo.UId;
        // A null result means no adapter is created, so callers must handle null.
        if (!m_CanBeMonitored)
        {
            return null;
        }

        int relativeOffset = m_OffsetCalculator.CalculateRelativeOffset(member);
        // A negative offset from the calculator means the offset could not be worked out, so this
        // member gets no adapter.
        if (relativeOffset < 0)
        {
            return null;
        }

        uint bitSize = (uint)member.MemoryLayout.Member.BitSize;
        // The check above guarantees the offset is not negative, so the cast keeps its value; for
        // example, 4 stays 4.
        uint byteOffset = (uint)relativeOffset;
        ISplSwType operandType = GetOperandType(member);
        ISplTypeInfo splTypeInfo = member.TryGetSplTypeInfo();
        // Combines the selection's net and element ids with this member's direction, bit size,
        // byte offset and type information. The supplier receives this when the adapter appends
        // itself to a job.
        StructureMember structureMember = new StructureMember(netId, uId, parameterDirection, bitSize, byteOffset, operandType, splTypeInfo);
        return new AdapterDebugSupport(m_DebugSupport, structureMember, m_IsInsideLoop);
    }

    private ISplSwType GetOperandType(IMember member)
    {
        if (OperandTypeAccess != null)
        {
            return OperandTypeAccess(member);
        }

        return TypeDataUtilities.OperandSoftwareType(member.TypeData);
    }
}
