/*
 * Works out, for a block-typed member or line, its first slot number and the bit sizes of its
 * three memory realms, and reports them through the slot-number and block-size interfaces. Both
 * constructors call Init, which checks and normalizes the stored offset. Init then adds fixed and
 * section-dependent slot shifts taken from the preceding task parts, and copies the realm sizes
 * from the external type. The retain and volatile slot numbers are not stored but are derived from
 * the first slot. A nested debugger proxy shows the three slot numbers and the member.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.Template;
using Siemens.Welrator.Lang.BlockInterface.Tools;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Offsets;
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Attributes;
using Siemens.Welrator.Lang.BlockInterface.Compile;
using Siemens.Welrator.Lang.BlockInterface.Require;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout
{
  [DebuggerTypeProxy(typeof(BlockSlotDebugView))]
  sealed class BlockSlotLayout : MemoryLayoutBase, IBlockSlotPointer, IFBTSlotNumbers, IBlockMemorySizes
  {
    /// <summary>
    /// Classic slot number, which is the base for the other two slots. It stays 0 when Init returns
    /// for an overlay line.
    /// </summary>
    int m_FirstSlot;
    /// <summary>
    /// Classic, retain and volatile realm bit sizes. These stay zero whenever Init returns before
    /// the external type lookup or finds no external type.
    /// </summary>
    MultiFBOffsets m_Offsets;

    #region Constructor

    public BlockSlotLayout(Member member)
      : base(member)
    {
      Init();
    }

    public BlockSlotLayout(ILine line)
      : base(line)
    {
      Init();
    }

    #endregion
    #region Private functions

    /// <summary>
    /// A stored offset of zero or more is accepted only for overlay lines, which keep slot 0 and
    /// zero sizes. For any other line such an offset throws. Negative offsets hold the slot coding
    /// and go on to normalization.
    /// </summary>
    private void Init()
    {
      // ########## see function GetBlockSlotLayout to follow the story again.
      bool inSingleInstance = Line.ContainingPart.MemberContext.InsideSymbolicAccessBlock;
      // achtung achtung: bei einer Änderung muss auch OffsetStorage.member.LocalStorageType() komplett geändert werden!!!!
      int storedslotnr = CalcUtils.GetOffset(Line, inSingleInstance);
      if (storedslotnr >= 0)
      {
        if (Utilities.IsOverlay(Line))
          return;
        throw new OffsetValidationException("Wrong slot coding " + storedslotnr + " at " + Line.Name);
      }

      // see OffsetStorage.member.Offset Getter for changes
      m_FirstSlot = OffsetStorage.NormalizeSlot(storedslotnr, 0);

      Section section = Line.Section;
      // local functionblock has slot of overall functionblock
      if (section == Section.LOCAL && !Line.TypeData.IsReference)
        return;

      // FB blocks shift every non-LOCAL section by 5 slots.
      if (Declaration.BlockTypeFamily == BlockTypeFamily.FB && section != Section.LOCAL)
        m_FirstSlot += 5;

      // Example: with a normalized slot of 4 in an FB OUTPUT section, a task part count of 3 and a
      // previous part count of 2, the result is 4+5+3+2=14. An INPUT section adds only the task
      // part's count, giving 12. The casts assume this parent/previous structure and throw
      // otherwise.
      if (!inSingleInstance && section != Section.VELRARIAE)
      {
        // TaskPart (ChildrenPart) calculated relative to global block slot!!!
        XmlPartLine taskline = (XmlPartLine)((ILine)Line.Parent).Previous;    // get task part
        // ReSharper disable once PossibleNullReferenceException
        m_FirstSlot += taskline.ChildrenPart.OffsetStorage.SlotPointerCount;

        if (section != Section.INPUT)
        {
          // skip VELRARIAE
          taskline = (XmlPartLine)taskline.Previous;
          // ReSharper disable once PossibleNullReferenceException
          m_FirstSlot += taskline.ChildrenPart.OffsetStorage.SlotPointerCount;
        }
      }

      // all other get size from the template references
      IExternalType templateReference = Line.TypeData.IsReference
        ? Line.ContainingPart.ExternalTypeReferenceManager.GetExternalTypeRef(Line)
        : Line.ContainingPart.ExternalTypeInstanceManager.GetExternalTypeRef(Line);

      // Without an external type the slot numbers are already final, but the sizes remain zero.
      if (templateReference == null)
        return;
      
      m_Offsets.m_ClassicRealm = templateReference.MultiFBSize.m_ClassicRealmBitSize;
      m_Offsets.m_RetainRealm = templateReference.MultiFBSize.m_RetainRealmBitSize;
      m_Offsets.m_VolatileRealm = templateReference.MultiFBSize.m_VolatileRealmBitSize;
    }

    #endregion
    #region Overrides of Object

    /// <summary>
    /// Prints the slots in retain/volatile/classic order, which is not the order of the layout.
    /// </summary>
    public override string ToString()
    {
      IFBTSlotNumbers slotNumbers = this;
      StringBuilder sb = new StringBuilder("BlockSlotLayout ");
      sb.Append(Member);
      sb.Append(": slots r/v/c= ");
      sb.Append(slotNumbers.RetainSlotNumber);
      sb.Append(" / ");
      sb.Append(slotNumbers.VolatileSlotNumber);
      sb.Append(" / ");
      sb.Append(slotNumbers.ClassicSlotNumber);
      return sb.ToString();
    }

    #endregion

    /// <summary>
    /// For a first slot of 14, this gives retain 15, volatile 16 and classic 14.
    /// </summary>
    int IFBTSlotNumbers.RetainSlotNumber
    {
      get { return m_FirstSlot + 1; }
    }

    int IFBTSlotNumbers.VolatileSlotNumber
    {
      get { return m_FirstSlot + 2; }
    }

    int IFBTSlotNumbers.ClassicSlotNumber
    {
      get { return m_FirstSlot; }
    }
    #region IBlockMemorySizes Members

    public int ClassicAreaSize
    {
      get { return m_Offsets.m_ClassicRealm; }
    }

    public int RetainAreaSize
    {
      get { return m_Offsets.m_RetainRealm; }
    }

    public int VolatileAreaSize
    {
      get { return m_Offsets.m_VolatileRealm; }
    }

    /// <summary>
    /// Always 0, so the volatile data starts at the realm's first bit.
    /// </summary>
    public int VolatileRealmStartOfDataBitoffset
    {
      get { return 0; }
    }

    /// <summary>
    /// LOCAL and VOLATILE both map to the volatile size, NON_VOLATILE maps to retain, and TEMP maps
    /// to classic. Any other area throws NotSupportedException.
    /// </summary>
    public int GetAreaSize(ParameterArea area)
    {
      switch (area)
      {
        case ParameterArea.LOCAL:
        case ParameterArea.VOLATILE:
          return VolatileAreaSize;
        case ParameterArea.NON_VOLATILE:
          return RetainAreaSize;
        case ParameterArea.TEMP:
          return ClassicAreaSize;
        default:
          throw new NotSupportedException(area.ToString() + " is not supported");
      }
    }

    #endregion

    // --------------------------------------
    #region Nested debugger proxy
    [ExcludeFromCodeCoverage]
    sealed class BlockSlotDebugView
    {
      /// <summary>
      /// The layout is read through its explicit interface, because the slot numbers are not public
      /// on the class.
      /// </summary>
      readonly BlockSlotLayout m_Layout;

      IFBTSlotNumbers SlotNumbers
      {
        get { return m_Layout; }
      }
      public BlockSlotDebugView(BlockSlotLayout layout)
      {
        m_Layout = layout;
      }
      public IMember _Member
      {
        get { return m_Layout.Member; }
      }

      public int RetainSlotNumber
      {
        get
        { return SlotNumbers.RetainSlotNumber; }
      }

      public int VolatileSlotNumber
      {
        get
        { return SlotNumbers.VolatileSlotNumber; }
      }

      public int ClassicSlotNumber
      {
        get
        { return SlotNumbers.ClassicSlotNumber; }
      }
    }
    #endregion

  }
}
