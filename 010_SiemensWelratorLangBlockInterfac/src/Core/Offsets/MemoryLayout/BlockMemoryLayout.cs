/*
 * Works out a block's memory sizes from its root part's offset storage, once, in the constructor,
 * and exposes them through the block, memory-size and local-stack interfaces. The constructor
 * picks a path from the offset context. An FC-root context leaves every size at its default.
 * Standard-access classic PLC blocks and single-FB DBs stop early with a word-rounded classic
 * size. All other blocks read realm sizes from storage and adjust them by block family. Slot
 * pointer count, symbol info indices, in-use sizes and penalty bytes are recomputed from storage
 * on each access, and both symbol info indices depend on SlotPointerCount.
 */
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using System.Diagnostics;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;

[DebuggerDisplay("{ToString()}")]
internal sealed class BlockMemoryLayout : BlockMemoryLayoutBase, IBlockLayout, IBlockMemorySizes, ILocalStackSizes
  {
    private readonly OffsetContext m_Context;
    private readonly OffsetStorage m_RootStorage;
    /// <summary>
    /// Per-realm bit sizes, written only in the constructor, either field by field or wholesale
    /// through GetRealmSizes.
    /// </summary>
    private readonly OffsetRealmSizes m_Size;
    /// <summary>
    /// Set to -1 in the constructor, and a negative value makes LocalStackUnpaddedSize fall back to
    /// the base temp-section computation.
    /// </summary>
    private readonly int m_LocalStackSize;
    private readonly int m_TComSize;

    public OffsetRealmSizes BlockSize => m_Size;

    public BlockMemoryLayout(IDeclaration decl)
      : this(decl.RootPart, decl)
    {
    }

    public BlockMemoryLayout(IXmlPartRoot rootPart, IDeclaration decl = null)
      : base(decl ?? rootPart.Declaration)
    {
      m_LocalStackSize = -1;
      m_RootStorage = rootPart.OffsetStorage;
      m_Context = m_RootStorage.Context;
      // In FC-root context the constructor returns here, so m_Size and m_TComSize keep their
      // default values.
      if (m_Context.Has(OffsetContext.FCRoot))
        return;
      decl = Declaration;
      if (!m_Context.Has(OffsetContext.SymbolicAccessOnly))
      {
        // With standard access, the classic realm is the standard bit size rounded up to a word
        // boundary, and the TCom size starts equal to it.
        int classicSize = TypeDataUtilities.RoundUpWord(rootPart.StandardBitSize);
        m_Size.m_ClassicRealmBitSize = classicSize;
        m_TComSize = classicSize;
        if (m_Context.Has(OffsetContext.ClassicPLC))
          return;
        // DBs that do not hold multiple FBs get a 32-bit volatile realm, or the volatile type
        // coding size for instance DBs; retain stays unset and the TCom size stays at the classic
        // size.
        if (m_Context.HasAny(OffsetContext.DB) && !m_RootStorage.IsDBWithMultiFBs)
        {
          m_Size.m_VolatileRealmBitSize = 32;
          if (decl.BlockTypeFamily == BlockTypeFamily.InstanceDB)
            m_Size.m_VolatileRealmBitSize = CalcUtils.GetVolatileTypeCodingSize(decl);
          return;
        }
      }
      // Reached for symbolic-only blocks and for standard-access blocks outside the early exits.
      // The out call replaces all of m_Size, including any classic size set above, and its return
      // value becomes the TCom size.
      m_TComSize = m_RootStorage.GetRealmSizes(out m_Size, true);
      switch (decl.BlockTypeFamily)
      {
        case BlockTypeFamily.FunctionBlock:
          // From version 3 on, an FB merges the retain type flags from the realm data's size and
          // extension-memory size, then rounds both realm sizes up according to their type flags.
          if ((int) rootPart.VersionData.Version >= 3)
          {
            RealmsData realmsData = m_RootStorage.RealmsData;
            if (realmsData != null)
              m_Size.m_RetainTypeFlags = realmsData.Size.m_RetainTypeFlags | realmsData.UsedExtMemSizeFB.m_RetainTypeFlags;
            m_Size.m_VolatileRealmBitSize = Utilities.RoundUp(m_Size.m_VolatileRealmBitSize, m_Size.m_VolatileTypeFlags);
            m_Size.m_RetainRealmBitSize = Utilities.RoundUp(m_Size.m_RetainRealmBitSize, m_Size.m_RetainTypeFlags);
          }
          break;
        case BlockTypeFamily.InstanceDB:
          // In both branches the volatile size from storage is replaced by the type coding size. A
          // non-retained instance DB also folds its retain bits into volatile, so coding 32 and
          // retain 64 give volatile 96 and retain 0.
          if (!Utilities.IsDbRetained(decl))
          {
            m_Size.m_VolatileRealmBitSize = CalcUtils.GetVolatileTypeCodingSize(decl) + m_Size.m_RetainRealmBitSize;
            m_Size.m_RetainRealmBitSize = 0;
          }
          else
          {
            m_Size.m_VolatileRealmBitSize = CalcUtils.GetVolatileTypeCodingSize(decl);
          }
          break;
      }
      // Library blocks, instance DBs and fixed-layout blocks keep their sizes unrounded; all
      // others round both realms up to a word.
      if (!decl.IsLibraryBlockOrIDB && !decl.IsFixedMemoryLayout)
      {
        m_Size.m_VolatileRealmBitSize = TypeDataUtilities.RoundUpWord(m_Size.m_VolatileRealmBitSize);
        m_Size.m_RetainRealmBitSize = TypeDataUtilities.RoundUpWord(m_Size.m_RetainRealmBitSize);
      }
    }

    public override string ToString()
    {
      return "Block '" + Declaration.Name + "' size: " + m_Size.ToString() + "  slotPointer=" + SlotPointerCount.ToString();
    }

    [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
    public override IBlockLayout Block => this;

    /// <summary>
    /// DBs report no local stack.
    /// </summary>
    public override ILocalStackSizes LocalStack => Declaration.IsDB ? null : this;

    public override int LocalStackUnpaddedSize => m_LocalStackSize < 0 ? base.LocalStackUnpaddedSize : m_LocalStackSize;

    /// inherited
    public override int SymbolInfoPointer => m_RootStorage.HasSymbolInfoPointer ? SlotPointerCount - 1 : -1;

    /// inherited
    public override int SymbolInfoPathPointer
    {
      get
      {
        // The index counts back from the end of the slot pointers, and 0 means none. With 9
        // pointers and index 2 the result is 7; with index 0 it is -1.
        int symbolInfoPathPointerIdx = m_RootStorage.GetSymbolInfoPathPointerIdx;
        return symbolInfoPathPointerIdx != 0 ? SlotPointerCount - symbolInfoPathPointerIdx : -1;
      }
    }

    public override uint PenaltyBytes
    {
      get
      {
        // A new structural view over declaration, value and start value is built on every access.
        IMemberStructuralView member = Declaration.CreateStructuralView(ViewElements.Declaration | ViewElements.Value | ViewElements.Start_Value);
        return MemoryLayoutHelper.ComputePenaltyBytes(member, true);
      }
    }

    public int ClassicAreaSize => m_Size.m_ClassicRealmBitSize;

    public int RetainAreaSize => m_Size.m_RetainRealmBitSize;

    public int VolatileAreaSize => m_Size.m_VolatileRealmBitSize;

    public int GetAreaSize(ParameterArea area) => m_Size.GetSize(area);

    public int VolatileRealmStartOfDataBitoffset
    {
      get
      {
        // A shared DB's data starts at bit 64 when its storage reports the extended-timer,
        // large-string and volatile-realm flags, otherwise at bit 32. Instance DBs start after the
        // volatile type coding, and all other blocks start at 0.
        if (Declaration.IsSharedDB)
          return Declaration.RootPart.OffsetStorage.Has(TypeFlags.TflExtendedIECTimer | TypeFlags.TflLargeString | TypeFlags.TflRealmVolatile) ? 64 : 32;
        return Declaration.IsInstanceDB ? CalcUtils.GetVolatileTypeCodingSize(Declaration) : 0;
      }
    }

    internal RealmSizes SizeInUse
    {
      get
      {
        // The result starts from the constructor's sizes. Functions and FBs with realm data
        // replace retain and volatile with the in-use sizes rounded up to bytes, and all other
        // cases return the constructor's sizes unchanged.
        OffsetRealmSizes offsetRealmSizes = m_Size;
        RealmSizes realmSizes = offsetRealmSizes.CreateRealmSize();
        RealmsData realmsData = m_RootStorage.RealmsData;
        if (realmsData == null)
          return realmSizes;
        switch (Declaration.BlockTypeFamily)
        {
          case BlockTypeFamily.Function:
            // A function without active extension memory uses the overall size from
            // CalcOverallSize(-1).
            offsetRealmSizes = Utilities.IsExtensionMemoryActive(Declaration) ? realmsData.UsedExtMemSizeFB : realmsData.CalcOverallSize(-1);
            break;
          case BlockTypeFamily.FunctionBlock:
            offsetRealmSizes = Utilities.IsExtensionMemoryActive(Declaration) ? realmsData.UsedExtMemSizeFB : realmsData.Size;
            break;
          default:
            return realmSizes;
        }
        realmSizes.RetainAreaSize = offsetRealmSizes.m_RetainRealmBitSize.RoundUpByte();
        realmSizes.VolatileAreaSize = offsetRealmSizes.m_VolatileRealmBitSize.RoundUpByte();
        return realmSizes;
      }
    }

    RealmSizes IBlockLayout.SizeInUse => SizeInUse;

    public int TComSize => m_TComSize;

    /// inherited
    public override int SlotPointerCount
    {
      get
      {
        // Only FB context has slot pointers.
        if (!m_Context.Has(OffsetContext.FB))
          return 0;
        IXmlStructuralPartBase part = m_RootStorage.Part;
        // The count starts at 5. A symbolic-only or library FB adds only its root part's count.
        // Otherwise, with sections counting 2 and 3, a symbol info pointer, no path pointer and a
        // third section counting 4, the total is 5+2+3+1+4 = 15.
        int slotPointerCount = 5;
        if (!m_Context.Has(OffsetContext.SymbolicAccessOnly) && !((XmlPartRoot) m_RootStorage.Part).IsFromLib)
        {
          LineCollection lineCollection = part.LineCollection;
          int countWithFirstSection = slotPointerCount + lineCollection[0].ChildrenPart.OffsetStorage.SlotPointerCount;
          int countWithTwoSections = countWithFirstSection + lineCollection[1].ChildrenPart.OffsetStorage.SlotPointerCount;
          // The third section's count is added by the final return in place of the root part's
          // count.
          part = lineCollection[2].ChildrenPart;
          if (m_RootStorage.HasSymbolInfoPointer)
            ++countWithTwoSections;
          if (m_RootStorage.GetSymbolInfoPathPointerIdx != 0)
            ++countWithTwoSections;
          slotPointerCount = countWithTwoSections;
        }
        return slotPointerCount + part.OffsetStorage.SlotPointerCount;
      }
    }
  }
