/*
 * Computes offsets for structure parts and detects whether a nested structure's size has changed.
 * Prepare snapshots size information, and FinalizeAndStoreOffsets compares it afterwards. On a
 * difference, the parent part's offsets are reset, but only for a root calculator that has a
 * parent and is not the Temp calculator. TempSectionOffsetCalculator gives pointers, ANY and
 * non-array reference lines slot pointers. It also clears the Retain or Constant flags before
 * finalizing and records whether strings need padding.
 */
using System.Diagnostics;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using InterfaceState = Siemens.Welrator.Lang.Model.Structures.InterfaceState;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using TypeFlags = Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types.TypeFlags;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;

internal class StructureOffsetCalculator : NewOffsetCalculator
{
    #region Fields
    /// <summary>
    /// Set only in DEBUG builds, because calls to the Conditional setter are removed otherwise.
    /// </summary>
    string? m_TraceInfo;
    StructSizeInfo m_PrevSize;
    #endregion Fields

    #region Private methods
    [Conditional("DEBUG")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    private void SetTraceInfo(string traceInfo)
    {
        m_TraceInfo = traceInfo;
    }
    #endregion Private methods

    #region Constructors
    public StructureOffsetCalculator(XmlStructurePart part)
        : base(part)
    {
    }
    protected StructureOffsetCalculator(IXmlStructuralPartBase part, string traceInfo)
        : base(part)
    {
        SetTraceInfo(traceInfo);
    }
    #endregion Constructors

    #region Methods
    public override void Prepare()
    {
        SetTraceInfo(m_TraceInfo);
        base.Prepare();
        // Snapshot taken after base preparation; it is compared against the state after
        // finalization.
        m_PrevSize = new(Part);
    }

    public override void FinalizeAndStoreOffsets()
    {
        base.FinalizeAndStoreOffsets();
        IXmlStructuralPartBase part = Part, parent = ParentPart!;
        // Only a root calculator with a parent part compares its sizes.
        if (parent == null || !IsRootCalculator)
        {
            return;
        }
        StructSizeInfo sizeInfo = new(part);
        // The cast to object allows a type test against a sibling class; Temp sections never
        // trigger a parent reset.
        if (m_PrevSize != sizeInfo && !(((object)this) is TempSectionOffsetCalculator))
        {   // nested struct size may change, owner must be recalculated !!
            // The owner's offsets depend on this size, so they are reset for recalculation.
            parent.ResetOffsets(true);
        }
    }

    protected override void CalcAndStorePlusOffsets()
    {
        // Passes false here, whereas the section calculator passes true.
        OverflowChecked(()
            => RealmsData.CalcAndStorePlusOffsets(false));
    }
    #endregion Methods

    private readonly struct StructSizeInfo
    {
        #region Fields
        private readonly TypeFlags TypeFlags;
        private readonly int StandardBitsize;
        private readonly int OptBitsize;
        private readonly ushort StructDepth;
        private readonly ushort PathLength;
        #endregion Fields

        #region Constructors
        public StructSizeInfo(IXmlStructuralPartBase part)
        {
            TypeFlags = part.TypeFlags;
            StandardBitsize = part.StandardBitSize;
            OptBitsize = part.OptimizedBitSize;
            StructDepth = part.StructDepth;
            PathLength = part.PathLength;

            // struct with just members with ConservativeNENA
            if (0 == StandardBitsize && part.OffsetStorage.Has(OffsetContext.MultiFb))
            {
                StandardBitsize = 1;
                OptBitsize = 1;
            }
        }
        #endregion Constructors

        #region Operators
        /// <summary>
        /// Sizes are compared after rounding, so bit changes that land on the same word or on the
        /// same flag-dependent boundary count as equal. Flags, depth and path length must match
        /// exactly.
        /// </summary>
        public static bool operator == (StructSizeInfo x, StructSizeInfo y)
        {
            if (x.TypeFlags != y.TypeFlags)
            {
                return false;
            }

            if (x.StandardBitsize.RoundUpWord() != y.StandardBitsize.RoundUpWord())
            {
                return false;
            }

            if (x.StructDepth != y.StructDepth)
            {
                return false;
            }

            if (x.PathLength != y.PathLength)
            {
                return false;
            }

            // Each optimized size is rounded by its own snapshot's type flags.
            int newOptBitSize = y.OptBitsize.RoundUp(y.TypeFlags);
            int prevOptBitSize = x.OptBitsize.RoundUp(x.TypeFlags);
            if (newOptBitSize != prevOptBitSize)
            {
                return false;
            }

            return true;
        }
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public static bool operator != (StructSizeInfo x, StructSizeInfo y)
        {
            return !(x == y);
        }
        #endregion Operators
    }
}


/// <summary>
/// The calculator specific to root parts of data types.
/// </summary>
internal sealed class DatatypeOffsetCalculator : StructureOffsetCalculator
{
    public DatatypeOffsetCalculator(IXmlStructuralPartBase part)
        : base(part, "<root>")
    {
    }
}

internal sealed class TempSectionOffsetCalculator : StructureOffsetCalculator
{
    public TempSectionOffsetCalculator(XmlStructurePart part)
        : base(part, "section 'Temp'")
    {
    }

    public override void HandleLine(ILine line)
    {
        // Overlay members are finished here and skip the rest.
        if( HandleOverlayMember( line ) )
        {
            return;
        }

        ITypeDataPrivate td = line.TypeData;
        if( ReferenceKind.None != td.ReferenceKind )
        {
            // Non-persistent references take a zero-count slot pointer; other reference kinds go
            // to the inherited handling.
            if( ReferenceKind.NonPersistent == td.ReferenceKind )
            {
                AllocateSlotPointer( line, 0 );  // no slot is allocated
            }
            else
            {
                base.HandleLine( line );
            }
            return;
        }
        switch( td.OperandType )
        {
            case TypeClass.TYPOINTER:
                AllocateSlotPointer( line );
                break;
            case TypeClass.TYANY:
                AllocateSlotPointer( line, 3 );
                break;
            case TypeClass.TYREF_TO_COMPLEX:
            case TypeClass.TYREF_TO_ARRAY_OF_COMPLEX:
            case TypeClass.TYREF_TO_ARRAY_OF_SIMPLE:
                // Reference types take one slot pointer unless they are arrays, which get regular
                // offsets.
                if( !line.TypeData.IsArray )
                {
                    AllocateSlotPointer( line );
                }
                else
                {
                    base.HandleLine( line );
                }
                break;
            default:
                base.HandleLine( line );
                break;
        }
    }

    private void AllocateSlotPointer(ILine line, ushort count = 1)
    {
        // Observe-only follows the storage's Standard context, and the line is marked handled.
        OffsetStorage.AssignSlotPointer( line, OffsetStorage.Has( OffsetContext.Standard ), count );
        LineHandled();
    }

    public override void FinalizeAndStoreOffsets()
    {
        // Cleared before the inherited finalization, so those flags don't carry into the stored
        // results.
        TypeFlags &= ~TypeFlags.RetainOrConstant;   // clear to init segment marker
        base.FinalizeAndStoreOffsets();
        // String padding is forced for BigEndian flags, or when the storage lacks the Optimized
        // flag.
        bool forcesStringPadding = TypeFlags.Has( TypeFlags.BigEndian )
            || !OffsetStorage.Has( TypeFlags.Optimized );
        ((IDeclarationBuilder)Declaration).Set( InterfaceState.PaddingByte, forcesStringPadding );
    }
}
