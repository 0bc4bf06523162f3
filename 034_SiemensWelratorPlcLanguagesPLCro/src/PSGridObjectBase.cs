/*
 * Base class for rows in a cross-reference grid. Each row holds its own state: key, ident,
 * hierarchy level, parent row, instance DB and a list of location entries with one current entry.
 * It implements the grid object interface mostly with fixed defaults, for example read-only and no
 * error state, and subclasses supply the block-specific values. It also decides whether a block
 * needs compiling: CheckConsistency rules out deleted, data or tag-table blocks, flagged blocks
 * and library blocks, then hands the rest to CheckIdentResults, which asks the block's ident
 * manager and stores the results on the row. Changes and deletions reach listeners through the two
 * Fire methods, each carrying one attribute name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  /// <summary>
  /// Subclasses must provide DependencySource and may override Name, Details, Address,
  /// LocalDataRequirement, the tooltip and attribute getters and GetChildren; the base versions
  /// return empty, null or zero.
  /// </summary>
  internal abstract class PSGridObjectBase : PSBase, IDomainGridObject, IDomainGridObjectEvents
  {
    /// <summary>
    /// Starts at -1, and the OperationId getter overwrites it from the current location whenever
    /// one is selected.
    /// </summary>
    private int m_OperationId = -1;
    protected bool m_HasChildren;
    private bool m_TobeCompiled;
    private bool m_IsCompileStateChangedByEvent;
    private bool m_IsBlockUsed;
    private bool m_IsInterface;
    private bool m_IsRecursive;
    private int m_HierarchyLevel;
    private int m_LocalDataRequirementOfCallpath;
    private string m_Name;
    private string m_Policy;
    protected string m_Details = string.Empty;
    private IList<XRefLocationInfoContainer> m_XRefLocations;
    private XRefLocationInfoContainer m_CurrentXRefLocationInfo;
    private ObjectId m_Key;
    private ICoreObject m_InstanceDB;
    private IIdent m_Ident;
    private ICoreObject m_CoreIecplObject;
    private IDomainGridObject m_DGOParent;
    private IDomainGridObjectFactory m_Factory;
    private IDomainGridObjectCollectionContext m_GridCollection;
    protected bool m_ChangingDetails;
    /// <summary>
    /// Tri-state cache for IsStructured: -1 means not yet evaluated, 0 and 1 record the first
    /// result so the RecFlag rule is applied only once.
    /// </summary>
    private int m_HasChildrenCache = -1;
    /// <summary>
    /// CheckIdentResults sets this to IdentDefault when a result has exactly that state and does
    /// not reset it otherwise.
    /// </summary>
    private IdentStates m_DirtyFlag;
    protected int m_LocalDataRequirement;
    private IList<IdentCheckResult> m_IdentCheckResults;

    /// <summary>
    /// The block whose protection decides whether OperationId is hidden as 0.
    /// </summary>
    internal abstract ICoreObject DependencySource { get; }

    internal IDomainGridObjectFactory Factory
    {
      get
      {
        return this.m_Factory;
      }
      set
      {
        this.m_Factory = value;
      }
    }

    internal bool CompileStateChangedByEvent
    {
      get
      {
        return this.m_IsCompileStateChangedByEvent;
      }
      set
      {
        this.m_IsCompileStateChangedByEvent = value;
      }
    }

    internal virtual bool Duplicate
    {
      get
      {
        return false;
      }
    }

    internal IDomainGridObjectCollectionContext GridCollection
    {
      get
      {
        return this.m_GridCollection;
      }
      set
      {
        this.m_GridCollection = value;
      }
    }

    internal int HierarchyLevel
    {
      get
      {
        return this.m_HierarchyLevel;
      }
      set
      {
        this.m_HierarchyLevel = value;
      }
    }

    internal IList<XRefLocationInfoContainer> XRefLocations
    {
      get
      {
        return this.m_XRefLocations;
      }
      set
      {
        this.m_XRefLocations = value;
      }
    }

    /// <summary>
    /// The getter picks the only location when exactly one exists, so with zero or several entries
    /// it stays null until one is assigned. The setter adds an unknown entry before selecting it,
    /// and Contains uses reference equality because the container class does not override Equals.
    /// </summary>
    internal XRefLocationInfoContainer XRefLocationInfo
    {
      get
      {
        if (this.m_CurrentXRefLocationInfo == null && this.XRefLocations.Count == 1)
          this.m_CurrentXRefLocationInfo = this.XRefLocations[0];
        return this.m_CurrentXRefLocationInfo;
      }
      set
      {
        if (!this.m_XRefLocations.Contains(value))
          this.m_XRefLocations.Add(value);
        this.m_CurrentXRefLocationInfo = value;
      }
    }

    internal IIdent Ident
    {
      get
      {
        return this.m_Ident;
      }
      set
      {
        this.m_Ident = value;
      }
    }

    internal bool IsMfbUdtIdent { get; set; }

    internal bool TobeCompiled
    {
      get
      {
        return this.m_TobeCompiled;
      }
      set
      {
        this.m_TobeCompiled = value;
      }
    }

    internal int LocalDataRequirementOfCallpath
    {
      get
      {
        return this.m_LocalDataRequirementOfCallpath;
      }
      set
      {
        this.m_LocalDataRequirementOfCallpath = value;
      }
    }

    internal virtual int LocalDataRequirement
    {
      get
      {
        return 0;
      }
      set
      {
      }
    }

    internal virtual string Details
    {
      get
      {
        return this.m_Details;
      }
      set
      {
        this.m_Details = value;
      }
    }

    internal virtual string Address
    {
      get
      {
        return string.Empty;
      }
      set
      {
      }
    }

    internal IdentStates DirtyFlag
    {
      get
      {
        return this.m_DirtyFlag;
      }
      set
      {
        this.m_DirtyFlag = value;
      }
    }

    /// <summary>
    /// A DB that is deleted or being deleted reads as null, so GetDbCompileState treats it the same
    /// as having no instance DB.
    /// </summary>
    internal ICoreObject InstanceDB
    {
      get
      {
        if (this.m_InstanceDB != null && !this.m_InstanceDB.IsDeleted && !this.m_InstanceDB.IsDeleting)
          return this.m_InstanceDB;
        return (ICoreObject) null;
      }
      set
      {
        this.m_InstanceDB = value;
      }
    }

    internal bool BlockUsed
    {
      get
      {
        return this.m_IsBlockUsed;
      }
      set
      {
        this.m_IsBlockUsed = value;
      }
    }

    /// <summary>
    /// Protected, locked sources report 0. Otherwise the getter copies the current location's id
    /// into the field, so the stored value follows the selection, and -1 remains when nothing is
    /// selected. CheckProtectionAndLocked can throw here.
    /// </summary>
    internal int OperationId
    {
      get
      {
        if (this.CheckProtectionAndLocked(this.DependencySource))
          return 0;
        if (this.XRefLocationInfo != null)
          this.m_OperationId = this.XRefLocationInfo.OperationId;
        return this.m_OperationId;
      }
      set
      {
        this.m_OperationId = value;
      }
    }

    public bool Interface
    {
      get
      {
        return this.m_IsInterface;
      }
      set
      {
        this.m_IsInterface = value;
      }
    }

    public string Policy
    {
      get
      {
        return this.m_Policy;
      }
      set
      {
        this.m_Policy = value;
      }
    }

    internal ICoreObject CoreIecplObject
    {
      get
      {
        return this.m_CoreIecplObject;
      }
      set
      {
        this.m_CoreIecplObject = value;
      }
    }

    public ObjectId Key
    {
      get
      {
        return this.m_Key;
      }
      set
      {
        this.m_Key = value;
      }
    }

    public virtual string Name
    {
      get
      {
        return string.Empty;
      }
      set
      {
        this.m_Name = value;
      }
    }

    public bool RecFlag
    {
      get
      {
        return this.m_IsRecursive;
      }
      set
      {
        this.m_IsRecursive = value;
      }
    }

    public virtual bool HasChildren
    {
      get
      {
        return this.m_HasChildren;
      }
      set
      {
        this.m_HasChildren = value;
      }
    }

    internal IList<IdentCheckResult> IdentCheckResults
    {
      get
      {
        return this.m_IdentCheckResults;
      }
      set
      {
        this.m_IdentCheckResults = value;
      }
    }

    internal PSGridObjectBase Parent
    {
      get
      {
        return (PSGridObjectBase) this.ParentItem;
      }
      set
      {
        this.ParentItem = (IDomainGridObject) value;
      }
    }

    /// <summary>
    /// HasChildren starts true, so a row counts as expandable until RecFlag or a subclass says
    /// otherwise. The list is created empty so the XRefLocationInfo setter can always add to it.
    /// </summary>
    internal PSGridObjectBase(IDomainGridObjectFactory factory, IWorkingContext workingContext)
      : base(workingContext)
    {
      if (factory == null)
        throw new ArgumentNullException(nameof (factory));
      if (workingContext == null)
        throw new ArgumentNullException(nameof (workingContext));
      this.Factory = factory;
      this.m_Name = string.Empty;
      this.m_Policy = string.Empty;
      this.m_Details = string.Empty;
      this.m_HasChildren = true;
      this.m_XRefLocations = (IList<XRefLocationInfoContainer>) new List<XRefLocationInfoContainer>();
    }

    /// <summary>
    /// Does nothing when the attribute is null or nobody is subscribed. Otherwise it raises
    /// ObjectChangedEvent with a one-entry attribute collection.
    /// </summary>
    internal void FireCellChangedEvent(string attribute)
    {
      if (attribute == null || this.ObjectChangedEvent == null)
        return;
      StringCollection attributes = new StringCollection();
      attributes.Add(attribute);
      DomainGridObjectEventArgs e = new DomainGridObjectEventArgs((IDomainGridObject) this, attributes, false);
      this.ObjectChangedEvent((object) this, e);
    }

    /// <summary>
    /// Mirrors FireCellChangedEvent but invokes the private delegate behind ObjectDeletedEvent.
    /// </summary>
    internal void FireDeleteObjectEvent(string attribute)
    {
      if (attribute == null || this.m_ObjectDeletedEvent == null)
        return;
      StringCollection attributes = new StringCollection();
      attributes.Add(attribute);
      DomainGridObjectEventArgs e = new DomainGridObjectEventArgs((IDomainGridObject) this, attributes, false);
      this.m_ObjectDeletedEvent((object) this, e);
    }

    public string GetCascadedTooltip(string attributeId)
    {
      return string.Empty;
    }

    public bool IsStructureReadOnly
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Only rows at hierarchy level 0 count as root.
    /// </summary>
    bool IDomainGridObject.IsRoot
    {
      get
      {
        return this.HierarchyLevel == 0;
      }
    }

    public bool IsReadOnly
    {
      get
      {
        return true;
      }
    }

    public object Id
    {
      get
      {
        return (object) this.Key;
      }
    }

    /// <summary>
    /// The first call fixes the result: with RecFlag true the row becomes unstructured even if
    /// HasChildren was true. After that it simply returns m_HasChildren, which the HasChildren
    /// setter can still change.
    /// </summary>
    public virtual bool IsStructured
    {
      get
      {
        if (this.m_HasChildrenCache == -1)
        {
          if (this.RecFlag || !this.HasChildren)
          {
            this.m_HasChildren = false;
            this.m_HasChildrenCache = 0;
          }
          else
          {
            this.m_HasChildren = true;
            this.m_HasChildrenCache = 1;
          }
        }
        return this.m_HasChildren;
      }
    }

    public IDomainGridObject ParentItem
    {
      get
      {
        return this.m_DGOParent;
      }
      set
      {
        this.m_DGOParent = value;
      }
    }

    public long ErrorState
    {
      get
      {
        return 0;
      }
    }

    public virtual string GetTooltip(string attributeId)
    {
      return (string) null;
    }

    public void SetTooltip(string attributeId, string toolTipText)
    {
    }

    /// <summary>
    /// Both arguments are ignored, so any call marks the row as needing compilation and records
    /// that an event caused it.
    /// </summary>
    public void SetAttributeState(string attributeId, long state)
    {
      this.CompileStateChangedByEvent = true;
      this.TobeCompiled = true;
    }

    public virtual long GetAttributeState(string attributeId)
    {
      return 0;
    }

    public virtual object GetAttribute(string attributeId)
    {
      return (object) null;
    }

    public bool IsAttributeSupported(string attributeId)
    {
      return true;
    }

    /// <summary>
    /// Builds the choice list for the Details cell of non-root rows only; every other case returns
    /// null. Each location's text gets a marker and its list index, so entries with identical text
    /// remain distinct. For example, location "X" with OperationId 65 at index 0 gives "X CC (0)".
    /// </summary>
    public IList GetSupportedAttributeValues(string attributeId)
    {
      if (attributeId == "Details" && this.HierarchyLevel > 0)
      {
        IList<string> stringList = (IList<string>) new List<string>();
        for (int index = 0; index < this.XRefLocations.Count; ++index)
        {
          XRefLocationInfoContainer xrefLocation = this.XRefLocations[index];
          StringBuilder stringBuilder = new StringBuilder();
          stringBuilder.Append(xrefLocation.Location);
          // Ids 64 and any unlisted id produce the same plain " (" prefix; only 65 and 66 add a
          // marker.
          switch (xrefLocation.OperationId)
          {
            case 64:
              stringBuilder.Append(" (");
              break;
            case 65:
              stringBuilder.Append(" CC (");
              break;
            case 66:
              stringBuilder.Append(" UC (");
              break;
            default:
              stringBuilder.Append(" (");
              break;
          }
          stringBuilder.Append((object) index).Append(")");
          stringList.Add(stringBuilder.ToString());
        }
        return (IList) stringList;
      }
      return (IList) null;
    }

    public virtual string GetStringAttribute(string attributeId)
    {
      return string.Empty;
    }

    public void SetAttribute(string attributeId, object value)
    {
    }

    /// <summary>
    /// Removes the row from its parent collection; a row that was never placed in a collection is
    /// left alone.
    /// </summary>
    public void Delete()
    {
      if (this.GridCollection == null)
        return;
      this.GridCollection.ParentCollection.Remove((IDomainGridObject) this);
    }

    public virtual IDomainGridObjectCollection GetChildren(string policy, IDomainGridObjectCollectionContext collContext)
    {
      return (IDomainGridObjectCollection) null;
    }

    public bool IsAttributeReadOnly(string attributeId)
    {
      return false;
    }

    /// <summary>
    /// attributeId is ignored, so any string attribute edit lands in Details. The protected flag is
    /// set first and is not reset here, so subclasses can read it.
    /// </summary>
    public virtual void SetStringAttribute(string attributeId, string value)
    {
      this.m_ChangingDetails = true;
      this.Details = value;
    }

    public Type GetAttributeType(string attributeId)
    {
      return (Type) null;
    }

    public bool IsCategory
    {
      get
      {
        return false;
      }
    }

    public bool IsEmptyRow
    {
      get
      {
        return false;
      }
    }

    public event DomainGridObjectEventHandler ObjectChangedEvent;

    private event DomainGridObjectEventHandler m_ObjectDeletedEvent;

    /// <summary>
    /// Explicit accessors forward to a private event so FireDeleteObjectEvent can invoke the
    /// delegate directly.
    /// </summary>
    public event DomainGridObjectEventHandler ObjectDeletedEvent
    {
      add
      {
        this.m_ObjectDeletedEvent += value;
      }
      remove
      {
        this.m_ObjectDeletedEvent -= value;
      }
    }

    /// <summary>
    /// Suspend and Resume have no effect; the Fire methods raise events regardless.
    /// </summary>
    public void ResumeEvents()
    {
    }

    public void SuspendEvents()
    {
    }

    /// <summary>
    /// Returns true when the block needs compiling. The checks run in this order: a null or deleted
    /// block, a block without business logic, a DB, a tag table or a non-empty MakeResponsibility
    /// gives false. SkipDuringMake gives false, and CompileArtifacts other than MnC gives true.
    /// Library blocks give false. Only the remaining blocks reach the ident check.
    /// </summary>
    internal bool CheckConsistency(ICoreObject block)
    {
      if (block == null || block.IsDeleting || block.IsDeleted)
        return false;
      IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(block);
      if (iecplObject == null || iecplObject.Blocktype == BlockClass.DB || iecplObject.Blocktype == BlockClass.PLCTagTable || !string.IsNullOrEmpty(iecplObject.BuildInfo.MakeResponsibility))
        return false;
      if (block.GetAttributeSet(typeof (IGeneralBlockSourceData), false) is IGeneralBlockSourceData attributeSet)
      {
        if (attributeSet.SkipDuringMake)
          return false;
        if (attributeSet.CompileArtifacts != CompileNeededFor.MnC)
          return true;
      }
      if (iecplObject.PlcLibraryInfo != null)
        return false;
      return this.CheckIdentResults(iecplObject);
    }

    /// <summary>
    /// Returns true when the DB's interface timestamp differs from the object it was generated from
    /// or from its master. Links that are missing, or flagged IsTRef, or that lack timestamp data
    /// are skipped, and a DB without timestamp data yields false.
    /// </summary>
    protected static bool CheckInterfaceTimestampOfDbFromFbOrUdt(ICoreObject datablock)
    {
      if (datablock.GetAttributeSet<ITimestampData>() is { } attributeSet)
      {
        ICoreObject linkedObject1 = datablock.GetLinkedObject(DataBlockData.IsGeneratedFrom, GetLinkedObjectsFlags.CheckType);
        if (linkedObject1 != null && !linkedObject1.IsTRef)
        {
          ITimestampData attributeSet1 = linkedObject1.GetAttributeSet<ITimestampData>();
          if (attributeSet1 != null && attributeSet1.InterfaceModified != attributeSet.InterfaceModified)
            return true;
        }
        ICoreObject linkedObject2 = datablock.GetLinkedObject(DataBlockData.GeneratedFromMaster, GetLinkedObjectsFlags.CheckType);
        if (linkedObject2 != null && !linkedObject2.IsTRef)
        {
          ITimestampData attributeSet2 = linkedObject2.GetAttributeSet<ITimestampData>();
          if (attributeSet2 != null && attributeSet2.InterfaceModified != attributeSet.InterfaceModified)
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// With no live instance DB the row counts as needing compilation.
    /// </summary>
    protected bool GetDbCompileState()
    {
      if (this.InstanceDB != null)
        return this.CheckConsistency(this.InstanceDB);
      return true;
    }

    /// <summary>
    /// Null or deleted objects give false. Business logic that is not an IIECPLObject throws
    /// CrossRefException. The result is true only for Protected mode while still locked, and a
    /// block without a protection service gives false.
    /// </summary>
    protected bool CheckProtectionAndLocked(ICoreObject coreObject)
    {
      if (coreObject == null || coreObject.IsDeleted)
        return false;
      IIecplObjectProtection languageService = ((IIecplBusinessLogicFacade) IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(coreObject) is IIECPLObject block ? block.GetLanguageService(typeof (IIecplObjectProtection)) as IIecplObjectProtection : throw new CrossRefException("could not load block BL - TRef?", "callerBlock");
      return languageService != null && languageService.Protection == ProtectionMode.Protected && !languageService.IsUnlocked;
    }

    /// <summary>
    /// Loads the service by its registered name; the cast throws if the loaded object is not an
    /// IBlockService.
    /// </summary>
    internal IBlockService GetBlockService()
    {
      return (IBlockService) this.WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.BlockService");
    }

    /// <summary>
    /// The ident manager registration is disposed when the using block ends, and NoEvent is passed
    /// so the check raises no events. The results stay on the row in IdentCheckResults. A null
    /// result list yields false.
    /// </summary>
    private bool CheckIdentResults(IIECPLObject blockBl)
    {
      bool needsCompiling = false;
      using (blockBl.IdentManager.Register(IdentManagerRegisterMode.NoEvent))
      {
        this.IdentCheckResults = blockBl.IdentManager.CheckIdents();
        if (this.IdentCheckResults != null)
        {
          foreach (IdentCheckResult identCheckResult in (IEnumerable<IdentCheckResult>) this.IdentCheckResults)
          {
            // A masked value not above Undefined is treated as that bit being absent. Results
            // carrying CheckOk or any of the listed exemption bits are skipped entirely.
            if ((identCheckResult.IdentState & IdentStates.CheckOk) <= IdentStates.Undefined && (identCheckResult.IdentState & IdentStates.UndetectableIdent) <= IdentStates.Undefined && (identCheckResult.IdentState & IdentStates.HighPerfUDTFromExternalSource) <= IdentStates.Undefined && (identCheckResult.IdentState & IdentStates.MfbUdtIdent) <= IdentStates.Undefined && (identCheckResult.IdentState & IdentStates.ScalarStringNotSupported) <= IdentStates.Undefined)
            {
              // This is exact equality, not a bit test, so IdentDefault combined with other bits
              // does not set the flag.
              if (identCheckResult.IdentState == IdentStates.IdentDefault)
                this.DirtyFlag = IdentStates.IdentDefault;
              // On classic PLCs, unknown-element results whose locations are all timer in or
              // in-out parameters are ignored. An empty location list also passes All and is
              // ignored.
              if ((identCheckResult.IdentState & IdentStates.TCUnknownDataElements) > IdentStates.Undefined && blockBl.PLC.IsClassicPLC && System.Linq.Enumerable.All<CrossRefLocation>(blockBl.IdentManager.Get(identCheckResult.RefId).Locations, (Func<CrossRefLocation, bool>) (loc => loc.AccessKind == CrossRefAccessKind.InparTimer || loc.AccessKind == CrossRefAccessKind.InoutparTimer)))
                continue;
              // Any remaining result without the IdentOk bit makes the block need compiling. The
              // loop still continues, so DirtyFlag can be set by later results.
              if ((identCheckResult.IdentState & IdentStates.IdentOk) == IdentStates.Undefined)
              {
                needsCompiling = true;
                continue;
              }
              continue;
            }
            continue;
          }
        }
      }
      return needsCompiling;
    }
  }
}
