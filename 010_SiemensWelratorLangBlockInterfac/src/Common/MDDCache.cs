/*
 * Caches per-PLC limits and capability flags read from the MDD service, so that block-interface
 * code can query them without reading the attributes again. GetMDD returns the instance registered
 * as a service on the block's PLC, or builds one and registers it there. The private constructor
 * reads the edit, compile and download attributes and converts byte sizes to bits. It sorts the
 * system block number lists for binary search and builds three operand-type bit arrays, then hands
 * itself to OperandTypeFilter.Filter. FilterOperandTypes, AddSystemDataType and
 * ChangeMaxNumberFirstLevelMember later change this shared state, so every caller using the same
 * PLC sees the change.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Common
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;

  using Siemens.Automation.Basics.Collections.Generic;
  using Siemens.Automation.OMSPlus.Managed;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using static Siemens.Welrator.PlcLanguages.StringDefs;
  using Siemens.Welrator.Lang.BlockInterface.Common.TypeByContextValidation;
  using Siemens.Welrator.Lang.SwTarget.Interfaces;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.Lang.Platform.DOLInternal;

  internal sealed class MDDCache : IMDDCache
  {
    public const int CacheCapacity = 4;

    private readonly Siemens.Welrator.PlcLanguages.BlockLogic.IMDDService m_MDD;

    private readonly PlcFamily m_PlcFamily;

    // Sorted lists of fixed SFB/SFC instance numbers; a block can only be used if it is contained in
    // the list.
    private readonly PEDictionary<BlockClass, List<int>> m_SupportedSystemBlocks;

    // Big font notation-oriented bit array of data types that are supported as operand type.
    private BitArray m_OperandTypes;
    /// <summary>
    /// Copy of the operand types taken before any filtering, so it keeps every type the MDD
    /// reports.
    /// </summary>
    private BitArray m_UnfilteredOperandTypes;
    /// <summary>
    /// Refers to the very same BitArray as m_OperandTypes unless the MDD lists nonzero
    /// system-reachable types, so clearing or setting bits in one then affects the other.
    /// </summary>
    private BitArray m_SystemOperandTypes;

    // Max length of DB (classic, DB optimized).
    private readonly int m_MaxDBLen;
    /// <summary>
    /// Held in bits; it equals the standard DB length for Classic PLCs or when the extended edit
    /// attributes are absent.
    /// </summary>
    private readonly int m_MaxDBCompleteLen; // MaxBitSize of DBOpt block

    private int m_MaxLocalStackBitsizeEvent;
    private int m_MaxLocalStackBitsizeCycle;

    /// <summary>
    /// 0: no specific per-block max local stack limit, nonzero: per-block limit
    /// </summary>
    private int m_MaxLocalStackBitsizeLimit;

    private readonly byte m_MaxLocalPointerCounter;

    // Impl limit for struct nesting resp. hierarchieal depth from root to leaf in structs.
    private readonly byte m_MaxStructureNesting;
    private readonly int m_MaxArrayDimensions;

    private readonly Endian m_Endian;

    // VC++ verion info of current mcpu fw
    private OMSVersion m_OmsVersion;

    // different orderings of configured data types
    private readonly bool m_LIDSortedConfiguredTypes;
    private readonly bool m_CompactTypeInfo;

    private int m_MaxNumberFirstLevelMember;

    private readonly bool m_SupportsEnhancedAdonisMemcopy;

    // PLC Lanuage Level that should be generated.
    private readonly PlcLanguageLevel m_TargetLanguageLevel;

    #region IMDDCache Members
    /// <summary>
    /// Throws for a null block; while a system library is being created and no cache is registered
    /// yet, it returns null instead of building one.
    /// </summary>
    public static IMDDCache GetMDD(IIECPLObject block)
    {
      if (block == null)
      {
        throw new ArgumentNullException("block");
      }

      VELVOTROInfo plc = block.PLC;

      // Looks up an already registered instance so that all blocks of one PLC share a single
      // cache.
      MDDCache cache = plc == null ? null : plc.TryGetService<MDDCache>();

      if (cache == null)
      {
        if (BlockInterfaceContext.IsCreateSysLibActive)
        {
          return null;
        }

        cache = new MDDCache(plc);

        plc.AddService(cache);
      }

      return cache;
    }

    public PlcFamily PlcFamily
    {
      get
      {
        return this.m_PlcFamily;
      }
    }

    public int MaxOptimizedDbBitSize
    {
      get
      {
        return this.m_MaxDBCompleteLen;
      }
    }

    public int MaxStandardDbBitSize
    {
      get
      {
        return this.m_MaxDBLen;
      }
    }

    /// <summary>
    /// Determines the maximum total size of local data on the L-Stack per block type.
    /// </summary>
    /// <param name="decl">Declaration container for the the block</param>
    /// <returns>
    /// Returns either the maximum total size of local data for the block type,
    /// OR, if present on the MDD: the configured maximum local stack per block.
    /// </returns>
    public int GetMaxLocalStackBitsize(IDeclaration decl)
    {
      int localStackSize;
      // Non-OB blocks may run in either context, so they get the larger of the cycle and event
      // limits; e.g. cycle 8000 and event 4000 bits give 8000.
      if (decl.BlockType != BlockClass.OB)
      {
        localStackSize = Math.Max(
          m_MaxLocalStackBitsizeCycle,
          m_MaxLocalStackBitsizeEvent);
      }
      else if (OBSubtypes.EqualsProgramCycle(decl.BlockLogicObject.Subtype))
      {
        localStackSize = m_MaxLocalStackBitsizeCycle;
      }
      else
      {
        localStackSize = m_MaxLocalStackBitsizeEvent;
      }
      // A limit of 0 means no per-block cap; otherwise the smaller value wins, e.g. 8000 capped by
      // 6000 gives 6000.
      if (0 == m_MaxLocalStackBitsizeLimit)
      {
        return localStackSize;
      }
      return Math.Min(
          m_MaxLocalStackBitsizeLimit,
          localStackSize);
    }

    public int MaxLocalPointerCount
    {
      get
      {
        return this.m_MaxLocalPointerCounter;
      }
    }

    public byte MaxStructureNesting
    {
      get
      {
        return this.m_MaxStructureNesting;
      }
    }

    public int MaxArrayDimensions
    {
      get
      {
        return this.m_MaxArrayDimensions;
      }
    }

    public int MaxNumberFirstLevelMember
    {
      get { return this.m_MaxNumberFirstLevelMember; }
    }

    public bool SupportsEnhancedAdonisMemcopy
    {
      get { return this.m_SupportsEnhancedAdonisMemcopy; }

    }

    public Endian Endian
    {
      get
      {
        return this.m_Endian;
      }
    }

    public OMSVersion OmsVersion
    {
      get
      {
        return this.m_OmsVersion;
      }
    }

    public bool LIDSortedConfiguredTypes
    {
      get
      {
        return this.m_LIDSortedConfiguredTypes;
      }
    }

    public bool CompactTypeInfo
    {
      get
      {
        return this.m_CompactTypeInfo;
      }
    }

    public PlcLanguageLevel TargetLanguageLevel
    {
      get
      {
        return this.m_TargetLanguageLevel;
      }
    }

    /// <summary>
    /// Lazy iterator over the filtered array: each set bit index is returned as a TypeClass, so
    /// filtering done before enumeration shows up in the result.
    /// </summary>
    public IEnumerable<TypeClass> SupportedDataTypes
    {
      get
      {
        for (int i = 0; i < m_OperandTypes.Length; i++)
        {
          if (m_OperandTypes[i])
          {
            yield return ((TypeClass)i);
          }
        }
      }
    }

    public bool IsSupported(TypeClass ot, bool checkSystemOperandTypes = false, bool useUnfilteredTypes = false)
    {
      // The system flag takes precedence over useUnfilteredTypes; an index past the array length
      // makes BitArray throw ArgumentOutOfRangeException.
      if (checkSystemOperandTypes)
      {
        return this.m_SystemOperandTypes[(int)ot];
      }

      if (useUnfilteredTypes)
      {
        return this.m_UnfilteredOperandTypes[(int)ot];
      }

      return this.m_OperandTypes[(int)ot];
    }

    public bool IsSupported(BlockClass bt, int blockNo)
    {
      List<int> blocks;

      // Block classes without a registered number list are not restricted, so every number counts
      // as supported.
      if (!this.m_SupportedSystemBlocks.TryGetValue(bt, out blocks))
      {
        return true;
      }

      // BinarySearch relies on the list having been sorted by AddBlockList.
      return blocks.BinarySearch(blockNo) >= 0;
    }

    #endregion

    #region Local Methods
    private MDDCache(VELVOTROInfo target)
    {
      // Set first, because later branches of this constructor test PlcFamily; unsupported scopes
      // throw here.
      this.m_PlcFamily = GetPlcFamily(target.VersionInfo.PlcScope);

      this.m_MDD = target.MDD;

      IMDDServiceEdit editAttributes = this.m_MDD.EditAttributes;

      this.m_SupportedSystemBlocks = new PEDictionary<BlockClass, List<int>>();

      // Integrate list of supported SFB/SFC - numbers
      this.AddBlockList(BlockClass.SFC, editAttributes.SfcVersionDictionary.Keys.ToList());
      this.AddBlockList(BlockClass.SFB, editAttributes.SfbVersionDictionary.Keys.ToList());

      IMDDPlusServiceEdit plusEditAttributes = editAttributes as IMDDPlusServiceEdit;

      // SDT numbers and the extended DB and pointer limits come only from the extended attributes
      // on non-Classic PLCs.
      if (plusEditAttributes != null && this.PlcFamily != PlcFamily.Classic)
      {
        this.AddBlockList(BlockClass.SDT, plusEditAttributes.SDTList);
        // The MDD reports bytes; multiplying by 8 stores bits.
        this.m_MaxDBCompleteLen = plusEditAttributes.MaxDBCompleteLen * 8;
        this.m_MaxLocalPointerCounter = plusEditAttributes.NativeSlotsLocal[6];
      }
      else
      {
        this.m_MaxDBCompleteLen = editAttributes.MaxDBLen * 8;
        this.m_MaxLocalPointerCounter = 0;
      }

      // Fills the three local stack fields, already converted to bits.
      this.GetMaxLocalStackSize(editAttributes);
      this.m_MaxDBLen = editAttributes.MaxDBLen * 8;

      this.m_MaxStructureNesting = (byte)editAttributes.MaxStructureNesting;
      this.m_MaxArrayDimensions = editAttributes.MaxArrayDimensions;
      this.m_MaxNumberFirstLevelMember = editAttributes.MaxNumberFirstLevelMember;

      this.m_Endian = this.m_MDD.TisAttributes.LittleEndian ? Endian.Little : Endian.Big;

      // Classic PLCs keep the default OMSVersion.
      if (this.PlcFamily != PlcFamily.Classic)
      {
        this.SetOmsVersion(this.m_MDD);
      }
      IMDDPlusServiceCompile compileAttributes = this.m_MDD.CompileAttributes as IMDDPlusServiceCompile;
      // Without compile attributes, sorted configured types default to true and compact type info
      // to false.
      this.m_LIDSortedConfiguredTypes = compileAttributes == null || compileAttributes.LIDSortedConfiguredTypes;
      this.m_CompactTypeInfo = compileAttributes != null && compileAttributes.CompactTypeInfo;

      this.m_TargetLanguageLevel = compileAttributes == null ?
        PlcLanguageLevel.Unknown : (PlcLanguageLevel)(byte)compileAttributes.LanguageLevel;

      IMDDPlusServiceDownload downloadAttributes = this.m_MDD.DownloadAttributes as IMDDPlusServiceDownload;

      this.m_SupportsEnhancedAdonisMemcopy = downloadAttributes != null && downloadAttributes.SupportsEnhancedAdonisMemcopy;

      // This is necessary to get the filtered operand types.
      this.LoadOperandTypes(editAttributes);

      OperandTypeFilter.Filter(target.VersionInfo.PlcScope, this);
    }

    private void GetMaxLocalStackSize(IMDDServiceEdit editAttributes)
    {
      this.m_MaxLocalStackBitsizeEvent = editAttributes.MaxLEvent;
      this.m_MaxLocalStackBitsizeCycle = editAttributes.MaxLCycle;

      IMDDPlusServiceEdit mddplus = editAttributes as IMDDPlusServiceEdit;
      // Only 1500 and 1200G2 PLCs with the extended attributes get a per-block limit; zero or
      // negative values become 0, meaning no limit.
      if ((null != mddplus) && this.SupportsMaxLocalStackSizePerBlock())
      {
        int maxLPerBlockFromMdd = mddplus.MaxLperBlock;
        this.m_MaxLocalStackBitsizeLimit = maxLPerBlockFromMdd > 0 ? maxLPerBlockFromMdd : 0;
      }

      // The MDD contains the value in byte!
      this.m_MaxLocalStackBitsizeEvent *= 8;
      this.m_MaxLocalStackBitsizeCycle *= 8;
      this.m_MaxLocalStackBitsizeLimit *= 8;
    }

    /// <summary>
    /// Clears bits only in the filtered array; the unfiltered copy stays untouched, and repeated
    /// types do no harm.
    /// </summary>
    public void FilterOperandTypes(IEnumerable<TypeClass> filter)
    {
      foreach (TypeClass ot in filter)
      {
        this.m_OperandTypes[(int)ot] = false;
      }
    }

    // Add sorted list of supported SFBs/SFCs.
    private void AddBlockList(BlockClass bt, List<int> blockList)
    {
      // Sorts the list in place and stores that list object, which IsSupported's binary search
      // depends on.
      blockList.Sort();

      this.m_SupportedSystemBlocks[bt] = blockList;
    }

    private void LoadOperandTypes(IMDDServiceEdit mdd)
    {
      this.m_OperandTypes = RetrieveOperandTypes(mdd.DataTypes);
      BitArray hardwareDataTypes = RetrieveOperandTypes(mdd.HardwareDataTypes, 4);
      // Hardware types are placed from int index 4, i.e. bit 128, and BitArray.Or changes the left
      // array in place and needs both arrays to have the same length.
      this.m_OperandTypes = this.m_OperandTypes.Or(hardwareDataTypes);

      this.m_UnfilteredOperandTypes = new BitArray(this.m_OperandTypes);

      // Standard behavior with system data types
      this.m_SystemOperandTypes = this.m_OperandTypes;
      // Without a system-reachable list, system checks use the operand-type array itself.
      int[] systemReachableDataTypes = mdd.SystemReachableDataTypes;
      if (systemReachableDataTypes == null)
      {
        return;
      }

      // Check if this is a plc system library
      foreach (int reachableDataType in systemReachableDataTypes)
      {
        // One nonzero entry is enough to treat the MDD as a system library; all-zero entries keep
        // the shared array.
        if (reachableDataType != 0)
        {
          // This is a system library, so we need to create the system data type bit array
          this.m_SystemOperandTypes = RetrieveOperandTypes(systemReachableDataTypes);
          // Builds a separate array holding the system-reachable types plus every normal operand
          // type.
          this.m_SystemOperandTypes = this.m_SystemOperandTypes.Or(this.m_OperandTypes);
          break;
        }
      }
    }

    /// <summary>
    /// BitArray(int[]) takes 32 bits per int, so padding to sizeof(ulong) = 8 ints gives 256 bits;
    /// e.g. 2 ints at offset 4 land in ints 4 and 5, with the rest zero. Longer arrays are used as
    /// they are, without the offset.
    /// </summary>
    private static BitArray RetrieveOperandTypes(int[] dataTypes, int offset = 0)
    {
      // OTSupportBitmap is based on a xdword but only has 2 or 4 bytes length -> fix this
      if (dataTypes.Length + offset <= sizeof(ulong))
      {
        int[] extendedDataTypes = new int[sizeof(ulong)];
        Array.Copy(dataTypes, 0, extendedDataTypes, offset, dataTypes.Length);
        dataTypes = extendedDataTypes;
      }

      return new BitArray(dataTypes);
    }

    internal static PlcFamily GetPlcFamily(PlcScope plcScope)
    {
      switch (plcScope)
      {
        case PlcScope.Plc1500:
          return PlcFamily.Plc1500;

        case PlcScope.Plc1200:
          return PlcFamily.Plc1200;

        case PlcScope.Plc1200G2:
          return PlcFamily.Plc1200G2;

        // Both 400 scope versions map to the same Classic family.
        case PlcScope.Plc400V1:
        case PlcScope.Plc400V2:
          return PlcFamily.Classic;

        default:
          throw new NotSupportedException();
      }
    }

    private void SetOmsVersion(IMDDService mdd)
    {
      int projectVersion;
      int projectOMS;

      // Reads two integer entries by name and stores them as unsigned project version and OMS
      // values.
      MDDDirectAccessResult res = mdd.IntegerDirectAccess("AsModelIdentifier", out projectVersion);
      res = mdd.IntegerDirectAccess("OMSVersionIdentifier", out projectOMS);

      m_OmsVersion = new OMSVersion { ProjectVersion = (uint)projectVersion, ProjectOMS = (uint)projectOMS };
    }

    private bool SupportsMaxLocalStackSizePerBlock()
    {
      return this.PlcFamily == PlcFamily.Plc1500 || this.PlcFamily == PlcFamily.Plc1200G2;
    }

    /// <summary>
    /// Overrides the MDD value for every user of this shared cache.
    /// </summary>
    public void ChangeMaxNumberFirstLevelMember(int maxNumber)
    {
      this.m_MaxNumberFirstLevelMember = maxNumber;
    }

    /// <summary>
    /// While the system array is shared with the operand types, this also marks the type as a
    /// normal operand type.
    /// </summary>
    public void AddSystemDataType(TypeClass ot)
    {
      this.m_SystemOperandTypes.Set((int)ot, true);
    }
    #endregion
  }
}
