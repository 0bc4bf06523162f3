/*
 * Builds and serves the root of a member tree for one block, from a type proxy and an optional
 * instance proxy. The constructor parses the type's interface XML into top-level IpiMember
 * children and loads block and member overwrite comments. Members reach this view through their
 * parent chain, because the base class resolves IpiMemberView to this root. Lookups walk down the
 * children containers by access path, member id path or absolute bit offset. Name, number,
 * instance and working context can be updated later, and each update resets the cached context
 * info.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.XPath;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Interaction;
using Siemens.Automation.Basics.Profiling;
using Siemens.Automation.Basics.Resources;
using Siemens.Automation.Basics.Tracing;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Common.BlockInterface.CopyPaste;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.IPI;
using Siemens.Welrator.Lang.IPI.BL;
using Siemens.Welrator.Lang.IPI.BL.MemberStructureData;
using Siemens.Welrator.Lang.IPI.BL._Implementation.IpiMemberAccess;
using Siemens.Welrator.Lang.IPI.Common;
using Siemens.Welrator.Lang.IPI.File.BL;
using Siemens.Welrator.PlcLanguages.BlockInterface.Browsable;
using Siemens.Welrator.PlcLanguages.BlockInterface.Diagnostics;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
using Siemens.Welrator.PlcLanguages.BlockInterface.Structureprovider;
using Siemens.Welrator.PlcLanguages.IPI.Common;
using Siemens.Welrator.PlcLanguages.IPI.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
  internal sealed class IpiMemberView : IpiMemberBase, IIpiMemberView, IBrowsableExtender, IWorkingContextProvider, IEquatable<IpiMemberView>
  {
    public static bool DisablePlcLevelChecks;

    private IIpiTypeProxy m_Type;
    private readonly IpiTargetContext m_Tc;
    private IWorkingContext m_WorkingContext;

    private string m_ViewName;
    private int m_BlockNumber;
    private uint? m_RId;
    private IIpiInstanceProxy m_Instance;
    private ICoreObject m_TargetInstance;
    private ICoreObject m_TargetType;
    private readonly IpiBlockComment m_BlockComment;
    private readonly IpiMembersOverwriteComments m_IpiMembersOverwriteComments;
    private BlockContextInfo m_ContextInfo;
    private PEDictionary<string, string> m_MemberIDsMappingForAos;
    private readonly RootIpiMemberContainer m_Children;


    /// <summary>
    /// m_RId is copied from the instance proxy, so a view made by CreateFromProxy has no value and
    /// throws here.
    /// </summary>
    public uint RuntimeId
    {
      get
      {
        if (m_RId.HasValue == false)
          throw new InvalidOperationException("RId cannot be provided, because there is no block instance!");
        return m_RId.Value;
      }
    }

    public IpiBlockType BlockType { get; private set; }

    /// <summary>
    /// A view counts as a data block exactly when it wraps an instance proxy, so type-only views
    /// are never data blocks.
    /// </summary>
    public bool IsDatablock => InstanceProxy != null;

    /// <summary>
    /// BlockType comes from the instance's derived type when there is one, so for example an
    /// ArrayDB or UDT instance returns false.
    /// </summary>
    public bool IsInstanceDatablock
    {
      get
      {
        return IsDatablock &&
               (BlockType == IpiBlockType.DB ||
                BlockType == IpiBlockType.FB ||
                BlockType == IpiBlockType.FBT ||
                BlockType == IpiBlockType.SFB ||
                BlockType == IpiBlockType.SFBT);
      }
    }

    public override string Name
    {
      get { return m_ViewName; }
      // Name can only change through UpdateName, which also resets the cached context info.
      set { throw new NotImplementedException("cannot set Name of an IpiMemberView"); }
    }

    public override IpiMemberContainerBase Children => m_Children;

    public int Number => m_BlockNumber;

    #region initialization

    /// <summary>
    /// Each request for a structure service builds a new UnifiedStructureRoot over fresh member
    /// structure data. For ICoreObject the target instance wins, then the target type, then the
    /// type proxy's own core object. Unknown service types return null.
    /// </summary>
    public override object GetService(Type serviceType)
    {
      if (serviceType == typeof(IStructureRoot) || serviceType == typeof(IStructureItem) || serviceType == typeof(IPropertyContainer))
      {
        var msd = MemberStructureDataViewUsingIPIMember.Create(this, MsdViewElements.StructureItem);
        return new UnifiedStructureRoot(msd);
      }

      if (serviceType == typeof(IWorkingContextProvider))
        return this;

      if (serviceType == typeof(IBrowsableExtender))
        return this;

      if (serviceType == typeof(ICoreObject))
      {
        if (IpiTargetInstance != null)
          return IpiTargetInstance;
        if (IpiTargetType != null)
          return IpiTargetType;
        return TypeProxy.CoreObject;
      }
      return null;
    }

    /// <summary>
    /// Computed anew on every access, not cached.
    /// </summary>
    public IpiTypeData TypeData => IpiTypeData.FromView(this);

    /// <summary>
    /// The order of steps matters. UpdateInstance must set m_Instance before IsOptimized reads it,
    /// and m_Tc must be set before BelowPlusPLC is read. m_Children must exist before LoadMember
    /// fills it. The comment holders must exist before SetComments writes into them.
    /// </summary>
    private IpiMemberView(IIpiTypeProxy type, IIpiInstanceProxy instance = null)
      : base(null)
    {
      if (type == null)
        throw new ArgumentNullException("type");

      m_Type = type;
      CultureManager = type.CultureManager;
      m_WorkingContext = type.WorkingContext;

      // This check runs after the proxies have been stored but before any member is loaded.
      if (CultureManager == null)
        throw new InvalidOperationException("IpiMemberView: no ICultureManager given");

      UpdateInstance(instance, type);

      m_Tc = m_Type.IsBelowClassicTarget
               ? IpiTargetContext.ClassicPlc
               : IpiTargetContext.PlusPlc;

      IsOptimized = BelowPlusPLC && m_Instance != null && m_Instance.IsOptimized;

      m_Children = new RootIpiMemberContainer(this);

      LoadMember();
      m_BlockComment = new IpiBlockComment();
      m_IpiMembersOverwriteComments = new IpiMembersOverwriteComments();
      SetComments();
    }

    /// <summary>
    /// Instance comments take precedence over type comments. A null blob leaves the existing
    /// comment state untouched, which is why UpdateComments clears both holders before calling
    /// this.
    /// </summary>
    private void SetComments()
    {
      CoreXmlBlob serializedComment;
      CoreXmlBlob serializedInterfaceComments;
      if (m_Instance != null)
      {
        serializedComment = m_Instance.SerializedComment;
        serializedInterfaceComments = m_Instance.SerializedInterfaceComments;
      }
      else if (m_Type != null)
      {
        serializedComment = m_Type.SerializedComment;
        serializedInterfaceComments = m_Type.SerializedInterfaceComments;
      }
      else
      {
        return;
      }

      if (serializedComment != null)
        BlockComment.SetBlockComment(serializedComment);

      if (serializedInterfaceComments != null)
        IpiMembersOverwriteComments.SetMembersOverwriteComments(serializedInterfaceComments);
    }

    /// <summary>
    /// Re-reads and re-parses the interface XML on every call. Clearing the children first makes
    /// repeated calls replace the members instead of duplicating them. Members are created in
    /// document order from every element under each Section.
    /// </summary>
    public void LoadMember()
    {
      XPathNavigator typeNavigator = CreateTypeNavigator();

      XPathNavigator hideMembersNav = typeNavigator.SelectSingleNode("/ipi:Sections/ipi:AttributeList/ipi:BooleanAttribute[@Name='HideMembers']", IpiNamespaceResolver.Instance);
      // HidesMembers is true only if the attribute node exists, has content, and its value equals
      // "true" in any letter case.
      m_HidesMembers = hideMembersNav != null && hideMembersNav.HasChildren && "true".Equals(hideMembersNav.Value, StringComparison.OrdinalIgnoreCase);

      m_Children.Clear();

      foreach (XPathNavigator memNav in typeNavigator.Select("/ipi:Sections/ipi:Section/*", IpiNamespaceResolver.Instance))
      {
        var member = IpiMember.FromXml(memNav, this);
        m_Children.AddMember(member);
      }
    }

    /// <summary>
    /// With false, only the block comment and the overwrite comments are reloaded. Member comments
    /// are refreshed only with true, which re-reads the interface XML.
    /// </summary>
    public void UpdateComments(bool includeMemberDirectComments)
    {
      //update the comments in the member hierarchy
      if (includeMemberDirectComments)
      {
        var memberNodes = CreateTypeNavigator().Select("/ipi:Sections/ipi:Section/*", IpiNamespaceResolver.Instance);
        foreach (XPathNavigator memberNav in memberNodes)
          IpiMember.UpdateCommentFromXml(memberNav, this);

      }

      //clear and reload block comments and interface comments
      BlockComment.Clear();
      IpiMembersOverwriteComments.Clear();
      SetComments();
    }

    /// <summary>
    /// The interface blob is decoded as UTF-16 (Encoding.Unicode). The stream and reader are
    /// disposed before returning, and the navigator then works on the loaded in-memory document.
    /// </summary>
    private XPathNavigator CreateTypeNavigator()
    {
      var xmlDoc = new SecureXmlDocument();
      using (Stream xmlStream = m_Type.Interface.GetStream(BlobMode.Read))
      using (var reader = new StreamReader(xmlStream, Encoding.Unicode))
      {
        xmlDoc.Load(reader);
      }
      return xmlDoc.CreateNavigator();
    }
    #endregion

    #region IIpiInstance members

    /// <summary>
    /// Gets the CoreObject of the block.
    /// </summary>
    public ICoreObject CoreObjectOfBlock => InstanceProxy?.CoreObject ?? TypeProxy.CoreObject;

    /// <summary>
    /// Builds a new type-only view on each access, which re-parses the type's interface XML.
    /// </summary>
    public IpiMemberView SourceView => CreateFromProxy(TypeProxy);

    /// <summary>
    /// Type underlying view
    /// </summary>
    public IIpiTypeProxy TypeProxy => m_Type;

    /// <summary>
    /// Instance underlying view
    /// </summary>
    public IIpiInstanceProxy InstanceProxy => m_Instance;

    public IIpiTypeResolver ExternalTypeResolver { get; private set; }

    /// <summary>
    /// Delegates to the resolver that UpdateInstance rebuilds for the current type.
    /// </summary>
    public IpiMemberView GetExternalType(string typename)
    {
      return ExternalTypeResolver.GetExternalType(typename);
    }


    #endregion

    #region IBlockInterfaceMember members

    /// <summary>
    /// Follows the working context, so a view reports disposed as soon as its context starts
    /// detaching.
    /// </summary>
    public bool IsDisposed => m_WorkingContext.IsDetaching || m_WorkingContext.IsDetached;

    #endregion

    /// <summary>
    /// Built once and then cached until an update method resets it. For a type-only view the ids
    /// fall back to Guid.Empty and the modification time to DateTime.MinValue. The fourth argument
    /// is false only for ArrayDB.
    /// </summary>
    public BlockContextInfo CreateContextInfo()
    {
      if (m_ContextInfo == null)
      {
        IpiBlockType blockType = BlockType;
        m_ContextInfo = new BlockContextInfo(blockType.AsString(),
                                             Name,
                                             TranslateBlockTypeToCtsName(blockType),
                                             blockType != IpiBlockType.ArrayDB,
                                             InstanceProxy?.IpiInstanceId ?? Guid.Empty,
                                             InstanceProxy?.DerivedType.InterfaceModified ?? DateTime.MinValue,
                                             InstanceProxy?.DerivedType.VersionId ?? Guid.Empty,
                                             "1.0");
      }

      return m_ContextInfo;
    }


    /// <summary>
    /// Example: FB maps to "Multi_FB", and any block type not listed, such as DB or ArrayDB, maps
    /// to "Block_DB".
    /// </summary>
    private static string TranslateBlockTypeToCtsName(IpiBlockType blockType)
    {
      switch (blockType)
      {
        case IpiBlockType.FB:
          return "Multi_FB";
        case IpiBlockType.FBT:
          return "Multi_FBT";
        case IpiBlockType.SFB:
          return "Multi_SFB";
        case IpiBlockType.SDT:
          return "Block_SDT";
        case IpiBlockType.UDT:
          return "Block_UDT";
        default:
          return "Block_DB";
      }
    }

    /// <summary>
    /// An instance view takes its type from the instance's DerivedType.
    /// </summary>
    public static IpiMemberView CreateFromIpiInstanceProxy(IIpiInstanceProxy instProxy)
    {
      return new IpiMemberView(instProxy.DerivedType, instProxy);
    }

    public static IpiMemberView CreateFromProxy(IIpiTypeProxy typeProxy)
    {
      return new IpiMemberView(typeProxy, null);
    }

    /// <summary>
    /// Prefers the instance's own target root; otherwise the root is looked up through the type's
    /// working context.
    /// </summary>
    public ICoreObject TargetRoot
    {
      get
      {
        if (InstanceProxy != null)
          return InstanceProxy.TargetRoot;

        return IpiTargetLookupUtilities.Instance.GetTargetRoot(TypeProxy.WorkingContext);
      }
    }

    #region getter for IPI target objects
    /// <summary>
    /// The cache is filled lazily, and a null result is looked up again on the next access because
    /// ?? re-evaluates it. The same holds for IpiTargetType.
    /// </summary>
    public ICoreObject IpiTargetInstance
    {
      get { return m_TargetInstance ?? (m_TargetInstance = InstanceProxy?.GetCoPersistenceInstance(false)?.CoreObject); }
    }

    public ICoreObject IpiTargetType
    {
      get { return m_TargetType ?? (m_TargetType = TypeProxy?.GetCoPersistenceInstance(false)?.CoreObject); }
    }
    #endregion

    /// <summary>
    /// m_Tc is readonly and set once from IsBelowClassicTarget, so exactly one of BelowPlusPLC and
    /// BelowClassicPLC is true for the view's lifetime.
    /// </summary>
    public bool BelowPlusPLC
    {
      get { return m_Tc == IpiTargetContext.PlusPlc; }
    }

    public bool BelowClassicPLC
    {
      get { return m_Tc == IpiTargetContext.ClassicPlc; }
    }
    private bool m_HidesMembers;
    public bool HidesMembers
    {
      get { return m_HidesMembers; }
    }

    /// <summary>
    /// True only below a Plus PLC with an optimized instance, so type-only views are never
    /// optimized.
    /// </summary>
    public bool IsOptimized { get; private set; }

    public ICultureManager CultureManager { get; }

    public IDictionary<string, string> Comments => BlockComment.BlockComment;

    /// <summary>
    /// Only two relation names are handled. The Root relation wraps the block's own browsable,
    /// taken from the instance proxy's core object. The Children relation builds a container over
    /// member structure data and fills it with the given filter and sorter. Any other name returns
    /// null.
    /// </summary>
    IBrowsableCollection IBrowsableExtender.GetRelatedObjects(string relationName,
                                                              IBrowsingFilter filter,
                                                              IBrowsingSorter sorter,
                                                              string[] preloadAttributes,
                                                              BrowsableCollectionBehavior collectionBehavior)
    {
      if (relationName == null)
        throw new ArgumentNullException("relationName");

      if (relationName == "Siemens.Automation.DomainServices.StructureProvider.IStructureItem.Root")
        return WrapBlockInBrowsableCollection();

      if (relationName != "Siemens.Automation.DomainServices.StructureProvider.IStructureItem.Children")
        return null;

      var msd = MemberStructureDataViewUsingIPIMember.Create(this, MsdViewElements.Browsable);
      var rc = new UnifiedBrowsableContainerForView(msd);

      rc.Update(new[] { relationName }, filter, sorter);
      return rc;
    }

    private BrowsableCollection WrapBlockInBrowsableCollection()
    {
      var browsable = (IBrowsable)((IServiceProvider)m_Instance.CoreObject).GetService(typeof(IBrowsable));
      return new BrowsableCollection(new[] { browsable });
    }

    public IWorkingContext WorkingContext => m_WorkingContext;

    /// <summary>
    /// Type-safe addressing is offered exactly when the view is below a Plus PLC.
    /// </summary>
    public bool SupportsTypeSafeAddressing => BelowPlusPLC;

    public IpiBlockComment BlockComment => m_BlockComment;

    internal IpiMembersOverwriteComments IpiMembersOverwriteComments => m_IpiMembersOverwriteComments;

    /// <summary>
    /// lookup on this view
    /// </summary>
    public AccessResult<IpiMember> Lookup(AccessPath ap)
    {
      // Each access part is matched by name in the current container, and the next part searches
      // the found member's children. An empty path, or any part that is not found, yields
      // NotFound.
      IpiMemberContainerBase cont = this.Children;
      IpiMember result = null;
      for (int i = 0; i < ap.AccessParts.Length; i++)
      {
        AccessPathPart a = ap.AccessParts[i];

        result = cont.FindByAccessPathPart(a);
        if (result == null)
          break;
        cont = result.Children;

        // For an indexed part, the same part is looked up a second time in the found member's
        // children, which descends one extra level for the indexed access.
        if (a.ArrayIndices != null)
        {
          //this handles multidimensional arrays...
          result = cont.FindByAccessPathPart(a);
          if (result == null)
            break;
          cont = result.Children;
        }
      }

      AccessLookupResult status = result != null
        ? AccessLookupResult.Ok
        : AccessLookupResult.NotFound;
      return new AccessResult<IpiMember>(result, status);
    }

    public IpiMember Lookup(MSDMemberId mid)
    {
      // Walks mid.Depth levels, matching each level by id in the current container. A depth of
      // zero returns null.
      IpiMemberContainerBase cont = this.Children;
      IpiMember result = null;
      for (int i = 0; i < mid.Depth; i++)
      {
        uint id = mid.IdPath[i];
        int[] indices = mid.Indices?[i];
        //simple member
        result = cont.FindByIdAndIndices(id, indices);
        if (result == null)
          return null;

        cont = result.Children;


        // An index on an array member repeats the id search one level deeper. An index on a
        // non-array member returns null.
        if (indices != null)
        {
          // a member with index can be an an array.
          // it is also ok, if the type after indexing is still an array (dimensional arrays!)
          if (result.TypeData.IsArray)
          {
            //check member access for beiing an array
            //is array only possible, when viewed on an instance
            result = cont.FindByIdAndIndices(id, indices);
            if (result == null)
            {
              return null;
            }
            cont = result.Children;
          }
          else
          {
            //indices (Arrays) on non arrays are illegal; may be we are talking with an old instance
            return null;
          }
        }
      }

      // The string forms of the requested and found ids must match; otherwise the lookup throws
      // instead of returning a possibly wrong member.
      if (result != null)
      {
        // Assure in case of a MS-Id uniqueness problem or out-of sync problems (i.e. by accessing a old work cluster), 
        // that the found member matches (note old debug behavior, was using an internal check).
        if (mid.ToString() != result.IpiMemberID.ToString())
        {
          throw new InvalidOperationException("found member has different MemberId. Asked for: " + mid + ", got: " + result.IpiMemberID);
        }
      }

      return result;
    }

    /// <summary>
    /// Offsets are relative to the current container, so descending subtracts the parent's bit
    /// offset. Example: struct S at bit 16 with size 32 holds x at relative bit 8, and we search
    /// 24. S matches because 16 &lt; 24 &lt; 48 and S is structured. The search then goes into S
    /// with offset 24 - 16 = 8, where x matches exactly. x is not structured, so the loop stops and
    /// x is returned.
    /// </summary>
    public IpiMember AbsoluteLookup(uint offsetToRoot)
    {
      uint currentOffsetToSearch = offsetToRoot;
      var currentMemberContainer = this.Children;

      IpiMember foundMemberWithOffset = null;
      do
      {
        // at this point there is already a found member (the last searched member which is complex)
        // we have to adjust the offset now
        // and have to search for the next member in the last searched member
        if (foundMemberWithOffset != null)
        {
          currentMemberContainer = foundMemberWithOffset.Children;
          currentOffsetToSearch -= (uint)foundMemberWithOffset.RelativeBitoffset;
        }

        // FindByRelativeOffset matches non-structured members only on an exact start and
        // structured or array members anywhere inside their range. The loop therefore continues
        // only while the hit is a container.
        foundMemberWithOffset = currentMemberContainer.FindByRelativeOffset(currentOffsetToSearch);


      } while (foundMemberWithOffset != null && (foundMemberWithOffset.TypeData.IsStructured || foundMemberWithOffset.TypeData.IsArray));


      // we found a member, but the offset in the iterated member does not match the searched one
      // this could occur for example with nested structures inside of arrays because we just break on the first found member
      if (foundMemberWithOffset != null && currentOffsetToSearch != foundMemberWithOffset.RelativeBitoffset)
        return null;

      return foundMemberWithOffset;
    }

    #region Object Member

    /// <summary>
    /// Hashes the instance's core object id when there is an instance, otherwise the type's. This
    /// mirrors what Equals compares.
    /// </summary>
    public override int GetHashCode()
    {
      return this.CoreObjectOfBlock.Id.GetHashCode();
    }
    public override bool Equals(object obj)
    {
      // Equals(object) returns false for null, while the typed Equals throws on null.
      return obj is IpiMemberView && Equals((IpiMemberView)obj);
    }

    public bool Equals(IpiMemberView other)
    {
      if (other == null)
        throw new ArgumentNullException("other");

      // A type-only view never equals an instance view, even when both share the same type.
      if (other.InstanceProxy == null ^ InstanceProxy == null)
        return false;

      if (other.InstanceProxy == null)
        return other.TypeProxy.CoreObject.Id == TypeProxy.CoreObject.Id;

      return other.InstanceProxy.CoreObject.Id == InstanceProxy.CoreObject.Id;
    }

    #endregion

    /// <summary>
    /// Replaces the working context and rebinds instance and type, taking the type from the
    /// instance's derived type. It then recomputes IsOptimized; m_Tc is not recomputed.
    /// </summary>
    public void UpdateWorkingContext(IWorkingContext workingContext, IIpiInstanceProxy instanceProxy)
    {
      m_WorkingContext = workingContext;

      UpdateInstance(instanceProxy, instanceProxy?.DerivedType);

      //recalc optimized flag
      IsOptimized = BelowPlusPLC && m_Instance != null && m_Instance.IsOptimized;

      //Invlidate contextinfo
      m_ContextInfo = null;
    }

    /// <summary>
    /// Instance values win over type values for block type, name and number. RId comes only from
    /// the instance, and the external type resolver is rebuilt for the new type.
    /// </summary>
    private void UpdateInstance(IIpiInstanceProxy instanceProxy, IIpiTypeProxy type)
    {
      m_Instance = instanceProxy;
      m_Type = type;
      BlockType = m_Instance?.DerivedType.BlockType ?? m_Type.BlockType;

      m_RId = m_Instance?.RId;
      m_ViewName = m_Instance?.Name ?? m_Type.Name;
      m_BlockNumber = m_Instance?.Number ?? m_Type.Number;
      ExternalTypeResolver = new IpiFileTypeResolver(m_Type);

      //Invlidate contextinfo
      m_ContextInfo = null;
    }

    /// <summary>
    /// Only the stored name changes, and no members are reloaded. Resetting the cache makes the
    /// next CreateContextInfo use the new name; UpdateBlockNumber works the same way.
    /// </summary>
    public void UpdateName(string blockName)
    {
      m_ViewName = blockName;
      m_ContextInfo = null; //Invlidate contextinfo
    }

    public void UpdateBlockNumber(int blockNumber)
    {
      m_BlockNumber = blockNumber;
      m_ContextInfo = null; //Invlidate contextinfo
    }

    /// <summary>
    /// The mapping dictionary is created on the first call and passed to every later call. The
    /// returned id is a new MSDMemberId built from the result's IdPath and Indices.
    /// </summary>
    public MSDMemberId FindMatchingMemberInFirstStructOfAoS(IpiMember member)
    {
      if (m_MemberIDsMappingForAos == null)
        m_MemberIDsMappingForAos = new PEDictionary<string, string>();

      MSDMemberId result = Siemens.Welrator.Lang.BlockInterface.MemberStructureData.Utilities.FindMatchingMemberInFirstStructOfAoS(MemberStructureDataUsingIPIMember.Create(member, MsdViewElements.Browsable), m_MemberIDsMappingForAos);
      return new MSDMemberId(result.IdPath, result.Indices);
    }
  }
}
