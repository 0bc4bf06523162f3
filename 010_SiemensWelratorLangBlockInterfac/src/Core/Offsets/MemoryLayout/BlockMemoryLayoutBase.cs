/*
 * Common base for block layouts: it holds the declaration and supplies defaults. Those defaults
 * are offsets always present, no datatype layout, no function slots, 8 penalty bytes, and zero for
 * every sized slot count. The unpadded local stack size and the native local slot pointer count
 * both come from the declaration's temp section storage, and each is 0 when that storage is
 * absent. Subclasses supply the block view, the local stack view, the slot pointer count and both
 * symbol info indices.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using System.Diagnostics;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;

[DebuggerDisplay("Block layout: {m_Declaration}")]
internal abstract class BlockMemoryLayoutBase : IBlockMemoryLayout, ILocalStackSizes, ISlotUsageInformation
  {
    protected BlockMemoryLayoutBase(IDeclaration decl) => Declaration = decl;

    public bool HasOffsets => true;

    protected IDeclaration Declaration { get; }

    public IDatatypeLayout Datatype => (IDatatypeLayout) null;

    public abstract IBlockLayout Block { get; }

    public virtual IFunctionSlotInformation FunctionSlots => (IFunctionSlotInformation) null;

    public abstract ILocalStackSizes LocalStack { get; }

    /// <summary>
    /// BlockMemoryLayout replaces this default with a value computed from the declaration's
    /// structural view.
    /// </summary>
    public virtual uint PenaltyBytes => 8;

    public abstract int SymbolInfoPointer { get; }

    public abstract int SymbolInfoPathPointer { get; }

    public virtual int LocalStackUnpaddedSize
    {
      get
      {
        // With no temp section storage the size is 0.
        IXmlStructuralPartBase structuralPartBase = (IXmlStructuralPartBase) (OffsetStorageUtil.GetTempSectionStorage(Declaration)?.Part);
        if (structuralPartBase == null)
          return 0;
        // Symbolic-only declarations use the optimized bit size of the temp section, and all
        // others use its standard bit size.
        return Declaration.SymbolicAccessOnly ? structuralPartBase.OptimizedBitSize : structuralPartBase.StandardBitSize;
      }
    }

    public int NativeLocalSlotPointerCount
    {
      get
      {
        OffsetStorage tempSectionStorage = OffsetStorageUtil.GetTempSectionStorage(Declaration);
        return tempSectionStorage?.SlotPointerCount ?? 0;
      }
    }

    /// inherited
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int SlotBitCount => 0;

    /// inherited
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Slot8Count => 0;

    /// inherited
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Slot16Count => 0;

    /// inherited
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Slot32Count => 0;

    /// inherited
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Slot64Count => 0;

    /// inherited
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int SlotRealCount => 0;

    /// inherited
    public abstract int SlotPointerCount { get; }
  }
