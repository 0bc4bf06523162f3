/*
 * Assigns standard and optimized bit offsets to the lines of one section, DB or block part. The
 * constructor that runs sets the mode flags. m_CalcOnlyOptimized and m_CalcTComOffsets decide
 * whether a line advances the inherited StandardOffset or the separate m_TComOffset counter, and
 * m_IsStdDBWithMultiFBs narrows the first case. Each line first passes through HandleOverlayMember
 * and then the inherited handling. FB, SFB, POINTER and ANY lines take slot pointers or
 * multi-instance handling, and Retain lines get standard offsets. Multi-instance lines are
 * collected during the pass, and FinalizeAndStoreOffsets sizes them through the external type
 * instance manager before it stores TComSize.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Block.Compiler.Internal.TextBuilder;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using MakeMode = Siemens.Welrator.Lang.Build.DOLExternal.MakeMode;
using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using TypeFlags = Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types.TypeFlags;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;

/// <summary>
/// Assigns offsets to lines within one storage part.
/// </summary>
[DebuggerDisplay("SectionCalc:  section={m_Section}  flags={TypeFlags.AsString()}  std={StandardOffset}  onlyNena={m_CalcOnlyOptimized}")]
internal class SectionOffsetCalculator : NewOffsetCalculator
{
    #region Fields
    /// <summary>
    /// Bits reserved after a complex InOut parameter: if the word-rounded offset is 32, the next
    /// line starts at 80.
    /// </summary>
    private const int TDataHeaderBitSize = 48;
    /// <summary>
    /// Filters which flags from the multi-instance realm sizes are merged into TypeFlags in
    /// CalcMultiFBsSize.
    /// </summary>
    private const TypeFlags MultiFbTypeFlagMask = (TypeFlags)1519;

    /// <summary>
    /// True for blocks and DBs with multi-instances; the standard path is then skipped unless
    /// m_IsStdDBWithMultiFBs is also set.
    /// </summary>
    private readonly bool m_CalcOnlyOptimized;
    /// <summary>
    /// When set, optimized offsets come from the m_TComOffset counter instead of mirroring
    /// StandardOffset.
    /// </summary>
    private readonly bool m_CalcTComOffsets;
    private readonly bool m_IsStdDBWithMultiFBs;
    /// <summary>
    /// Cached by the Section setter so the per-line checks don't recompare the section.
    /// </summary>
    private          bool m_InOutSection;
    private          Section m_Section;
    private          PlusDataFlags m_PlusArea;
    /// <summary>
    /// Multi-instance lines in allocation order; created on first use and replayed in
    /// CalcMultiFBsSize.
    /// </summary>
    private          List<ILine>? m_MultiFB;
    /// <summary>
    /// Running bit counter for TCom offsets; it is written back to OffsetStorage.TComSize when the
    /// offsets are finalized.
    /// </summary>
    private          int m_TComOffset;
    private          IExternalTypeInstanceManager? m_ExternalTypeInstanceManager;
    #endregion Fields

    #region Properties
    /// <summary>
    /// Gets/sets the section to allocate.
    /// </summary>
    protected Section Section
    {
        get { return m_Section; }
        set
        {
            // Derived fields are recomputed only when the section actually changes.
            if (m_Section != value)
            {
                m_Section = value;
                m_InOutSection = m_Section == Section.InOut;
                m_PlusArea = PlusData.GetSection(m_Section);
            }
        }
    }

    protected int TComOffset
    {
        get { return m_TComOffset; }
        set { m_TComOffset = value; }
    }

    protected IExternalTypeInstanceManager ExternalTypeInstanceManager
    {
        get
        {
            // Fetched from Part on first access and cached afterwards.
            return m_ExternalTypeInstanceManager ??= Part.ExternalTypeInstanceManager;
        }
    }
    #endregion Properties

    #region Constructors
    /// <summary>
    /// Only a Static section sets mode flags here; other sections keep both false, so their
    /// optimized offsets equal the standard ones.
    /// </summary>
    public SectionOffsetCalculator(IXmlSectionPart part)
        : base(part)
    {
        Section = part.ParentLine.Section;
        if (Section == Section.Static)
        {
            m_CalcOnlyOptimized = OffsetStorage.Has(OffsetContext.OptimizableContext);  // the whole instance is stored ConservativeNENA

            if (m_CalcOnlyOptimized)
            {
                m_CalcTComOffsets = true;
            }
            else
            {
                // A non-optimizable static section counts TCom offsets only outside the standard
                // context, and only when multi-instances exist.
                m_CalcTComOffsets = !OffsetStorage.Has(OffsetContext.StandardContext)
                && Part.ExternalTypeInstanceManager.HasMultiFBs;
            }
        }
    }

    public SectionOffsetCalculator(XmlDBPart part)
        : base(part)
    {
        m_CalcOnlyOptimized = OffsetStorage.IsDBWithMultiFBs;
        m_CalcTComOffsets = m_CalcOnlyOptimized;
        // A DB with multi-instances counts as a standard DB with multi-instances only when its
        // storage is in standard context.
        m_IsStdDBWithMultiFBs = m_CalcOnlyOptimized
        && OffsetStorage.Has(OffsetContext.Standard);
    }

    protected SectionOffsetCalculator(XmlBlockPart part)
        : base(part)
    {
        m_CalcOnlyOptimized = true; // blocks have no standard offsets but always optimized offsets
        m_CalcTComOffsets = true;
    }

    /// <summary>
    /// Resumes the TCom counter from the size already stored, so offsets continue after earlier
    /// allocations.
    /// </summary>
    protected SectionOffsetCalculator(IXmlStructuralPartBase part)
        : base(toActivateExtensionMemory: true, part)
    {
        m_CalcOnlyOptimized = OffsetStorage.Has(OffsetContext.OnlyOptimized);
        m_TComOffset = OffsetStorage.TComSize;
    }
    #endregion Constructors

    #region Methods
    public override void Prepare()
    {
        base.Prepare();
        // && binds tighter than ||, so the third case is "no standard context and no standard
        // offsets".
        if (RealmsData != null || m_IsStdDBWithMultiFBs || !OffsetStorage.Has(OffsetContext.StandardContext) && OffsetStorage.Has(OffsetContext.NoStandardOffsets))
        {
            DisableInitOptimizedOffset();
        }
    }

    public override void HandleLine(ILine line)
    {
        // Overlay members are consumed here and never reach the inherited handling.
        if (!HandleOverlayMember(line))
        {
            base.HandleLine(line);
        }
    }

    protected override void CalcStandardOffset(ILine line, int elementBitSize, ref int plusBitSize)
    {
        var td = line.TypeData;
        // Only-optimized mode: offsets go to the TCom counter, or plusBitSize is prepared for the
        // realm allocation.
        if (m_CalcOnlyOptimized && !m_IsStdDBWithMultiFBs)
        {
            if (m_CalcTComOffsets)
            {   // never get to see the DB number in Standard mode
                // Complex InOut lines take a word-aligned slot plus the header. This branch
                // doesn't return, so plusBitSize is still adjusted below.
                if (m_InOutSection && td.IsComplexType())
                {
                    line.StandardOffset = m_TComOffset.RoundUpWord();
                    m_TComOffset = line.StandardOffset + TDataHeaderBitSize;
                }
                else
                {
                    int offset = CalcStandardOffset(ref m_TComOffset, td, elementBitSize, ref plusBitSize);
                    // Retain lines pass true to SetOffset; all other lines pass false.
                    bool addToSize = line.Remanence != ParameterArea.Retain;
                    CalcUtils.SetOffset(line, !addToSize, offset);
                    return;
                }
            }
            // Only zero is replaced by the element size; a negative value is kept as it is.
            if (0 == plusBitSize)
            {   // keep negative plusBitSize - it causes an error when DB with consistency in this case earlier in PLCs1
                plusBitSize = elementBitSize;
            }
            if (td.IsArray)
            {
                // The read/write array size reduction applies only to arrays of Bool whose plus
                // size is 8 bits.
                bool isReadWrite = plusBitSize == 8
                    && td.OperandType == TypeClass.TYBOOL; // reduce only Array of Bool
                plusBitSize = (int)TypeDataUtilities.CalcArrayBitSize(td.ArrayDimensions, (uint)plusBitSize, isReadWrite);
            }
        }
        else
        {
            // Complex InOut lines that are not sections get a word-aligned offset and a 48-bit
            // header in standard numbering. Outside the standard context their standard offset is
            // a slot pointer instead.
            if (m_InOutSection && td.IsComplexType() && !line.IsSection)
            {
                int offset = StandardOffset.RoundUpWord();
                line.StandardOffset = OffsetStorage.Has(OffsetContext.StandardContext) ? offset : OffsetStorage.AllocateSlotPointer(line, 1, offset);
                line.OptimizedOffset = offset;
                StandardOffset = offset + TDataHeaderBitSize;
                return;
            }
            base.CalcStandardOffset(line, elementBitSize, ref plusBitSize);
            // The TCom counter uses elementBitSize as both element and plus size, so the caller's
            // plusBitSize is not changed here.
            line.OptimizedOffset = m_CalcTComOffsets
                ? CalcStandardOffset(ref m_TComOffset, td, elementBitSize, ref elementBitSize) : line.StandardOffset;
        }
    }

    protected override void StorePlusData(ILine line, TypeFlags typeFlags, int 
        plusBitSize)
    {
        // Retain lines get a standard offset directly. All others except complex InOut lines are
        // queued in RealmsData for plus offsets.
        ParameterArea remanence = line.Remanence;
        if (remanence == ParameterArea.Retain)
        {
            var td = line.TypeData;
            // Invalid or erroneous types get no offset but are still marked handled below.
            if (td.IsValid && td.TypeError?.Error != true)
            {
                int bitSize = (int)td.ElementBitSize;
                if (0 == bitSize)
                {
                    // A zero element size takes the children's standard size, rounded up to a
                    // word; if that is also zero, 16 bits are used.
                    bitSize = OffsetStorage.GetStandardSize(line.ChildrenPart).RoundUpWord();
                    if (0 == bitSize)
                    {
                        bitSize = 16;
                    }
                }
                else if (typeFlags.Has(TypeFlags.WordAlignment))
                {
                    bitSize = bitSize.RoundUpWord();
                }
                base.CalcStandardOffset(line, bitSize, ref bitSize);
            }
            LineHandled();
            return;
        }

        if (m_InOutSection && line.TypeData.IsComplexType())
        {
            // One slot pointer replaces the complex InOut value.
            AllocateSlotPointer(line, 1);   // ptr is required
            return;
        }
        RealmsData.Add(LineHandled(), line, typeFlags, plusBitSize, remanence, m_PlusArea);
    }

    public override void FinalizeAndStoreOffsets()
    {
        // Multi-instances must be sized before TComSize is stored and the inherited finalization
        // runs.
        if (m_MultiFB != null)
        {
            OverflowChecked(CalcMultiFBsSize);
        }
        OffsetStorage.TComSize = m_TComOffset;
        base.FinalizeAndStoreOffsets();
    }

    protected override void CalcAndStorePlusOffsets()
    {
        OverflowChecked(()
            => RealmsData.CalcAndStorePlusOffsets(true));
    }

    protected override void HandleSpecialLine(ILine line)
    {
        switch (line.TypeData.OperandType)
        {
            case TypeClass.TYFB:
            case TypeClass.TYSFB:
                // Only a Static section holds FB multi-instances; FB or SFB parameters in other
                // sections take three slot pointers.
                if (m_Section == Section.Static)
                {   // multi instance
                    HandleMultiFBMember( line );
                }
                else
                {
                    AllocateSlotPointer(line, 3);
                }
                break;
            case TypeClass.TYPOINTER:
                // POINTER takes one slot and ANY takes three; both choose observe-only from the
                // storage context, not from the line's remanence.
                AllocateSlotPointer( line, 1, true );    // NENA(NE) requires the external access
                break;
            case TypeClass.TYANY:
                AllocateSlotPointer( line, 3, true );
                break;
            default:
                base.HandleSpecialLine(line);
                break;
        }
    }

    protected void AllocateSlotPointer(ILine line, ushort count = 1, bool useGlobalRemanenceSetting = false, bool setLineHandled = true)
    {
        var storage = OffsetStorage;
        // Inside a TorStruct, slots are assigned in the root part's storage.
        if( storage.Has( OffsetContext.TorStruct ) )
        {
            storage = Part.StorageManager.Root.OffsetStorage;
        }
        // With the global setting, observe-only follows the storage's Standard context; otherwise
        // every non-Retain line is observe-only.
        bool isObserveOnly = useGlobalRemanenceSetting
            ? storage.Has( OffsetContext.Standard )
            : line.Remanence != ParameterArea.Retain;

        storage.AssignSlotPointer( line, isObserveOnly, count );
        if( setLineHandled )
        {
            LineHandled();
        }
    }
    #endregion Methods

    #region MultiFB Handling
    /// <summary>
    /// Without an external type reference, or without sizes, the line falls back to the inherited
    /// special handling. In the sizes case, UpdateSizes has already called it, so LineHandled is
    /// skipped here.
    /// </summary>
    private void HandleMultiFBMember(ILine line)
    {
        IExternalTypeInstance? et = (IExternalTypeInstance?)ExternalTypeInstanceManager.GetExternalTypeRef(line);
        if (et == null)
        {
            base.HandleSpecialLine(line);
            return;
        }

        if (!UpdateSizes(line, et))
        {
            return;
        }

        try
        {
            int standardBitSize = et.StandardBitSize;
            // A zero standard size places the line at the word-rounded current offset without
            // advancing StandardOffset.
            if( 0 != standardBitSize )
            {
                base.CalcStandardOffset( line, standardBitSize.RoundUpWord(), ref standardBitSize );
            }
            else
            {
                line.StandardOffset = StandardOffset.RoundUpWord();
            }

            if ( m_CalcTComOffsets )
            {
                int tComBitSize = et.TComSize;
                // The TCom counter advances by the instance's TComSize.
                line.OptimizedOffset = CalcStandardOffset( ref m_TComOffset, line.TypeData, tComBitSize, ref tComBitSize );
            }
            if( m_MultiFB == null )
            {
                // The list capacity is taken from the manager's MultiFBCount at that moment.
                m_MultiFB = new( ExternalTypeInstanceManager.MultiFBCount );
            }
            m_MultiFB.Add( line );
        }
        catch( OverflowException )
        {
            // On overflow the line isn't collected, but it is still marked handled after the
            // catch.
            OnOverflowSetError();
            if( line.TypeData.IsArray )
            {
                CompilerMessage message = line.TypeData.GenerateTooManyArrayElementsError( line.Remanence );
                Declaration.SetError( line.MemberID, MemberProperty.Type, message );
            }
        }
        LineHandled();
    }

    /// <summary>
    /// Updates the offset data of an FB and its multi instances.
    /// </summary>
    private bool UpdateSizes(ILine line, IExternalTypeInstance instance)
    {
        if (instance.HasSizes)
        {
            return true;
        }
        bool hasNoSizes = true;
        ICoreObject? core = instance.Block ?? line.TypeData.GetExternalType();
        if (core != null && !core.IsTRef)
        {
            instance.UpdateRefInfo( core );
            hasNoSizes = !instance.HasSizes;
            if (hasNoSizes && instance.LibRef != null)
            {
                throw new BlockInterfaceException(Declaration + ": no offsets for lib block " + instance.LibRef + "??");
            }
        }
        if( hasNoSizes )
        {
            base.HandleSpecialLine(line);
        }
        return !hasNoSizes;
    }

    private void CalcMultiFBsSize()
    {
        // Resets the realm sizes, then allocates every collected line again in order, so
        // MultiFBsSize reflects exactly this list.
        IExternalTypeInstanceManager manager = ExternalTypeInstanceManager;

        manager.MultiFBsSize = default;

        foreach (ILine line in m_MultiFB!)
        {
            manager.AllocateMultiFB(line, "calc");
        }

        if (!Declaration.Has(MakeMode.RepairMode))
        {
            manager.SetDirty(true);
        }

        OffsetRealmSizes epmSizes = manager.MultiFBsSize;
        // Merges the masked volatile and retain flags into this calculator's TypeFlags.
        TypeFlags |= (TypeFlags)(epmSizes.m_VolatileTypeFlags | epmSizes.m_RetainTypeFlags)
                        & MultiFbTypeFlagMask;
        manager.MultiFBCount = m_MultiFB.Count;
        UpdateOverallSize(manager);
    }

    private void UpdateOverallSize(IExternalTypeInstanceManager epm)
    {
        // Both sizes are written only outside the Standard context; the volatile size adds
        // RoundUp64(32) to the rounded volatile realm.
        if (!OffsetStorage.Has(OffsetContext.Standard))
        {   // set size info in Optimized context only
            IXmlPartRoot part = Part.StorageRootPart;
            OffsetRealmSizes epmSizes = epm.MultiFBsSize;
            part.OptimizedBitSize = epmSizes.m_RetainRealmBitSize.RoundUpWord();
            part.OverallVolatileBitSize = epmSizes.m_VolatileRealmBitSize.RoundUpWord()
                                          + TypeDataUtilities.RoundUp64(32);
        }
    }
    #endregion MultiFB Handling
}
