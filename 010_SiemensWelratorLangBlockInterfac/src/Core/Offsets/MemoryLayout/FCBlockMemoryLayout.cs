/*
 * Layout for function-type blocks and methods, built around the slot usage of the root offset
 * storage. The constructor requires that slot usage and throws a BlockInterfaceException if it is
 * missing; the message carries the declaration, part, offset flags and XML blob. The slot pointer
 * count comes from the slot usage. The two symbol info indices count back from that total, as in
 * the block layout. The block view is exposed only for methods, and every size reported through
 * the block interfaces is zero or empty.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using System.Diagnostics;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;

internal sealed class FCBlockMemoryLayout : BlockMemoryLayoutBase, IFunctionSlotInformation, ISlotUsageInformation, ILocalStackSizes, IBlockLayout, IBlockMemorySizes
  {
    private readonly IFunctionSlotInformation m_SlotUsage;
    private readonly OffsetStorage m_RootStorage;
    private readonly bool m_IsMethod;

    public FCBlockMemoryLayout(IDeclaration decl)
      : this(decl.RootPart, decl)
    {
    }

    public FCBlockMemoryLayout(IXmlPartRoot rootPart, IDeclaration decl = null)
      : base(decl ?? rootPart.Declaration)
    {
      m_RootStorage = rootPart.OffsetStorage;
      m_SlotUsage = m_RootStorage.SlotUsage;
      // Rejecting a missing slot usage here lets SlotPointerCount dereference m_SlotUsage without
      // a check.
      if (m_SlotUsage == null)
        throw new BlockInterfaceException(this.Declaration?.ToString() + "/" + rootPart?.ToString() + string.Format(": no SlotUsage available\noffsets={0}  offsets storage={1}\n{2}", (object) Declaration.HasOffsets, (object) Declaration.HasOffsetStorage, (object) rootPart.XMLBlob));
      m_IsMethod = Declaration.BlockType == BlockClass.Method;
    }

    public override ILocalStackSizes LocalStack => this;

    [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
    public override IFunctionSlotInformation FunctionSlots => m_SlotUsage ?? (IFunctionSlotInformation) this;

    public override int SlotPointerCount => m_SlotUsage.SlotPointerCount;

    /// inherited
    public override int SymbolInfoPointer => m_RootStorage.HasSymbolInfoPointer ? SlotPointerCount - 1 : -1;

    /// inherited
    public override int SymbolInfoPathPointer
    {
      get
      {
        // A nonzero index i yields SlotPointerCount - i, so 6 pointers with index 1 give 5; index
        // 0 yields -1.
        int symbolInfoPathPointerIdx = m_RootStorage.GetSymbolInfoPathPointerIdx;
        return symbolInfoPathPointerIdx != 0 ? SlotPointerCount - symbolInfoPathPointerIdx : -1;
      }
    }

    /// <summary>
    /// Blocks that are not methods return null here, so callers get no block sizes for them.
    /// </summary>
    public override IBlockLayout Block => m_IsMethod ? (IBlockLayout) this : (IBlockLayout) null;

    /// <summary>
    /// These explicit implementations report zero because this layout keeps no realm sizes.
    /// </summary>
    int IBlockMemorySizes.RetainAreaSize => 0;

    int IBlockMemorySizes.VolatileAreaSize => 0;

    int IBlockMemorySizes.ClassicAreaSize => 0;

    int IBlockMemorySizes.GetAreaSize(ParameterArea area) => 0;

    int IBlockMemorySizes.VolatileRealmStartOfDataBitoffset => 0;

    RealmSizes IBlockLayout.SizeInUse => new RealmSizes();

    int IBlockLayout.TComSize => 0;
  }
