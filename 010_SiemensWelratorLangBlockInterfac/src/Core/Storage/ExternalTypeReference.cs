/*
 * Represents a reference to an external block member (multi-instance FB, temporary multi-instance
 * FB or UDART member). It is filled either from a live core object or from its stored XML form,
 * and Write produces that XML form again. The core-object constructor normalizes the block class,
 * then UpdateRefInfo copies name, RID, timestamps, tracking guid and library data from the block
 * and marks the owning manager dirty. The XML constructor restores the same fields and registers
 * each Usage element in a dictionary supplied by the caller. Sub part data comes from the manager
 * on request, and the multi-FB sizes read from it are cached until UpdateRefInfo clears that
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.PlcLanguages.Own.Types;
using Siemens.Welrator.PlcLanguages.PlantLib;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DotNet.Extensions;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
  //--------------------------------------------------------------------------------
  /// <summary>
  ///   A external instance of a S7+ block 
  /// </summary>
  //--------------------------------------------------------------------------------
  internal sealed class ExternalTypeReference : IExternalTypeReference, IExternalType, IWritableNamespaceInfo, INamespaceInfo
  {
    /// <summary>
    /// Owning manager; it supplies the sub part for this reference and the default section used
    /// when reading and writing usages, and it receives the dirty flag set by UpdateRefInfo.
    /// </summary>
    private readonly IExternalTypeReferenceManager m_ExternalManager;
    /// <summary>
    /// Library data; null when LibBlockRef.Retrieve finds none or the XML had no LibInfo element,
    /// and Write emits LibInfo only when it is non-null.
    /// </summary>
    private LibBlockRef m_LibRef;
    /// <summary>
    /// Cached sizes read from the sub part; a zero m_RetainTypeFlags marks this cache as not yet
    /// loaded, see LoadMultiFBSize.
    /// </summary>
    private OffsetRealmSizes m_MultiFBSize;
    /// <summary>
    /// Filled by the same load as m_MultiFBSize, so it only holds a meaningful value after
    /// LoadMultiFBSize has run.
    /// </summary>
    private int m_TComSize;
    #region ---------------------------- construction ---

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Creates a <see cref="ExternalTypeReference"/> instance from a <see cref="ICoreObject"/> ICoreObject
    /// </summary>
    //--------------------------------------------------------------------------------
    public ExternalTypeReference(IExternalTypeReferenceManager part, ICoreObject externalType, int index)
    {
      this.m_ExternalManager = part;
      this.SubPartIndex = (short)index;
      // Throws ArgumentOutOfRangeException for any block type outside the accepted member kinds,
      // before any block data is read.
      this.SetBlockClass(externalType.GetBlockType());
      this.Usages = new List<Usage>();
      // Fills every remaining field from the block and marks the manager dirty, so creating a
      // reference this way already counts as a change.
      this.UpdateRefInfo(externalType);
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Creates a <see cref="ExternalTypeReference"/> instance from its XML representation.
    /// </summary>
    //--------------------------------------------------------------------------------
    public ExternalTypeReference(IExternalTypeReferenceManager part, XmlReader xr, PEDictionary<MemberID, Usage> allUsages, ICoreObjectCollection allReferences = null)
    {
      this.m_ExternalManager = part;
      Name = xr["Name"];
      // Optional in the XML because Write only emits it when true; a missing attribute reads as
      // false.
      HasNamespace = xr.ParseBoolAttribute("HasNamespace", false, false);
      // A missing RID attribute reads as 0.
      BlockRid = xr.ParseUIntAttribute("RID", 0u);
      Origin = xr["Origin"];
      // On this path the block class is read through ExternalTypeInstance.ReadBlockClass instead
      // of the normalization in SetBlockClass.
      ExternalTypeInstance.ReadBlockClass(this, xr, false);
      SubPartIndex = (short)xr.ParseIntAttribute("SubPartIndex", 0, false);
      // The block object is linked only when a reference collection is given and has an entry at
      // SubPartIndex; otherwise Block stays null and BlockBusinessLogic returns null. Example:
      // SubPartIndex 2 needs at least 3 entries.
      if (allReferences != null && allReferences.Count > SubPartIndex)
      {
        Block = allReferences[SubPartIndex];
      }
      StructureModified = xr.ParseDateTimeAttribute("StructMod");
      OffsetRelevantModified = xr.ParseDateTimeAttribute("OffsetMod");
      TrackingGuid = xr.ParseGuidAttribute("TGuid");
      // Usages without a Section attribute fall back to this default, matching Write, which leaves
      // the attribute out when the section equals the default.
      Section defaultSection = part.StorageRootPart.DefaultSection;
      this.Usages = new List<Usage>();
      // Only LibInfo and Usage children are interpreted and any other child is ignored; Skip moves
      // the reader past each child whether or not it was read.
      foreach (string elementName in xr.EnumerateSubElements())
      {
        switch (elementName)
        {
          // Rebuilds the library reference from the attributes Write puts on LibInfo; without this
          // element m_LibRef stays null.
          case "LibInfo":
            Guid versionGuid = xr.ParseGuidAttribute("VersionId");
            string partName = xr["PartName"];
            string version = xr["Version"];
            string compiler = xr["Compiler"];
            m_LibRef = new LibBlockRef(new PlcLibElementVersionId(versionGuid), partName, version, compiler);
            UseInstrGuid = xr.ParseBoolAttribute("UseInstrGuid", false, false);
            PartTypeId = new PlcLibElementTypeId(xr.ParseGuidAttribute("PartTypeId"));
            break;
          case "Usage":
            Usage usage = new Usage(this, xr["Name"], xr["Path"], xr.ParseEnum<Section>("Section", defaultSection));
            Usages.Add(usage);
            // Each usage is also registered by its MemberID in the caller's shared dictionary, so
            // the usages of all references can be looked up in one place.
            allUsages.Add(usage.MemberID, usage);
            break;
        }
        xr.Skip();
      }
    }

    /// <summary>
    /// Normalizes the incoming block class: both multi-instance FB variants and the SFB variant
    /// collapse to MemberMultiFB and set IsMultiFB, DBViewMember becomes UDARTMember, and any other
    /// class throws. Example: OptimizedMemberMultiFB gives BlockClass MemberMultiFB with IsMultiFB
    /// true.
    /// </summary>
    private void SetBlockClass(BlockClass bc)
    {
      switch (bc)
      {
        case BlockClass.MemberMultiFB:
        case BlockClass.MemberMultiSFB:
        case BlockClass.OptimizedMemberMultiFB:
          this.BlockClass = BlockClass.MemberMultiFB;
          this.IsMultiFB = true;
          break;
        case BlockClass.TempMemberMultiFB:
          this.BlockClass = BlockClass.TempMemberMultiFB;
          break;
        case BlockClass.UDARTMember:
        case BlockClass.DBViewMember:
          this.BlockClass = BlockClass.UDARTMember;
          break;
        default:
          throw new System.ArgumentOutOfRangeException("bc", bc, null);
      }
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Updates all the data
    /// </summary>
    //--------------------------------------------------------------------------------
    public void UpdateRefInfo(ICoreObject externalType)
    {
      // Block must be set first because BlockBusinessLogic, read a few lines below, depends on it.
      this.Block = externalType;
      // Clearing the flags invalidates the cached multi-FB sizes, so the next MultiFBSize or
      // TComSize read reloads them from the sub part.
      this.m_MultiFBSize.m_RetainTypeFlags = 0;
      Name = InterfaceModelHelper.GetExternalTypeName(externalType);
      // Origin stores the block's object id as text.
      Origin = externalType.Id.ToString();
      IIECPLObject iecplObject = this.BlockBusinessLogic;
      this.HasNamespace = GetHasNamespace(iecplObject);
      // The RID is derived from the block's business logic object fetched above.
      this.BlockRid = (uint)RIdCreationHelper.CreateRidFromBlock(iecplObject);
      ITimestampData timestampData = Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions.GetAttributeSet<ITimestampData>(externalType);
      StructureModified = timestampData.StructureModified;
      OffsetRelevantModified = timestampData.OffsetRelevantModified;
      // The tracking guid and the library flags come from the block's root part, not from the
      // block itself.
      ICoreObject rootPart = externalType.GetRootPart();
      TrackingGuid = InterfaceModelHelper.GetRootData(rootPart).TrackingGuid;

      m_LibRef = LibBlockRef.Retrieve(externalType);
      // Library flags are read only when a library reference exists; otherwise they are reset so
      // values from an earlier update do not remain.
      if (m_LibRef != null)
      {
        IInterfaceLibraryData attributeSet = Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions.GetAttributeSet<IInterfaceLibraryData>(rootPart);
        UseInstrGuid = InterfaceModelHelper.Has(attributeSet.Flags, InterfaceLibraryFlag.UseInstrGuid);
        PartTypeId = new PlcLibElementTypeId(attributeSet.PartTypeId);
      }
      else
      {
        UseInstrGuid = false;
        PartTypeId = PlcLibElementTypeId.Empty;
      }
      // Marks the owning manager dirty after every update, including the one made from the
      // constructor.
      this.m_ExternalManager.SetDirty(true);
    }
    #endregion ------------------------- construction ---

    #region --------------------------- IExtTypeRef Members ---
    public override string ToString()
    {
      // Debug text, for example "Name=Motor  subPartIdx=3".
      return String.Format("Name={0}  subPartIdx={1}", Name, SubPartIndex);
    }
    public IExternalTypeManager ExternalTypeManager
    {
      get { return m_ExternalManager; }
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets or sets the name of the entity, without namespace or partition in a fully qualified name
    /// </summary>
    //--------------------------------------------------------------------------------
    public string Name { get; set; }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets the name of the block, including namespace and partition.
    /// </summary>
    //--------------------------------------------------------------------------------
    public string FullyQualifiedName
    {
      // Returns Name unchanged; when HasNamespace is set, Name already contains the namespace, as
      // EntityName shows by splitting it off.
      get { return this.Name; }
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets or sets a value indicating whether the referenced entity has a namespace.
    /// </summary>
    //--------------------------------------------------------------------------------
    public bool HasNamespace { get; set; }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets the entity name.
    /// </summary>
    //--------------------------------------------------------------------------------
    public string EntityName
    {
      get
      {
        // Without a namespace, Name already is the entity name; otherwise the namespace part is
        // split off and discarded.
        if (this.HasNamespace == false)
        {
          return this.Name;
        }
        string entityName;
        string namespaceName;
        NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(this.Name, out entityName, out namespaceName);
        return entityName;
      }
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets or sets the index of the sub part.
    /// </summary>
    //--------------------------------------------------------------------------------
    public short SubPartIndex { get; set; }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets the usages. Not empty for Named UDT, and empty for Member.
    /// </summary>
    /// <value>
    /// The usages.
    /// </value>
    //--------------------------------------------------------------------------------
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public IList<Usage> Usages { get; }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets the library information for this reference.
    /// </summary>
    //--------------------------------------------------------------------------------
    public LibBlockRef LibRef
    {
      get
      {
        return m_LibRef;
      }
    }
    
    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets or sets the structure modification timestamp of the referenced block.
    /// </summary>
    //--------------------------------------------------------------------------------
    public System.DateTime StructureModified { get; set; }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets or sets the offset relevant modification timestamp of the referenced block.
    /// </summary>
    //--------------------------------------------------------------------------------
    public System.DateTime OffsetRelevantModified { get; set; }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets or sets the tracking guid of the referenced block.
    /// </summary>
    //--------------------------------------------------------------------------------
    public System.Guid TrackingGuid { get; set; }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets or sets the block class of the referenced member.
    /// </summary>
    //--------------------------------------------------------------------------------
    public BlockClass BlockClass { get; set; }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets or sets where the reference is to
    /// </summary>
    //--------------------------------------------------------------------------------
    public string Origin { get; set; }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets or sets the RId of the referenced block.
    /// </summary>
    //--------------------------------------------------------------------------------
    public uint BlockRid { get; set; }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///      Gets Whether the type instance should also consider the instruction's guid extended with the version GUID for instance DBs.
    /// </summary>
    //--------------------------------------------------------------------------------
    public bool UseInstrGuid { get; set; }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets the type id of the element the extending block is an instance of. Technical application type.
    /// </summary>
    //--------------------------------------------------------------------------------
    public PlcLibElementTypeId PartTypeId { get; set; }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///  Gets or sets the block object to which this reference is pointing. Null if the block has no longer a location.
    /// </summary>
    //--------------------------------------------------------------------------------
    public ICoreObject Block { get; set; }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets the business logic compiler object if the block is still existing.
    /// </summary>
    //--------------------------------------------------------------------------------
    public IIECPLObject BlockBusinessLogic
    {
      get
      {
        // Returns null when no block is linked, for example after loading from XML without a
        // reference collection.
        ICoreObject externalType = this.Block;
        if (externalType == null)
          return null;
        else
          return externalType.GetIECPLObject();
      }
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets or sets a value indicating whether this instance is a MultiFB.
    /// </summary>
    //--------------------------------------------------------------------------------
    public bool IsMultiFB { get; set; }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets the MultiFbSize 
    /// </summary>
    //--------------------------------------------------------------------------------
    public OffsetRealmSizes MultiFBSize
    {
      get
      {
        // Loads the sizes from the sub part on the first access after construction or after
        // UpdateRefInfo.
        LoadMultiFBSize();
        return this.m_MultiFBSize;
      }
    }

    public int TComSize
    {
      get
      {
        // Triggers the same load as MultiFBSize, because m_TComSize is computed there.
        LoadMultiFBSize();
        return this.m_TComSize;
      }
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets the sub part.
    /// </summary>
    //--------------------------------------------------------------------------------
    public IXmlPartRoot SubPart
    {
      get { return this.GetSubPart(); }
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Gets the sub part.
    /// </summary>
    /// <param name="setMemberContext">set the memberContext if true, else get it anyway.</param>
    //--------------------------------------------------------------------------------
    public IXmlPartRoot GetSubPart(bool setMemberContext = true)
    {
      // The manager owns the sub parts and looks up the one for this reference.
      return this.m_ExternalManager.GetSubPart(this);
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Sets the sub part.
    /// </summary>
    //--------------------------------------------------------------------------------
    public void SetSubPart(IXmlPartRoot root)
    {
      // Referenced types get their sub part only through the manager, so setting one always
      // throws.
      throw new NotSupportedException("cant set SubPart for referenced types");
    }
    #endregion ------ IExtTypeRef Members ---

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Writes the reference as XML.
    /// </summary>
    //--------------------------------------------------------------------------------
    public void Write(XmlWriter xw)
    {
      // Attributes go onto the element the caller has already opened, and the caller also closes
      // it.
      xw.WriteAttribute("Name", Name);
      // Written only when true, since the reader treats a missing attribute as false.
      if (HasNamespace)
      {
        xw.WriteAttribute("HasNamespace", true);
      }
      xw.WriteAttribute("RID", BlockRid);
      xw.WriteAttribute("Origin", Origin);
      xw.WriteAttribute("BlockClass", BlockClass);
      xw.WriteAttribute("SubPartIndex", SubPartIndex);
      xw.WriteAttribute("StructMod", StructureModified);
      xw.WriteAttribute("OffsetMod", OffsetRelevantModified);
      xw.WriteAttribute("TGuid", TrackingGuid);
      // LibInfo is emitted only for references that have library data, mirroring the reader, which
      // builds m_LibRef from this element.
      if (LibRef != null)
      {
        xw.WriteStartElement("LibInfo");
        xw.WriteAttribute("VersionId", LibRef.VersionGuid);
        xw.WriteAttribute("PartName", LibRef.PartName);
        xw.WriteAttribute("Version", LibRef.Version);
        xw.WriteAttribute("Compiler", LibRef.CompilerSwitch);
        xw.WriteAttribute("UseInstrGuid", UseInstrGuid);
        xw.WriteAttribute("PartTypeId", PartTypeId);
        xw.WriteEndElement();
      }
      Section defaultSection = m_ExternalManager.StorageRootPart.DefaultSection;
      foreach (Usage usage in Usages)
      {
        xw.WriteStartElement("Usage");
        xw.WriteAttribute("Path", usage.Path);
        xw.WriteAttribute("Name", usage.Name);
        // Sections equal to the default are left out; the reader restores them from the same
        // default section of the storage root.
        if (usage.Section != defaultSection)
        {
          xw.WriteAttribute("Section", usage.Section);
        }
        xw.WriteEndElement();
      }
    }

    /// <summary>
    /// True only when the business logic exposes a namespace service with a non-empty namespace; a
    /// missing service or an empty namespace gives false.
    /// </summary>
    private bool GetHasNamespace(IIECPLObject iecplObject)
    {
      INamespaceEntity namespaceEntity = DlcExtensions.GetService<INamespaceEntity>(iecplObject);
      return namespaceEntity != null && !string.IsNullOrEmpty(namespaceEntity.Namespace);
    }

    private void LoadMultiFBSize()
    {
      // Zero flags mean the cache is empty; UpdateRefInfo resets them to zero to force a reload.
      if (this.m_MultiFBSize.m_RetainTypeFlags == 0)
      {
        IXmlPartRoot subPart = GetSubPart(false);
        // Without a sub part the sizes are not read and keep their current values.
        if (subPart != null)
        {
          this.m_MultiFBSize.m_ClassicRealmBitSize = subPart.StandardBitSize;
          this.m_MultiFBSize.m_RetainRealmBitSize = subPart.OptimizedBitSize;
          this.m_MultiFBSize.m_VolatileRealmBitSize = subPart.OverallVolatileBitSize;
          this.m_MultiFBSize.m_RetainTypeFlags = subPart.TypeFlags;
          // Takes the larger of the sub part's TCom size and the classic realm bit size and rounds
          // it with RoundUpWord. Example: a TComSize of 16 and a classic size of 40 give 40 before
          // rounding.
          this.m_TComSize = TypeDataUtilities.RoundUpWord((int)Math.Max(subPart.VersionData.TComSize, (uint)this.m_MultiFBSize.m_ClassicRealmBitSize));
        }
        // If the sub part was missing or reported zero flags, Standard is stored, so the cache
        // counts as loaded and the sub part is not queried again until the next UpdateRefInfo.
        if (this.m_MultiFBSize.m_RetainTypeFlags == 0)
        {
          this.m_MultiFBSize.m_RetainTypeFlags = TypeFlags.Standard;
        }
      }
    }
  }
}
