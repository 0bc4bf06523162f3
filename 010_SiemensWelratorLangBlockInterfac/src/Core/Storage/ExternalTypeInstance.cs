/*
 * Holds one external type that a block interface instantiates, plus the usages (members) declared
 * of it. It also caches data taken from the type's sub part root. The manager given to either
 * constructor owns the sub part lookup, the storage root part and the dirty flag. The instance
 * asks the manager for the root each time and copies CRCs, the library reference and sizes from
 * it. Sizes and the library reference load lazily; SetSubPart and UpdateRefInfo reset them so the
 * next read reloads. The XmlReader constructor and Write persist the same attributes and Usage
 * elements, and each usage read is also registered in a shared dictionary keyed by member ID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockSt.DOLInternal;
using Siemens.Welrator.Lang.IrSwTarget.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.TisServer.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
  sealed class ExternalTypeInstance : IExternalTypeInstance
  {
    #region IExternalType Members

    public IExternalTypeManager ExternalTypeManager { get { return m_ExternalTypeInstanceManager; } }

    public string Name { get; set; }

    /// <summary>
    /// Name already holds the fully qualified form, because the live-object constructor sets it
    /// from FullyQualifiedName, so it is returned unchanged.
    /// </summary>
    public string FullyQualifiedName { get { return Name; } }

    public bool HasNamespace { get; set; }

    public string EntityName
    {
      get
      {
        // Without a namespace the stored name is already the entity name, so no split is
        // attempted.
        if (!HasNamespace) return Name;
        string entityName, nameSpace;
        NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(Name, out entityName, out nameSpace);
        return entityName;
      }
    }

    /// <summary>
    /// Both constructors narrow an int index with an unchecked cast, so an index above 32767 wraps
    /// to a negative value.
    /// </summary>
    public short SubPartIndex { get; set; }

    /// <summary>CRC of the external type. 0, if block is from a library.</summary>
    public uint CRC { get; set; }

    /// <summary>OffsetCRC of the external type. 0, if block is from a library.</summary>
    public uint OffsetCRC { get; set; }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IList<Usage> Usages { get { return m_Usages; } }

    public LibBlockRef LibRef
    {
      get
      {
        // The flag is set before the lookup, so a null result is cached too. It stays null until
        // SetLibRef or SetSubPart replaces it.
        if (m_LibRefChecked)
          return m_LibRef;
        m_LibRefChecked = true;
        var subPart = GetSubPart(setMemberContext: false);
        if (subPart?.PartCoreObject == null)
          return null;
        return m_LibRef = LibBlockRef.Retrieve(subPart.PartCoreObject);
      }
    }

    public void SetLibRef(LibBlockRef libRef)
    {
      m_LibRef = libRef;
      m_LibRefChecked = true;
    }

    public Siemens.Welrator.Lang.PlcLibrary.DOLExternal.PlcLibElementTypeId PartTypeId
    {
      get
      {
        if (LibRef == null) return Siemens.Welrator.Lang.PlcLibrary.DOLExternal.PlcLibElementTypeId.Empty;
        // SubPart calls GetSubPart with its default setMemberContext of true, unlike the false
        // passed in LibRef.
        return new Siemens.Welrator.Lang.PlcLibrary.DOLExternal.PlcLibElementTypeId(SubPart.LibraryData.PartTypeId);
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public OffsetRealmSizes MultiFBSize // this not return a multi FB size, but the actual storage size of the external type.
    {
      get
      {
        LoadMultiFBSize();
        return m_MultiFBSize;
      }
    }

    /// <summary>
    /// A zero m_RetainTypeFlags marks the sizes as not loaded. SetSubPart and UpdateRefInfo write
    /// zero to force a reload on the next read.
    /// </summary>
    void LoadMultiFBSize()
    {
      if ((ushort)m_MultiFBSize.m_RetainTypeFlags == 0)
      {
        var sr = GetSubPart(setMemberContext: false);
        if (sr != null)
        {
          m_MultiFBSize.m_ClassicRealmBitSize = sr.StandardBitSize;
          m_MultiFBSize.m_RetainRealmBitSize = sr.OptimizedBitSize;
          m_MultiFBSize.m_VolatileRealmBitSize = sr.OverallVolatileBitSize;
          m_MultiFBSize.m_RetainTypeFlags = sr.TypeFlags;
          // Takes the larger of the stored TCom size and the classic bit size, then applies
          // RoundUpWord; e.g. TCom 10 and classic 12 pass 12.
          m_TComSize = TypeDataUtilities.RoundUpWord((int)Math.Max(sr.VersionData.TComSize, (uint)m_MultiFBSize.m_ClassicRealmBitSize));
        }
        // Without a sub part the sizes keep their earlier values, but the flags become nonzero so
        // later reads do not ask the manager again.
        if ((ushort)m_MultiFBSize.m_RetainTypeFlags == 0)
          m_MultiFBSize.m_RetainTypeFlags = TypeFlags.ClassicRepresentation; // classic default
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int StandardBitSize { get { return MultiFBSize.m_ClassicRealmBitSize; } }

    public bool HasSizes
    {
      // Reading MultiFBSize triggers the lazy load, so this check can call the manager.
      get { return MultiFBSize.m_RetainTypeFlags.Has(TypeFlags.PartOffsetValid) || MultiFBSize.m_ClassicRealmBitSize > 0; }
    }

    public int TComSize
    {
      get
      {
        LoadMultiFBSize();
        return m_TComSize;
      }
    }

    public DateTime StructureModified
    {
      get
      {
        // No null check here: the manager must return a root, otherwise reading VersionData fails.
        var sr = GetSubPart(setMemberContext: true);
        return sr.VersionData.StructureModified;
      }
    }

    public DateTime OffsetRelevantModified
    {
      get
      {
        var sr = GetSubPart(setMemberContext: true);
        return sr.VersionData.OffsetModified;
      }
    }

    public ICoreObject Block { get; set; }
    public IIECPLObject BlockBusinessLogic
    {
      get
      {
        var block = Block;
        // Null when no block is set; otherwise the object comes from IecplUtilities.
        return block == null ? null : IecplUtilities.GetIECPLObject(block);
      }
    }

    public bool IsMultiFB { get; set; }

    public IXmlPartRoot GetSubPart(bool setMemberContext = true)
    {
      // No root is stored on the instance, so each call asks the manager again with this instance
      // as key.
      IXmlPartRoot result = ExternalTypeManager.GetSubPart(this, setMemberContext); // delegate to manager
      return result;
    }

    public IXmlPartRoot SubPart { get { return GetSubPart(); } }

    public void SetSubPart(IXmlPartRoot root)
    {
      // Library roots get zero CRCs, matching the CRC comments, and take the root's library
      // reference. Other roots copy both CRCs and clear the reference.
      if (root.IsFromLib)
      {
        CRC = 0;
        OffsetCRC = 0;
        m_LibRef = root.LibRef;
      }
      else
      {
        CRC = root.CRC;
        OffsetCRC = root.OffsetInfo.OffsetCRC;
        m_LibRef = null;
      }
      // Marks the library reference as known so the LibRef getter skips its lookup.
      m_LibRefChecked = true;
      m_MultiFBSize.m_RetainTypeFlags = 0; // reset
    }

    /// <summary>
    /// Sets the block, invalidates cached sizes and marks the manager dirty, so even the
    /// live-object constructor leaves the manager dirty.
    /// </summary>
    public void UpdateRefInfo(ICoreObject externalType)
    {
      Block = externalType;
      m_MultiFBSize.m_RetainTypeFlags = 0; // reset
      ExternalTypeManager.SetDirty(true);
    }

    public BlockClass BlockClass { get; set; }

    public string Origin
    {
      get
      {
        // Unlike StructureModified, this getter tolerates a missing sub part and returns null.
        var sr= GetSubPart();
        if (sr == null) return null;
        return sr.VersionData.SourceObjectID;
      }
    }
    #endregion IExternalType Members

    override public string ToString()
    {
      // Reading MultiFBSize and TComSize here can load sizes through the manager.
      return string.Format("Name={0}  subPartIdx={1}  size={2}  TCom={3}", Name, SubPartIndex, MultiFBSize, TComSize);
    }

    public ExternalTypeInstance(IExternalTypeInstanceManager part, ICoreObject externalType, IXmlPartRoot externalRoot, int index)
    {
      m_ExternalTypeInstanceManager = part;
      // When externalType is null or its declaration lacks INamespaceInfo, externalRoot must
      // implement it, or the cast throws InvalidCastException.
      var namespaceInfo = (externalType != null ? Utilities.GetDeclaration(externalType) : null) as INamespaceInfo ?? (INamespaceInfo)externalRoot; // INamespaceInfo is only needed for implementers part root, not for UDTs, FBTs, DBs ..
      Name = namespaceInfo.FullyQualifiedName;
      HasNamespace = namespaceInfo.HasNamespace;
      SubPartIndex = unchecked((short)index);
      BlockClass = InterfaceModelHelper.ToBlockClass(externalRoot.Kind);
      IsMultiFB = BlockClass == BlockClass.MultiFB;
      m_Usages = new List<Usage>();
      UpdateRefInfo(externalType);
      m_LibRef = externalRoot.LibRef;
      m_LibRefChecked = true;
      // A root from a library leaves both CRCs at their default 0.
      if (m_LibRef == null)
      {
        CRC = externalRoot.CRC;
        OffsetCRC = externalRoot.OffsetInfo.OffsetCRC;
      }
    }

    #region Persistence

    /// <summary>
    /// Name and SubPartIndex are read before any GetSubPart call, because the manager looks the
    /// root up by this instance.
    /// </summary>
    public ExternalTypeInstance(
        IExternalTypeInstanceManager externalTypeInstanceManager,
        XmlReader xr, IDictionary<MemberID, Usage> allUsages, bool setExternalType, bool forceMultiFB = false)
    {
      m_ExternalTypeInstanceManager = externalTypeInstanceManager;
      Name = xr["Name"];
      // Only a true attribute sets HasNamespace, matching Write, which omits it when false.
      if (xr.ParseBoolAttribute("HasNamespace", defaultValue: false)) HasNamespace = true;
      SubPartIndex = unchecked((short)xr.ParseIntAttribute("SubPartIndex", defaultValue: 0));
      CRC = xr.ParseHexAttribute("CRC");
      OffsetCRC = xr.ParseHexAttribute("OffsetCRC");
      ReadBlockClass(this, xr, forceMultiFB);
      var storageRootPart = externalTypeInstanceManager.StorageRootPart;
      // Block is taken from the member context shadow's related block if present, else resolved
      // from the root's core object. It stays null when the manager finds no root.
      if (setExternalType)
      {
        var root = GetSubPart(setMemberContext: false);
        if (root != null)
        {
          Block =  (root.MemberContext as MemberContextShadow)?.RelatedBlock
                ?? InterfaceModelHelper.GetDependentBlockFromRoot(root.PartCoreObject, storageRootPart.Declaration.CoreObject);
        }
      }
      var defaultSection = storageRootPart.DefaultSection;
      m_Usages = new List<Usage>();
      // Only Usage elements are read. Skip advances past every child, known or not, so unknown
      // elements are ignored.
      foreach (var n in xr.EnumerateSubElements())
      {
        if (n == "Usage")
        {
          var usage =
            new Usage(
              externalType: this,
              name: xr["Name"],
              path: xr["Path"],
              section: xr.ParseEnum<Section>("Section", defaultValue: defaultSection));
          // Offsets are stored only for multi-instance types, so other usages keep zero offsets.
          if (IsMultiFB)
          {
            usage.UpdateOffsets(
              retainStart: xr.ParseIntAttribute("optStart"),
              volatileStart: xr.ParseIntAttribute("volStart"),
              classicStart: xr.ParseIntAttribute("claStart"));
          }
          usage.HasSetPoint = xr.ParseBoolAttribute("HasSetPoint", defaultValue: false);
          this.Usages.Add(usage);
          // A duplicate member ID is rejected by the dictionary's Add with an exception.
          allUsages.Add(usage.MemberID, usage);
        }
        xr.Skip();
      }
    }

    /// <summary>
    /// An explicit BlockClass attribute wins. Without it, the older IsMultiFB flag, or
    /// forceMultiFB, selects MultiFB, otherwise FB.
    /// </summary>
    internal static void ReadBlockClass(IExternalType et, XmlReader xr, bool forceMultiFB = false)
    {
      // read and/or evaluate BlockClass
      var blockClass = xr.ParseEnum("BlockClass", (BlockClass)0);
      if (blockClass != BlockClass.Undefined)
      {
        et.BlockClass = blockClass;
        et.IsMultiFB = blockClass == BlockClass.MultiFB;
      }
      else
      { // migration code
        et.IsMultiFB = xr.ParseBoolAttribute("IsMultiFB", defaultValue: false) | forceMultiFB;
        et.BlockClass = et.IsMultiFB ? BlockClass.MultiFB : BlockClass.FB;
      }
    }

    /// <summary>
    /// Writes attributes onto an element the caller has already started. BlockClass is always
    /// written, so reading this back never takes the IsMultiFB migration path.
    /// </summary>
    public void Write(XmlWriter xw)
    {
      xw.WriteAttribute("SubPartIndex", SubPartIndex);
      xw.WriteAttribute("Name", Name);
      if (HasNamespace) xw.WriteAttribute("HasNamespace", true);
      xw.WriteAttribute("BlockClass", BlockClass);
      xw.WriteHexAttribute("CRC", CRC);
      xw.WriteHexAttribute("OffsetCRC", OffsetCRC);
      var defaultSection = m_ExternalTypeInstanceManager.StorageRootPart.DefaultSection;
      foreach (var usage in Usages)
      {
        xw.WriteStartElement("Usage");
        xw.WriteAttribute("Path", usage.Path);
        xw.WriteAttribute("Name", usage.Name);
        if (usage.Section != defaultSection)
        {
          xw.WriteAttribute("Section", usage.Section);
        }
        if (IsMultiFB)
        {
          xw.WriteAttribute("optStart", usage.RetainedOffset);
          xw.WriteAttribute("volStart", usage.VolatileOffset);
          xw.WriteAttribute("claStart", usage.ClassicOffset);
        }
        // HasSetPoint is written even when false, though reading defaults it to false.
        xw.WriteAttribute("HasSetPoint", usage.HasSetPoint);
        xw.WriteEndElement();
      }
    }
    #endregion Persistence

    #region Fields

    private readonly IExternalTypeInstanceManager m_ExternalTypeInstanceManager;
    private readonly List<Usage> m_Usages;
    /// <summary>
    /// Its zero retain type flags mean not loaded.
    /// </summary>
    private OffsetRealmSizes m_MultiFBSize;

    /// <summary> For efficient reading of manager the libRef of an type is cached</summary>
    private bool m_LibRefChecked;
    /// <summary>
    /// Meaningful only while m_LibRefChecked is true.
    /// </summary>
    private LibBlockRef m_LibRef;
    /// <summary>
    /// Filled by LoadMultiFBSize together with m_MultiFBSize and kept only while those sizes are
    /// loaded.
    /// </summary>
    private int m_TComSize;

    #endregion Fields

  }
}
