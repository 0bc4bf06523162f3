/*
 * Turns one block declaration into serialized type info binaries. The static BuildTypeInfo entry
 * rejects instance DBs and returns null when the declaration has no offsets or no container is
 * available; otherwise Create picks a subclass by block type and Build runs it. Build initialises
 * the shared TypeInfoContainer and lets the subclass's BuildTypeInfo fill m_TypeInfoList by
 * walking the interface members, recursing into structured members and arrays of structures. It
 * then serialises the list, and it clears both container and list afterwards whether or not the
 * build succeeded. RIDs, byte sizes and blob sizes are derived from the declaration's memory
 * layout and target settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.OMSPlus.Managed;
using IMember = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.SharedServices;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Adapted;
using OMSPTypeSubstituteSpecification = Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compile.ConfiguredTypes.OMSPTypeSubstituteSpecification;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
  /// <summary>
  /// Base for the per-block-kind builders. m_TypeInfoList is non-null only while Build runs, so the
  /// member-building helpers must be called from within the subclass's BuildTypeInfo.
  /// </summary>
  internal abstract class ConfiguredTypes : ITypeInfoRoot
  {
    /// <summary>
    /// Maps a block kind to the prefix that BlockRid shifts into the upper 16 bits of a block RID.
    /// BlockRid indexes the table directly, so a block kind that is missing here throws
    /// KeyNotFoundException there.
    /// </summary>
    private static readonly SortedList<BlockClass, uint> s_BlockRids;

    private readonly TypeInfoContainer m_TypeInfoContainer;
    private readonly IMemberStructuralView m_Root;
    private readonly IBlockMemoryLayout m_Layout;
    private readonly TargetInfo m_TargetInfo;
    /// <summary>
    /// Each subclass constructor sets this through BlockRid, and GetTypeInfoParams passes it on as
    /// the block-level RID.
    /// </summary>
    private Rid m_Rid;
    private readonly bool m_CreateAoSTypeInfo;
    private List<TypeInfo> m_TypeInfoList;

    static ConfiguredTypes()
    {
      s_BlockRids = new SortedList<BlockClass, uint>(11)
      {
        {BlockClass.TYP_BTYP_FB, (uint) 0x9300},  // 147 << 8 = 0x9300
        {BlockClass.TYP_SYSTEM_FUNCTION_BLOCK, 0x0203},
        {BlockClass.TYP_SYSTEM_FUNCTION, (uint) 0x9600},  // 150 << 8 = 0x9600
        {BlockClass.TYP_ORGA_UDT_FB, (uint) 0xB000},  // 176 << 8 = 0xB000
        {BlockClass.TYP_ORGA_BLOCK, (uint) 0x9500},  // 149 << 8 = 0x9500
        {BlockClass.TYP_BTYP_FC, (uint) 0x9400},  // 148 << 8 = 0x9400
        {BlockClass.TYP_ORGA_UDT_OB, (uint) 0xB100},  // 177 << 8 = 0xB100
        {BlockClass.TYP_BTYP_SFC, 0x0202},
        {BlockClass.TYP_BTYP_DB, (uint) 0x9200},  // 146 << 8 = 0x9200
        {BlockClass.TYP_BTYP_UDT, (uint) 0x9100},  // 145 << 8 = 0x9100
        {BlockClass.TYP_ORGA_DT, 0x0200}
      };
    }

    protected abstract void BuildTypeInfo();

    /// <summary>
    /// This is the subclass's own switch, and it only takes effect when the target's SortByLID flag
    /// is also set (see InterfaceMembers).
    /// </summary>
    protected bool SortBlockByLID { get; }

    protected IDeclaration Declaration
    {
      get { return m_TargetInfo.Declaration; }
    }

    /// <summary>
    /// The TargetInfo, structural view and layout are fixed once per instance here. Each subclass
    /// constructor must still assign m_Rid.
    /// </summary>
    protected ConfiguredTypes(IDeclaration decl, TypeInfoContainer container, bool sortByLID = true)
    {
      m_TypeInfoContainer = container;
      m_TargetInfo = new TargetInfo(decl);
      // Arrays of structures get their own type info objects unless the declaration uses
      // simplified array RID allocation. The flag is checked at the end of
      // BuildTypeInfo(TypeInfoMember).
      m_CreateAoSTypeInfo = !decl.Features.SimplifiedArrayRIdAllocation;

      const ViewElements viewElements = ViewElements.AllUsedBlocks
                                        | ViewElements.Offsets;
      // The view must carry offsets, because the layout taken on the next line feeds TComSize and
      // BlobSizes, which throw when no layout data is present.
      m_Root = decl.CreateStructuralView(viewElements);
      m_Layout = m_Root.BlockMemoryLayout;
      SortBlockByLID = sortByLID;
    }

    /// <summary>
    /// Returns true together with the serialised binaries on success. On an OMSPException it
    /// returns false and leaves binaries null, except under unit tests, where the exception is
    /// rethrown; any other exception type propagates.
    /// </summary>
    public bool Build(out List<byte[]> binaries)
    {
      binaries = null;
      try
      {
        // The container is initialised for each run and cleared in finally, so the same container
        // can serve the next declaration even after a failed build.
        m_TypeInfoContainer.Init(m_TargetInfo.SortByLID, m_TargetInfo.PlcLanguageLevel);
        m_TypeInfoList = new List<TypeInfo>();

        BuildTypeInfo();

        // The list holds objects in the order they were completed, so nested struct and array
        // types come before the type that contains them.
        binaries = TypeInfoContainer.CreateBinariesFromTypeInfoList(m_TypeInfoList, m_TargetInfo);
        return true;
      }
      catch (OMSPException)
      {
        if (BlockInterfaceContext.NUnitTest)
          throw;

        return false;
      }
      finally
      {
        m_TypeInfoContainer.Clear();
        m_TypeInfoList = null;
      }
    }
    /// <summary>
    /// Supplies the block-level parameters. FunctionCall overrides this to return null, so no
    /// block-level object is made for it.
    /// </summary>
    public virtual TypeInfoParams GetTypeInfoParams()
    {
      var typeInfoParams = new TypeInfoParams(m_TargetInfo)
      {
        Rid = m_Rid,
        TComSize = TComSize,
        BlobSizes = BlobSizes,
        IsCompareRelevant = IsCompareRelevant
      };
      return typeInfoParams;
    }

    protected virtual IEnumerable<IMember> InterfaceMembers
    {
      get
      {
        // Members are ordered by LocalId only when both flags are set. For example, a target with
        // SortByLID true still keeps declaration order for FunctionCall, which passes sortByLID
        // false.
        return m_TargetInfo.SortByLID && SortBlockByLID
          ? m_Root.Children.OrderBy(member => member.LocalId)
          : m_Root.Children;
      }
    }

    /// <summary>
    /// Recursive. Each child is built first, which appends its nested types to m_TypeInfoList, and
    /// is then attached to this member's structure, so the list ends up innermost-first. When the
    /// parameters are null no structure is made, but the array-of-structures step at the end still
    /// runs.
    /// </summary>
    protected void BuildTypeInfo(TypeInfoMember member)
    {
      var typeInfoParams = member.GetTypeInfoParams();
      if (typeInfoParams != null)
      {
        // A dummy object is registered in the container only. It receives no members and is never
        // added to m_TypeInfoList, so it yields no binary.
        if (typeInfoParams.isDummy)
        {
          CreateDummyTypeInfo(member, typeInfoParams);
        }
        else
        {
          var typeInfoObject = m_TypeInfoContainer.CreateTypeInfoObject<PlainStructure>(typeInfoParams, m_TargetInfo);
          if (typeInfoObject != null)
          {
            typeInfoObject.SetPassiveParent(m_TypeInfoContainer.OMSPContainerObject);

            // Each child must be a TypeInfoMember, because of the cast on the recursive call. Its
            // nested types are registered before the child itself is attached.
            foreach (StructMember structMember in member.Children())
            {
              BuildTypeInfo((TypeInfoMember)structMember);
              structMember.AddToTypeInfo(typeInfoObject);
            }

            typeInfoObject.AddMemberEnd();
            m_TypeInfoList.Add(typeInfoObject);
          }
          else
          {
            // A null object is tolerated silently unless the requested RID is a struct or section
            // RID, which raises an OMSPException.
            var rid2 = new RId2(typeInfoParams.Rid.RID);
            if (rid2.IsStructOrSection)
            {
              throw new OMSPException(Declaration + ": struct-RID is already in use!  rid=" + (string)rid2);
            }
          }
        }
      }

      if (m_CreateAoSTypeInfo)
      {
        CreateAoSTypeInfo(member);
      }
    }
    /// <summary>
    /// Multi-instance members get a function block interface and every other member gets a plain
    /// structure. The created object is not kept here.
    /// </summary>
    protected void CreateDummyTypeInfo(TypeInfoMember member, TypeInfoParams typeInfoParams)
    {
      if (member is MultiInstanceMember)
        m_TypeInfoContainer.CreateTypeInfoObject<FunctionBlockInterface>(typeInfoParams, m_TargetInfo);
      else
        m_TypeInfoContainer.CreateTypeInfoObject<PlainStructure>(typeInfoParams, m_TargetInfo);
    }
    /// <summary>
    /// Members without a structured array root are skipped. Unlike the struct path, a failure to
    /// create the object here always throws.
    /// </summary>
    private void CreateAoSTypeInfo(TypeInfoMember member)
    {
      var arrayOfStructures = (StructuredArrayRoot)member.GetStructuredArrayRoot();
      if (arrayOfStructures == null)
        return;

      var ti = m_TypeInfoContainer.CreateTypeInfoObject<PlainStructure>(arrayOfStructures.GetTypeInfoParams(), m_TargetInfo);
      if (ti == null)
      {
        throw new OMSPException("Failed to create typeInfo from structuredArray of member '" + member.Name + "'");
      }

      foreach (AoSTypeInfoMember aosMember in arrayOfStructures.Children())
      {
        aosMember.AddToTypeInfo(ti);
      }

      m_TypeInfoList.Add(ti);
    }
    /// <summary>
    /// Library blocks and IDBs other than instance DBs take their RID from the block logic object.
    /// Every other block combines its table prefix with its block number: for example, DB number 5
    /// gives (0x9200 &lt;&lt; 16) | 5 = 0x92000005.
    /// </summary>
    internal static Rid BlockRid(IDeclaration decl)
    {
      if (decl.IsLibraryBlockOrIDB && !decl.IsInstanceDB)
      {
        return new Rid((uint)RIdCreationHelper.CreateRidFromBlock(decl.BlockLogicObject));
      }

      return new Rid((s_BlockRids[decl.BlockType] << 16) | (uint)decl.BlockLogicObject.Number);
    }
    /// <summary>
    /// Layout sizes are given in bits, and shifting right by 3 converts them to bytes; for example,
    /// 96 bits becomes 12.
    /// </summary>
    protected virtual uint TComSize
    {
      get
      {
        IBlockLayout blockLayout = m_Layout.Block;
        if (blockLayout == null)
          throw new OMSPException("No offsets available.");

        return (uint)(blockLayout.TComSize >> 3);
      }
    }
    protected virtual BlobSizes BlobSizes
    {
      get
      {
        // Project OMS versions below 320 get null blob sizes. From 320 on, the volatile, retain
        // and classic area sizes are each converted from bits to bytes.
        const uint OmsVersionSupportsSetAccess = 320;
        uint blockLayoutVersion = m_TargetInfo.OmsVersion.ProjectOMS;
        if (blockLayoutVersion < OmsVersionSupportsSetAccess)
          return null;

        var blockLayout = m_Layout.Block;
        if (blockLayout == null)
          throw new OMSPException("No offsets available.");

        var volatileAreaSize = (uint)(blockLayout.VolatileAreaSize >> 3);
        var retainAreaSize = (uint)(blockLayout.RetainAreaSize >> 3);
        var classicAreaSize = (uint)(blockLayout.ClassicAreaSize >> 3);
        return new BlobSizes(volatileAreaSize, retainAreaSize, classicAreaSize);
      }
    }
    protected bool IsCompareRelevant => true;

    /// <summary>
    /// The when guard sends instance DBs to the default branch, although the public BuildTypeInfo
    /// already rejects them with a BlockInterfaceException before this is reached.
    /// </summary>
    private static ConfiguredTypes Create(IDeclaration decl, TypeInfoContainer typeInfoContainer)
    {
      switch (decl.BlockType)
      {
        case BlockClass.TYP_BTYP_FB:
        case BlockClass.TYP_SYSTEM_FUNCTION_BLOCK:
        case BlockClass.TYP_ORGA_UDT_FB:
        case BlockClass.TYP_SYSTEM_FUNCTION:
          return new FunctionBlock(decl, typeInfoContainer);

        // no typeInfo object generated for BTYP_FC, BTYP_SFC, ORGA_UDT_OB, ORGA_BLOCK
        case BlockClass.TYP_ORGA_BLOCK:
        case BlockClass.TYP_BTYP_FC:
        case BlockClass.TYP_BTYP_SFC:
        case BlockClass.TYP_ORGA_UDT_OB:
          return new FunctionCall(decl, typeInfoContainer);
        case BlockClass.TYP_BTYP_UDT:
        case BlockClass.TYP_ORGA_DT:
          return new DataType(decl, typeInfoContainer);
        case BlockClass.TYP_BTYP_DB when !decl.IsInstanceDB:
          return new DataBlock(decl, typeInfoContainer);
        default:
          throw new ArgumentException("Configured type generation not supported for the given block type.");
      }
    }
    /// <summary>
    /// errorCode stays empty unless GetTypeInfoContainer sets it. A null result means the
    /// declaration has no offsets, no container was available, or the build failed, since Build
    /// leaves binaries null on failure.
    /// </summary>
    public static List<byte[]> BuildTypeInfo(IDeclaration decl, out string errorCode)
    {
      if (decl.IsInstanceDB)
        throw new BlockInterfaceException("Building typeInfo binaries for instance DB " + decl.Name + " is not supported. Typeinfo binaries are only available at the source block.");

      errorCode = string.Empty;

      if (!decl.HasOffsets)
        return null;

      var typeInfoContainer = GetTypeInfoContainer(decl, out errorCode);
      if (typeInfoContainer == null)
        return null;

      var configuredTypes = Create(decl, typeInfoContainer);

      configuredTypes.Build(out var binaries);
      return binaries;
    }

    public static List<byte[]> BuildTypeInfo(IDeclaration decl, out string omspTypeInfoDownloadKeys, out string errorCode)
    {
      var binaries = BuildTypeInfo(decl, out errorCode);
      // The download keys are derived from whatever binaries came back, which may be null.
      omspTypeInfoDownloadKeys = OMSpTypeInfoDownloadKeys.ValidateOMSpTypeInfo(decl, binaries);
      return binaries;
    }

    private static TypeInfoContainer GetTypeInfoContainer(IDeclaration decl, out string errorCode)
    {
      var support = decl.PLC.Services.Get<PLInternal.BlockInterface.IBlockInterfaceCompileSupport>();
      return (TypeInfoContainer)support.GetTypeInfoContainer(out errorCode);
    }

    /// <summary>
    /// Used for FBs, system FBs and system functions. It builds a single function block interface
    /// that holds an optional base entry followed by the interface members.
    /// </summary>
    private sealed class FunctionBlock : ConfiguredTypes
    {
      public FunctionBlock(IDeclaration decl, TypeInfoContainer container)
        : base(decl, container, sortByLID: true)
      {
        m_Rid = BlockRid(decl);
      }

      protected override void BuildTypeInfo()
      {
        // This uses the block-level parameters from GetTypeInfoParams: m_Rid plus TComSize and
        // BlobSizes, both taken from the block layout.
        FunctionBlockInterface fatStruct = m_TypeInfoContainer.CreateTypeInfoObject<FunctionBlockInterface>(GetTypeInfoParams(), m_TargetInfo);
        fatStruct.SetPassiveParent(m_TypeInfoContainer.OMSPContainerObject);

        // The base entry is attached first, so it comes before all interface members in the
        // structure.
        if (m_Root.Base != null)
        {
          FBBaseMember baseMember = new FBBaseMember(m_Root.Base);
          BuildBaseTypeInfo(baseMember);
          baseMember.AddToTypeInfo(fatStruct);
        }

        foreach (IMember member in InterfaceMembers)
        {
          // Multi-instance members go through MultiInstanceMember, which CreateDummyTypeInfo maps
          // to a function block interface.
          if (member.TypeData.IsMultiInstance)
          {
            var multiInstanceMember = new MultiInstanceMember(member, m_TargetInfo);
            BuildTypeInfo(multiInstanceMember);
            multiInstanceMember.AddToTypeInfo(fatStruct);
          }
          else
          {
            var plainMember = new PlainMember(member, m_TargetInfo);
            BuildTypeInfo(plainMember);
            plainMember.AddToTypeInfo(fatStruct);
          }
        }

        // AddMemberEnd closes the member list. The block object is appended after all of its
        // nested types.
        fatStruct.AddMemberEnd();
        m_TypeInfoList.Add(fatStruct);
      }
      /// <summary>
      /// The base object is registered in the container only and is not added to m_TypeInfoList.
      /// </summary>
      private void BuildBaseTypeInfo(FBBaseMember baseMember)
      {
        var typeInfoParams = baseMember.GetTypeInfoParams();
        if (typeInfoParams != null)
          m_TypeInfoContainer.CreateTypeInfoObject<FunctionBlockInterface>(typeInfoParams, m_TargetInfo);
      }
    }

    /// <summary>
    /// Used for FCs, SFCs and OBs. Members are built only for their nested types and are not
    /// attached to any block object.
    /// </summary>
    private sealed class FunctionCall : ConfiguredTypes
    {
      public FunctionCall(IDeclaration decl, TypeInfoContainer container)
        : base(decl, container, sortByLID: false)
      {
        m_Rid = BlockRid(decl);
      }

      protected override void BuildTypeInfo()
      {
        foreach (IMember member in InterfaceMembers)
        {
          BuildTypeInfo(new PlainMember(member, m_TargetInfo));
        }
      }

      public override TypeInfoParams GetTypeInfoParams()
      {
        return null;
      }

      /// <summary>
      /// Returns null without reading the layout, so a missing block layout does not throw here as
      /// it would in the base property.
      /// </summary>
      protected override BlobSizes BlobSizes
      {
        get
        {
          return null;
        }
      }
    }

    /// <summary>
    /// Used for global DBs. Members are handled as in FunctionBlock but go into a shared data
    /// block, and there is no base entry.
    /// </summary>
    private sealed class DataBlock : ConfiguredTypes
    {
      public DataBlock(IDeclaration decl, TypeInfoContainer container)
        : base(decl, container, sortByLID: true)
      {
        m_Rid = BlockRid(decl);
      }

      protected override void BuildTypeInfo()
      {
        SharedDataBlock fatStruct = m_TypeInfoContainer.CreateTypeInfoObject<SharedDataBlock>(GetTypeInfoParams(), m_TargetInfo);
        fatStruct.SetPassiveParent(m_TypeInfoContainer.OMSPContainerObject);

        foreach (IMember member in InterfaceMembers)
        {
          if (member.TypeData.IsMultiInstance)
          {
            var multiInstanceMember = new MultiInstanceMember(member, m_TargetInfo);
            BuildTypeInfo(multiInstanceMember);
            multiInstanceMember.AddToTypeInfo(fatStruct);
          }
          else
          {
            var plainMember = new PlainMember(member, m_TargetInfo);
            BuildTypeInfo(plainMember);
            plainMember.AddToTypeInfo(fatStruct);
          }
        }

        fatStruct.AddMemberEnd();

        m_TypeInfoList.Add(fatStruct);
      }
    }

    /// <summary>
    /// Used for UDTs and system data types. A compact target gets a single structure; any other
    /// target gets the original structure plus three substitute views.
    /// </summary>
    private sealed class DataType : ConfiguredTypes
    {
      public DataType(IDeclaration decl, TypeInfoContainer container)
        : base(decl, container, sortByLID: true)
      {
        m_Rid = BlockRid(decl);
      }

      protected override void BuildTypeInfo()
      {
        if (m_TargetInfo.CompactTypeInfo)
          BuildCompactTypeInfo();
        else
          BuildDefaultTypeInfo();
      }

      /// <summary>
      /// Only the original view recurses into nested types. The classic, retain and volatile views
      /// just receive each member with the matching substitution. Binaries are produced in the
      /// order original, classic, retain, volatile.
      /// </summary>
      private void BuildDefaultTypeInfo()
      {
        PlainStructure origTypeInfo = m_TypeInfoContainer.CreateTypeInfoObject<PlainStructure>(GetTypeInfoParams(), m_TargetInfo);
        origTypeInfo.SetPassiveParent(m_TypeInfoContainer.OMSPContainerObject);

        SharedDataBlock classicTypeInfo = m_TypeInfoContainer.CreateTypeInfoObject<SharedDataBlock>(GetTypeInfoParams(OMSPTypeSubstituteSpecification.Substitute_Classic, "_Classic"), m_TargetInfo);
        classicTypeInfo.SetPassiveParent(m_TypeInfoContainer.OMSPContainerObject);

        SharedDataBlock retainTypeInfo = m_TypeInfoContainer.CreateTypeInfoObject<SharedDataBlock>(GetTypeInfoParams(OMSPTypeSubstituteSpecification.Substitute_Retain, "_Retain"), m_TargetInfo);
        retainTypeInfo.SetPassiveParent(m_TypeInfoContainer.OMSPContainerObject);

        SharedDataBlock volatileTypeInfo = m_TypeInfoContainer.CreateTypeInfoObject<SharedDataBlock>(GetTypeInfoParams(OMSPTypeSubstituteSpecification.Substitute_Volatile, "_Volatile"), m_TargetInfo);
        volatileTypeInfo.SetPassiveParent(m_TypeInfoContainer.OMSPContainerObject);

        foreach (IMember member in InterfaceMembers)
        {
          var memberForOrigTypeInfo = new StructMember(member, m_TargetInfo);
          BuildTypeInfo(memberForOrigTypeInfo);
          memberForOrigTypeInfo.AddToTypeInfo(origTypeInfo);

          var memberForClassicTypeInfo = new PlainMember(member, m_TargetInfo,
                                                         OMSPTypeSubstituteSpecification.Substitute_Classic);
          memberForClassicTypeInfo.AddToTypeInfo(classicTypeInfo);

          var memberForRetainTypeInfo = new PlainMember(member, m_TargetInfo,
                                                        OMSPTypeSubstituteSpecification.Substitute_Retain);
          memberForRetainTypeInfo.AddToTypeInfo(retainTypeInfo);

          var memberForVolatileTypeInfo = new PlainMember(member, m_TargetInfo,
                                                          OMSPTypeSubstituteSpecification.Substitute_Volatile);
          memberForVolatileTypeInfo.AddToTypeInfo(volatileTypeInfo);
        }

        origTypeInfo.AddMemberEnd();
        classicTypeInfo.AddMemberEnd();
        retainTypeInfo.AddMemberEnd();
        volatileTypeInfo.AddMemberEnd();

        m_TypeInfoList.Add(origTypeInfo);
        m_TypeInfoList.Add(classicTypeInfo);
        m_TypeInfoList.Add(retainTypeInfo);
        m_TypeInfoList.Add(volatileTypeInfo);
      }

      /// <summary>
      /// A compact target gets only the original structure, and GetStructureModified returns the
      /// unmodified signature for it.
      /// </summary>
      private void BuildCompactTypeInfo()
      {
        PlainStructure origTypeInfo = m_TypeInfoContainer.CreateTypeInfoObject<PlainStructure>(GetTypeInfoParams(), m_TargetInfo);
        origTypeInfo.SetPassiveParent(m_TypeInfoContainer.OMSPContainerObject);

        foreach (IMember member in InterfaceMembers)
        {
          var memberForOrigTypeInfo = new StructMember(member, m_TargetInfo);
          BuildTypeInfo(memberForOrigTypeInfo);
          memberForOrigTypeInfo.AddToTypeInfo(origTypeInfo);
        }

        origTypeInfo.AddMemberEnd();

        m_TypeInfoList.Add(origTypeInfo);
      }

      /// <summary>
      /// The substitute RID is derived from the block RID, and the name gets the suffix; for
      /// example, block "Motor" with "_Retain" becomes "Motor_Retain".
      /// </summary>
      private TypeInfoParams GetTypeInfoParams(
          OMSPTypeSubstituteSpecification substSpec,
          String nameSuffix)
      {
        var typeInfoParams = new TypeInfoParams
        {
          Name = m_TargetInfo.Name + nameSuffix,
          Rid = new Rid((uint)OMSUtilities.CreateSubstituteRIdForUDTSDT(new RId2(m_Rid.RID), Declaration.CoreObject, substSpec)),
          StructureSignature = GetStructureModified(substSpec),
          IdentificationTime = m_TargetInfo.IdentificationTime,
          TComSize = TComSize,
          BlobSizes = GetBlobSizes(substSpec),
          IsCompareRelevant = IsCompareRelevant
        };

        return typeInfoParams;
      }

      /// <summary>
      /// Each substitute gets a distinct signature by offsetting the declaration's own value. For
      /// example, 1000 becomes 900 for volatile, 800 for retain and 700 for classic, while compact
      /// targets and NoSubstitution keep 1000.
      /// </summary>
      private ulong GetStructureModified(OMSPTypeSubstituteSpecification substSpec)
      {
        ulong origStructModified = SignatureUtility.StructureSignatureValueFrom(Declaration);
        if (m_TargetInfo.CompactTypeInfo)
        {
          return origStructModified;
        }

        switch (substSpec)
        {
          case OMSPTypeSubstituteSpecification.Substitute_Volatile:
            return (origStructModified - 100);
          case OMSPTypeSubstituteSpecification.Substitute_Retain:
            return (origStructModified - 200);
          case OMSPTypeSubstituteSpecification.Substitute_Classic:
            return (origStructModified - 300);
        }

        return origStructModified;
      }

      /// <summary>
      /// Datatypes read the TCOM size from the datatype layout instead of the block layout, again
      /// converted from bits to bytes.
      /// </summary>
      protected override uint TComSize
      {
        get
        {
          IDatatypeLayout datatypeLayout = m_Layout.Datatype;
          if (datatypeLayout == null)
            throw new OMSPException("No offsets available.");

          return (uint)(datatypeLayout.TComSize >> 3);
        }
      }

      protected override BlobSizes BlobSizes
      {
        get
        {
          return GetBlobSizes(substSpec: OMSPTypeSubstituteSpecification.NoSubstitution);
        }
      }

      /// <summary>
      /// Example with an interface size of 16 bytes, a remanence size of 8 and a volatile type
      /// coding size of 4: volatile gives (20,0,0), retain (4,16,0), classic (4,0,8) and no
      /// substitution (16,16,8). Project OMS versions below 320 get null.
      /// </summary>
      private BlobSizes GetBlobSizes(OMSPTypeSubstituteSpecification substSpec)
      {
        const uint OmsVersionSupportsSetAccess = 320;
        uint blockLayoutVersion = m_TargetInfo.OmsVersion.ProjectOMS;
        if (blockLayoutVersion < OmsVersionSupportsSetAccess)
          return null;

        var datatypeLayout = m_Layout.Datatype;
        if (datatypeLayout == null)
          throw new OMSPException("No offsets available.");

        uint origVolatileSize = (uint)(datatypeLayout.GetSize(MemoryLayoutKind.Interface).PaddedBitSize >> 3);
        uint origRetainSize = (uint)(datatypeLayout.GetSize(MemoryLayoutKind.RemanenceAndInstanceData).PaddedBitSize >> 3);
        uint origVolatileTCOMSize = (uint)(CalcUtils.GetVolatileTypeCodingSize(Declaration) >> 3);

        switch (substSpec)
        {
          case OMSPTypeSubstituteSpecification.Substitute_Volatile:
            return new BlobSizes(origVolatileTCOMSize + origVolatileSize, 0, 0);
          case OMSPTypeSubstituteSpecification.Substitute_Retain:
            return new BlobSizes(origVolatileTCOMSize, origVolatileSize, 0);
          case OMSPTypeSubstituteSpecification.Substitute_Classic:
            return new BlobSizes(origVolatileTCOMSize, 0, origRetainSize);
          default:
            return new BlobSizes(origVolatileSize, origVolatileSize, origRetainSize);
        }
      }
    }
  }
}
