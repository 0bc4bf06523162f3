/*
 * Wraps one stored block-interface part, a core object with its IInterfacePartData attribute set,
 * and the static CreateInstance factory picks the concrete part class from the part kind and the
 * storage context. Each instance keeps a dirty flag and a small undo-history counter. Dirtying a
 * part registers it with the storage manager, and Flush or Save hands the write to the DoFlush
 * override. WriteIFR serializes a part and, through WriteSubParts, its children into a "Part"
 * element: attributes first, then optional tracking data, the raw payload and sub-parts.
 * RegenerateFromIFR reads that format back into core objects, reusing existing version elements,
 * library parts and linked blocks where it finds them and creating new ones otherwise. The reader
 * falls back to the same defaults the writer passes, for example 50 and 8 for the id counters and
 * 20 for MaxUID.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage;

/// <summary>
/// Concrete parts implement Load and may override DoFlush, RefreshCoreObject and WriteSubParts; the
/// static members handle construction and IFR regeneration and need no instance.
/// </summary>
internal abstract class XmlPartBase : IXmlPartBase
{
    private readonly IStorageManager m_StorageManager;
    private readonly InterfacePartKind m_Kind;
    /// <summary>
    /// Set to -1 when the part is built straight from a core object; other constructors take an
    /// explicit id.
    /// </summary>
    private readonly int m_ID;
    /// <summary>
    /// A null core object makes the part virtual: IsVirtual is true, Flags is 0 and WriteIFR emits
    /// only an empty "Part" element.
    /// </summary>
    private ICoreObject m_CoreObject;
    /// <summary>
    /// Filled lazily by PartData and cleared whenever the core object is replaced, so it never
    /// belongs to an earlier core object.
    /// </summary>
    private IInterfacePartData m_PartData;
    private bool m_Dirty;
    /// <summary>
    /// Holds 0 only until the first IncrementUndoHistory call and then cycles through 1 to 63.
    /// </summary>
    private short m_UndoHistoryVersion;

    public abstract void Load(bool force = false);

    /// <summary>
    /// Returns null when the core object carries no IInterfacePartData or is of kind Virtual, and
    /// throws ArgumentException for OriginalValues and for unlisted kinds. rootPart and
    /// subPartIndex only matter for structure, section, values and UDA parts, and isIDB only
    /// changes the Datatype case.
    /// </summary>
    public static IXmlPartBase CreateInstance(IStorageManager manager, ICoreObject part, IXmlPartRoot rootPart = null, int subPartIndex = -1, bool isIDB = false)
    {
        IInterfacePartData data = part.TryGetAttributeSet<IInterfacePartData>();
        if(data == null)
            return null;

        switch(data.Kind)
        {
            case InterfacePartKind.Datatype:
              // With isIDB a Datatype part is wrapped as a DB part, so the same stored kind yields
              // XmlDBPart in an instance-DB context and XmlDatatypePart otherwise.
              return isIDB ? (IXmlPartBase)new XmlDBPart(manager, data) : new XmlDatatypePart(manager, data);
            case InterfacePartKind.StaticInterface:
            case InterfacePartKind.Libblock:
                return new XmlBlockPart(manager, data);
            case InterfacePartKind.InstanceDB:
                return new XmlDBPart(manager, data);
            case InterfacePartKind.Structure:
                // Structure parts are addressed through their storage root and their index among
                // its sub-parts.
                return new XmlStructurePart(rootPart, data, subPartIndex);
            case InterfacePartKind.Section:
            case InterfacePartKind.Input:
            case InterfacePartKind.Output:
            case InterfacePartKind.InOut:
            case InterfacePartKind.Static:
            case InterfacePartKind.Temp:
            case InterfacePartKind.StructureRoot:
                return new XmlSectionPart(rootPart, data, subPartIndex);
            case InterfacePartKind.Values:
                return CreateValuePart(manager, data, rootPart);
            case InterfacePartKind.UDAs:
                return new UDAsExtensionPart(manager, part) { StorageRootPart = rootPart };
            case InterfacePartKind.Virtual:
                return null;
            case InterfacePartKind.OriginalValues:
                // When IFR is read back, CreatePart turns OriginalValues into Values, so stored
                // parts carry only the Values kind.
                throw new ArgumentException("Kind.OriginalValues must not exist in the persistence.");
            default:
                throw new ArgumentException("Part with unknown InterfacePartKind");
        }
    }

    /// <summary>
    /// The class is chosen in a fixed order: a values part that is itself a version root gives
    /// ValuesExtensionPart, a shadow storage manager gives OriginalValuesExtensionPart with no root
    /// set, and otherwise instance DBs and values parts not used by the block's own root part give
    /// OriginalValuesExtensionPart, and all others give ValuesExtensionPart.
    /// </summary>
    private static XmlPartBase CreateValuePart(IStorageManager manager, IInterfacePartData valuePartData, IXmlPartRoot rootPart)
    {
        ICoreObject valuePartCoreObject = valuePartData.CoreObject;
        if (valuePartCoreObject.IsExactTypeOf(InterfaceVersionRootData.TypeId))
            return new ValuesExtensionPart(manager, valuePartCoreObject) { StorageRootPart = rootPart };

        // this is a shadow
        if (manager is StorageManagerShadow)
            return new OriginalValuesExtensionPart(manager, valuePartCoreObject);

        // A values part counts as belonging to this block only if the block's current root part is
        // among the versions that use it; an instance DB always takes the original-values path,
        // whatever the links say.
        bool isOnlineDB = manager.Declaration.IsInstanceDB
                             || !IsBelowRoot(manager.Block.GetRootPart(), valuePartCoreObject);
            
        return isOnlineDB
            ? new OriginalValuesExtensionPart(manager, valuePartCoreObject) { StorageRootPart = rootPart }
            : new ValuesExtensionPart(manager, valuePartCoreObject) { StorageRootPart = rootPart };
    }

    /// <summary>
    /// Fetches a copy of the values part's UsedByVersions links, disposes it at once and compares
    /// by object id, so the answer is true only when the root's id is in that set.
    /// </summary>
    private static bool IsBelowRoot(ICoreObject root, ICoreObject extensionPart)
    {
        using (ICoreObjectCollection vers = extensionPart.GetLinkedObjects(InterfacePartData.UsedByVersions, GetLinkedObjectsFlags.ReturnCopy))
        {
            if (vers.Contains(root.Id))
                return true;
        }
        return false;
    }

    internal short UndoHistoryVersion
    {
        get { return m_UndoHistoryVersion; }
        set { m_UndoHistoryVersion = value; }
    }

    /// <summary>
    /// Creates the part without a core object, so it is virtual until PartCoreObject is assigned.
    /// </summary>
    protected XmlPartBase(IStorageManager storageManager, InterfacePartKind kind, int id)
    {
        if (storageManager == null)
            throw new ArgumentNullException("storageManager");

        m_StorageManager = storageManager;
        m_Kind = kind;
        m_ID = id;
    }

    /// <summary>
    /// Both arguments are required; this form has no explicit id and starts with no cached part
    /// data, which PartData reads on first use.
    /// </summary>
    protected XmlPartBase(IStorageManager storageManager, ICoreObject part, InterfacePartKind kind)
    {
        if (part == null)
            throw new ArgumentNullException("part");
        if (storageManager == null)
            throw new ArgumentNullException("storageManager");

        m_StorageManager = storageManager;
        m_CoreObject = part;
        m_Kind = kind;
        m_ID = -1;
    }

    /// <summary>
    /// Passing the default kind SubClass means "take the kind from partData". Null partData is
    /// allowed only together with kind Virtual; with SubClass a null partData already fails the
    /// first check.
    /// </summary>
    protected XmlPartBase(IStorageManager storageManager, IInterfacePartData partData, int id, InterfacePartKind kind = InterfacePartKind.SubClass)
    {
        if (partData == null && kind != InterfacePartKind.Virtual)
            throw new ArgumentNullException("partData");
        if (storageManager == null)
            throw new ArgumentNullException("storageManager");

        m_StorageManager = storageManager;
        m_PartData = partData;
        // A virtual part may come without part data, and then it has no core object either.
        m_CoreObject = partData?.CoreObject;
        // For example, new part data of kind Input and kind SubClass give m_Kind Input, while an
        // explicit Virtual kind is kept as given.
        m_Kind = kind != InterfacePartKind.SubClass ? kind : partData.Kind;
        m_ID = id;
    }

    /// <summary>
    /// Builds a debugger string such as "Static - id=3 " followed by the core object id or a
    /// virtual or merged marker, then any non-zero flags and a dirty marker; it reads state only
    /// and changes nothing.
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder(m_Kind.ToString());
        sb.Append(" - id=");
        sb.Append(ID);
        sb.Append(" ");

        if (m_CoreObject == null)
            sb.Append(MergeXML ? "<merged>" : "<virtual>");
        else
        {
            sb.Append(m_CoreObject.Id);
            // The root of a merged tree owns the merged XML, so only a non-root part with MergeXML
            // gets the question-marked note.
            if (MergeXML && !(this is XmlPartRoot))
                sb.Append("  Merged??");
        }

        var flags = Flags;
        if (flags != 0)
            sb.Append("  " + flags);

        if (m_Dirty)
            sb.Append("  <DIRTY>");

        return sb.ToString();
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public InterfacePartKind Kind { get { return m_Kind; } }

    /// <summary>
    /// Virtual parts, and parts whose core object lacks part data, report no flags instead of
    /// throwing.
    /// </summary>
    public InterfacePartFlag Flags { get { return PartData != null ? PartData.Flags : 0; } }

    /// <summary>
    /// True only when every requested bit is set, so Has(0) is always true and a combined mask
    /// needs all its bits.
    /// </summary>
    public bool Has(InterfacePartFlag flags)
    {
        return (Flags & flags) == flags;
    }
    
    public string XMLBlob
    {
        get
        {
            return ModelHelper.GetXmlBlob(PartCoreObject);
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ICoreObject PartCoreObject
    {
        [DebuggerStepThrough]
        get { return m_CoreObject; }
        // Setting a new core object drops the cached part data so PartData re-reads it, then calls
        // RefreshCoreObject with true. ReplacePartCoreObject does the same but passes false, so
        // overrides can tell the two ways of replacement apart.
        set
        {
            m_CoreObject = value;
            m_PartData = null;
            RefreshCoreObject(true);
        }
    }

    public void ReplacePartCoreObject(ICoreObject newRoot)
    {
        m_CoreObject = newRoot;
        m_PartData = null;
        RefreshCoreObject(false);
    }

    /// <summary>
    /// Hook run after each core object replacement; the base does nothing.
    /// </summary>
    protected virtual void RefreshCoreObject(bool implicitlyReplaced)
    {
    }

    public bool IsVirtual
    {
       get { return m_CoreObject == null; }
    }
    
    /// <summary>
    /// When set, SetDirty on this part also dirties StorageRootPart, and FlushThisPart returns true
    /// only for that root.
    /// </summary>
    public bool MergeXML { get; set; }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IInterfacePartData PartData
    {
        // Reads the attribute set once and caches it; with no core object it returns null and
        // caches nothing, so a later assigned core object is picked up.
        get
        {
            IInterfacePartData res = m_PartData;
            if (res == null)
            {
                if (PartCoreObject == null)
                  return null;

                return m_PartData = PartCoreObject.GetAttributeSet<IInterfacePartData>(false);
            }
            return res;
        }
    }

    /// <summary>
    /// Reads through PartData, so a virtual part, whose PartData is null, must not be asked for its
    /// CRC.
    /// </summary>
    public uint CRC
    {
        get { return PartData.PayloadCRC; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IXmlPartRoot StorageRootPart { get; protected set; }

    /// <summary>
    /// The getter fetches the attribute set from the core object on each call instead of using the
    /// cached m_PartData, and the setter stores the blob through the SavePayload extension.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal CoreXmlBlob Payload
    {
        get
        {
            IInterfacePartData partData = PartCoreObject.GetAttributeSet<IInterfacePartData>();
            return partData.Payload;
        }

        set
        {
            PartCoreObject.SavePayload(value);
        }
    }

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int ID	{ get { return m_ID; } }
	
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public virtual bool IsRootPart { get { return false; } }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IStorageManager StorageManager
    {
        [DebuggerStepThrough]
        get { return m_StorageManager; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IDeclaration Declaration
    {
        [DebuggerStepThrough]
        get { return m_StorageManager.Declaration; }
    }

    /// <summary>
    /// Fetched from the storage manager on every access rather than held in a field.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected StorageInOut StorageInOut
    {
        [DebuggerStepThrough]
        get { return m_StorageManager.GetStorageInOut(); }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsDirty
    {
        get { return m_Dirty; }
    }

    /// <summary>
    /// Returns true only when the flag actually changes, so a second SetDirty(true) does nothing.
    /// Only a change to dirty bumps the undo counter, registers the part with the storage manager
    /// and, for merged parts, dirties the root; clearing just resets the flag without flushing.
    /// </summary>
    public bool SetDirty(bool dirty = true)
    {
        if (m_Dirty == dirty)
            return false;

        m_Dirty = dirty;

        if(dirty)
        {
            IncrementUndoHistory();
            StorageManager.AddDirtyPart(this);
            // For the root of a merged tree StorageRootPart is the part itself; m_Dirty is already
            // true by then, so the nested call returns false at once and does not recurse.
            if (MergeXML)
                ((IXmlPartBase)StorageRootPart).SetDirty(true);
        }
            
        return true;
    }

    /// <summary>
    /// Wraps the counter in the range 1 to 63, for example 62 gives 63, and 63 gives 64 &amp; 0x3f
    /// = 0, which is then replaced by 1.
    /// </summary>
    private void IncrementUndoHistory()
    {
        // 0b111111 = 0x3f -> 63
        m_UndoHistoryVersion = (short)(((int)m_UndoHistoryVersion + 1) & 0x3f);
        if (m_UndoHistoryVersion == 0)
            m_UndoHistoryVersion = 1;
    }

    /// <summary>
    /// m_Dirty is cleared only after DoFlush returns, so a part whose DoFlush throws stays dirty
    /// and is written again on the next Flush.
    /// </summary>
    public void Flush()
    {
        if(m_Dirty)
        {
            DoFlush();
            m_Dirty = false;
        }
    }

    /// <summary>
    /// True for any part that is not merged and for the storage root itself; false for merged parts
    /// below the root.
    /// </summary>
    protected bool FlushThisPart()
    {
        return !MergeXML || this == StorageRootPart;
    }

    

    /// <summary>
    /// Unlike Flush it writes even when the part is clean. It raises m_Dirty first so DoFlush sees
    /// IsDirty as true, but it neither bumps the undo counter nor registers the part with the
    /// storage manager.
    /// </summary>
    public void Save()
    {
        m_Dirty = true;
        DoFlush();
        m_Dirty = false;
    }

    protected virtual void DoFlush()
    {
    }

    /// <summary>
    /// Clears the flag without flushing and without touching the undo counter or the manager's
    /// dirty list.
    /// </summary>
    protected void ResetDirtyFlag()
    {
        m_Dirty = false;
    }

    /// <summary>
    /// The base only drops the dirty flag, so nothing is flushed for a change made by undo.
    /// </summary>
    public virtual void ChangedDuringUndo()
    {
        m_Dirty = false;
    }

    public virtual void CreatedDuringUndo()
    {
    }

    /// <summary>
    /// Reports true only for parts that still have a core object; virtual parts return false.
    /// </summary>
    public virtual bool DeletedDuringUndo()
    {
        return ! IsVirtual;
    }

    /// <summary>
    /// Does nothing for a virtual part. Parts of the exact InterfacePartData type may be shared
    /// between versions, so they are deleted only when no other holder remains and otherwise merely
    /// unlinked from the version element; every other part type is deleted outright. In all
    /// non-virtual cases the part ends up virtual.
    /// </summary>
    public virtual void DeletePart(MemberID memberID, bool removeIdents)
    {
        if (PartCoreObject == null)
            return;
        
        if (PartCoreObject.IsExactTypeOf(InterfacePartData.TypeId))
        {
            // must be a shared part or autogenerated 
            ICoreObject versionElement;
            bool linkCountOne;
            if (Has(InterfacePartFlag.Autogenerated))
            {
                versionElement = StorageManager.Root.PartCoreObject;
                linkCountOne = PartCoreObject.GetLinkCount(InterfaceVersionRootData.UsedByVersions) == 1;
            }
            else
            {
                versionElement = VersionElementWorkflowHandler.Instance.GetFreeVersionElement(StorageManager, this, false);
                // For other shared parts a null free version element from the workflow handler is
                // treated like a single user, so the part is deleted; otherwise the link from that
                // element is removed.
                linkCountOne = versionElement == null;
            }
            
            if (linkCountOne)
            {
                PartCoreObject.Delete(); // deregistered automatically
            }
            else
            {
                // only remove link, shared part continues to live
                versionElement.RemoveLink(InterfaceVersionRootData.UsedParts, PartCoreObject);
            }
        }
        else
        {
            PartCoreObject.Delete(); // deregistered automatically
        }

        // Goes through the property setter, so the cached part data is dropped and
        // RefreshCoreObject(true) runs as well.
        PartCoreObject = null;
    }

    /// <summary>
    /// A virtual part becomes an empty "Part" element, which RegenerateSubParts skips because it
    /// has no Kind attribute while still counting its index. All attributes are written before any
    /// child element, as XmlWriter requires, and then come tracking data, Payload and the sub-parts
    /// from WriteSubParts.
    /// </summary>
    public void WriteIFR(XmlWriter xw, ICoreObject target, char[] buffer = null, bool isRoot = true)
    {
        if(IsVirtual)
        {
            xw.WriteElementString("Part", string.Empty);
            return;
        }

        xw.WriteStartElement("Part");
        IInterfacePartData partData = WritePartAttributes(xw);
        XmlPartRoot root = WriteRootAttributes(xw, isRoot);
        WriteOffsetAttributes(xw, partData);
        if(root != null)
        {
            // autogen installments have no TrackingGuid and no Instance creates a new Guid on compile/installment
            if(!isRoot || !Declaration.IsInstanceDB)
            {
                if (isRoot)
                    Declaration.StorageManager.TrackingGuidManager?.RefreshTrackingGuid();

                TrackingGuidManager.WriteToXml(xw, root.VersionData);
            }
        }
        
        // The buffer is created once at the top level and handed down to the sub-parts, so the
        // whole tree shares one 2048-char buffer.
        if (buffer == null)
            buffer = new char[2048];
        WritePayload(xw, partData.Payload, buffer);

        WriteSubParts(xw, target, isRoot, buffer);

        xw.WriteEndElement(); // "Part"
    }

    /// <summary>
    /// Copies the stored payload text into the element in buffer-sized chunks with WriteRaw, so it
    /// is inserted unescaped and must already be well-formed XML. An empty payload still yields an
    /// empty Payload element, which RegeneratePart reads back without overwriting the stored
    /// payload.
    /// </summary>
    protected static void WritePayload(XmlWriter xw, CoreXmlBlob payload, char[] buffer)
    {
        xw.WriteStartElement("Payload");
        // empty payload may be expected in following installment
        if (payload.Length != 0)
        {
            using StreamReader reader = new StreamReader(payload.GetStream(BlobMode.Read));
            int n;
            while((n = reader.ReadBlock(buffer, 0, buffer.Length)) > 0)
                xw.WriteRaw(buffer, 0, n);
        }
        xw.WriteEndElement(); // Payload
    }

    /// <summary>
    /// Version roots write their version element name and number, context and state as hex, and
    /// then either MaxUID at top level or the block name plus five modification timestamps when
    /// nested; UpdateRootPart reads the same split by isRoot. Other parts write their name as
    /// "Info", and a top-level values part also writes its source root name, MaxUID, masked state
    /// and HasNamespace.
    /// </summary>
    private XmlPartRoot WriteRootAttributes(XmlWriter xw, bool isRoot)
    {
        ICoreAttributes attributes = PartCoreObject.GetCoreAttributes();

        XmlPartRoot root = this as XmlPartRoot;
        if (root != null)
        {
            xw.WriteAttribute("VersionElement", attributes.Name);
            xw.WriteAttribute("VersionNo", attributes.Version);

            IInterfaceVersionData versionData = InterfaceModelHelper.GetRootData(PartCoreObject);

            xw.WriteHexAttribute("BlockContext2", (uint)versionData.Context);
            xw.WriteHexAttribute("State", (uint)versionData.State);

            if (isRoot)
            {
                xw.WriteAttribute("MaxUID", root.VersionData.HighestIdentUId, 20);
            }
            else
            {
                // needed on recompile
                xw.WriteAttribute("Block", versionData.BlockName);

                xw.WriteAttribute("InterfaceModified", versionData.InterfaceModified);
                xw.WriteAttribute("StructureModified", versionData.StructureModified);
                xw.WriteAttribute("ParameterModified", versionData.ParameterModified);
                xw.WriteAttribute("OMSpTypeModified", versionData.OMSpTypeModified);
                xw.WriteAttribute("OffsetModified", versionData.OffsetModified);
            }

            xw.WriteAttribute("HasNamespace", versionData.HasNamespace);
            xw.WriteHexAttribute("BlockRID", versionData.BlockRID);
            xw.WriteAttribute("SetPointCount", (int)versionData.SetPointCount, 0);
            xw.WriteAttribute("SubTypeVersionCC", (int)versionData.SubTypeVersionChangeCount, 0);
            xw.WriteAttribute("MemberDeletedCC", (int)versionData.MemberDeletedChangeCounter, 0);
            xw.WriteAttribute("VolSize", versionData.VolatileAreaSize, 0u);
            xw.WriteAttribute("TComSize", versionData.TComSize, 0u);

            // Model2000 is left out because UpdateRootPart falls back to it when "Model" is
            // missing.
            if (versionData.Version != InterfacePartVersion.Model2000)
                xw.WriteAttribute("Model", EnumConverter.ToString(versionData.Version));
        }
        else
        {
            xw.WriteAttribute("Info", attributes.Name);

            if (isRoot && this is ValuesExtensionPart)
            {
                ICoreObject rootCoreObject = Declaration.RootPart.PartCoreObject;
                xw.WriteAttribute("Source", rootCoreObject.GetName());

                IInterfaceVersionData versionData = InterfaceModelHelper.GetRootData(PartCoreObject);
                xw.WriteAttribute("MaxUID", versionData.HighestIdentUId, 20);

                // Only these three compile-state bits are written; if none is set in the
                // declaration's compile state, the State attribute is left out entirely.
                const InterfaceState flags2012 =
                    InterfaceState.Compiled |
                    InterfaceState.TemplateModified |
                    InterfaceState.Compiling;
                InterfaceState onlineDBFlags = ((Declaration)Declaration).CompileState & flags2012;
                if (onlineDBFlags != 0)
                {
                    xw.WriteHexAttribute("State", (uint)onlineDBFlags);
                }
                xw.WriteAttribute("HasNamespace", versionData.HasNamespace);
            }
        }

        return root;
    }

    /// <summary>
    /// Offset data is written only for structural parts, while "Flags" is written for every part;
    /// RegeneratePartAttributes reads offset data back for all parts except values parts that are
    /// version roots, using defaults such as 0x10 for TypeFlags and 1 for StructDepth and
    /// PathLength.
    /// </summary>
    private void WriteOffsetAttributes(XmlWriter xw, IInterfacePartData partData)
    {
        var structural = this as XmlStructuralPartBase;
        if(structural != null)
        {
            OffsetInfo offsetInfo = partData.OffsetInfo;
            xw.WriteHexAttribute("TypeFlags", offsetInfo.Flags, 0x10);
            xw.WriteAttribute("StdSize", offsetInfo.StandardSize);
            xw.WriteAttribute("OptSize", offsetInfo.OptimizedSize);
            xw.WriteHexAttribute("OffsetCRC", offsetInfo.OffsetCRC);
            xw.WriteAttribute("StructDepth", (int)structural.StructDepth, 1);
            xw.WriteAttribute("PathLength", (int)structural.PathLength, 1);
            xw.WriteAttribute("SlotPtr", (int)offsetInfo.SlotPointerCount);
        }

        xw.WriteAttribute("Flags", (uint) partData.Flags);
    }

    /// <summary>
    /// Writes kind, member counters and CRC and returns the part data so WriteIFR can reuse it for
    /// offsets and payload; the defaults 50 and 8 for the id maxima match those in
    /// RegeneratePartAttributes.
    /// </summary>
    private IInterfacePartData WritePartAttributes(XmlWriter xw)
    {
        xw.WriteAttribute("Kind", EnumConverter.ToString(Kind));
        IInterfacePartData partData = PartData;
        var cnt = partData.Counter;
        xw.WriteAttribute("Count", cnt.MemberCount);
        xw.WriteAttribute("UserHidden", (int)cnt.UserHiddenCount);
        xw.WriteAttribute("AtMember", (int)cnt.AtMemberCount);
        xw.WriteAttribute("MaxInternalId", cnt.HighestAssignedInternalId, 50u);
        xw.WriteAttribute("MaxLocalId", cnt.HighestAssignedLocalId, 8u);
        xw.WriteAttribute("CRC", CRC);
        return partData;
    }

    /// <summary>
    /// Hook for container parts to write their children inside the open "Part" element; insideRoot
    /// is false when the children belong to a nested root.
    /// </summary>
    protected virtual void WriteSubParts(XmlWriter xw, ICoreObject target, bool insideRoot, char[] buffer)
    {
    }

    /// <summary>
    /// Acts only when the core object is exactly a version root. It wraps the same part data in a
    /// temporary XmlDBPart and writes that part's sub-parts as nested content.
    /// </summary>
    protected void WriteIDBSubParts(XmlWriter xw, ICoreObject target, char[] buffer)
    {
        if(!PartCoreObject.IsExactTypeOf(InterfaceVersionRootData.TypeId))
            return;

        XmlDBPart virtualPart = new XmlDBPart(StorageManager, PartData);
        virtualPart.WriteSubParts(xw, target, false, buffer);
    }
    
    /// <summary>
    /// Expects the reader on a "Part" element. When CreatePart reports that an existing root was
    /// reused, the element's content is skipped and the reused object is returned unchanged;
    /// otherwise its attributes and children are applied to the part.
    /// </summary>
    public static ICoreObject RegenerateFromIFR(IDeclaration decl, XmlReader reader, bool isRoot = true, ICoreObject valuesIdbRootPart = null)
    {
        ICoreObject part;
        if (CreatePart(decl, reader, isRoot, valuesIdbRootPart, out part))
            RegeneratePart(decl, part, reader, valuesIdbRootPart);
        else
            reader.Skip();

        return part;
    }

    /// <summary>
    /// The kind comes from the "Kind" attribute, defaulting to SubClass. A top-level Values element
    /// needs a non-null valuesIdbRootPart, which is returned as the part after its HasNamespace is
    /// updated; any other non-root kind is created by the part factory under the "Info" name.
    /// </summary>
    private static bool CreatePart(IDeclaration decl, XmlReader reader, bool isRoot, ICoreObject valuesIdbRootPart, out ICoreObject part)
    {
        InterfacePartKind kind = reader.ParseEnum("Kind", InterfacePartKind.SubClass);
        switch (kind)
        {
            case InterfacePartKind.Datatype:
            case InterfacePartKind.StaticInterface:
            case InterfacePartKind.InstanceDB:
                if (!CreateRootPart(decl, reader, isRoot, valuesIdbRootPart, out part, kind))
                    return false;
                break;
            case InterfacePartKind.Values when isRoot:
                var versionData = valuesIdbRootPart.GetRootData();
                versionData.HasNamespace = reader.ParseBoolAttribute("HasNamespace", false);
                part = valuesIdbRootPart;
                return true;
            default:
                if (kind == InterfacePartKind.OriginalValues)
                    kind = InterfacePartKind.Values;

                part = XmlPartFactory.Instance.CreatePart(decl.StorageManager, kind, false, reader.ParseStringAttribute("Info"));
                break;
        }
        return true;
    }

    /// <summary>
    /// Throws when "VersionElement" is missing. Nested roots and names beginning with "_" are
    /// marked locked. Offline, a top-level root of a non-type block may reuse the block's existing
    /// element (returning false after refreshing MaxUID), and a nested root may reuse a version
    /// element of the linked external block; otherwise a root is found or created and filled from
    /// the attributes, and true is returned.
    /// </summary>
    private static bool CreateRootPart(IDeclaration decl, XmlReader reader, bool isRoot, ICoreObject valuesIdbRootPart, out ICoreObject rootPart, InterfacePartKind kind)
    {
        string blockName = reader.ParseStringAttribute("Block");
        string versionElementName = reader.ParseStringAttribute("VersionElement");
        if (versionElementName.IsEmpty())
            throw new BlockInterfaceException(decl + ": missing VersionElement info in IFR. IFR too old?");

        // For example, a top-level element named "_V1" is locked while one named "V1" is not; any
        // nested root is always locked.
        bool isLocked = !isRoot || versionElementName.StartsWith("_");

        // when reusing root part take care of ObjectId (on rename)
        ICoreObject externalBlock = null;

        if(decl.IsScopeOffline)
        {
            if (isRoot)
            {
                // object id must already available for DB interface updates
                blockName = decl.Name; // overwritten by update anyway

                //  never reuse for LibTypeRewrite because name and hierarchy matters
                if(decl.BlockTypeFamily != BlockTypeFamily.Type)
                {
                    if(ReuseExistingRootPart(decl, out rootPart, versionElementName))
                    {
                        UpdateHighestIdentUid(reader, rootPart);
                        return false;
                    }
                    if(isLocked)
                        externalBlock = decl.CoreObject;
                }
            }
            else
            {
                BlockClass blockClass = kind.ToBlockClass();
                // The nested root belongs to another block, which is looked up by the "Block" name
                // and the block class derived from the part kind; a TRef result is not used for
                // reuse.
                externalBlock = decl.Target.FindOrCreateLinkTarget(blockName, blockClass, false);
                if (externalBlock != null && !externalBlock.IsTRef)
                {
                    if (ReuseExternalRoot(externalBlock, versionElementName, out rootPart, reader, valuesIdbRootPart))
                        return false;
                }
            }
        }

        rootPart = GetRootPart(decl, isRoot, kind, versionElementName);

        UpdateRootPart(decl, reader, isRoot, valuesIdbRootPart, rootPart, versionElementName, isLocked, blockName, externalBlock);
        
        return true;
    }

    private static void UpdateHighestIdentUid(XmlReader reader, ICoreObject rootPart)
    {
        IInterfaceVersionData value = rootPart.GetRootData();
        value.HighestIdentUId = GetHighestUId(reader);
    }

    /// <summary>
    /// At top level an existing version element with the same name is reused and cleared by
    /// PrepareExistingVersionElement; nested roots and unmatched names always get a new root from
    /// the factory.
    /// </summary>
    private static ICoreObject GetRootPart(IDeclaration decl, bool isRoot, InterfacePartKind kind, string versionElementName)
    {
        ICoreObject rootPart;
        if (isRoot && ReuseExistingVersionElement(decl.CoreObject, versionElementName, out rootPart))
            PrepareExistingVersionElement(decl, rootPart);
        else
            rootPart = XmlPartFactory.Instance.CreateRoot(decl.StorageManager, kind, isRoot);

        return rootPart;
    }

    /// <summary>
    /// Copies the root attributes into the core attributes and version data. BlockRID, VolSize,
    /// TComSize and State fall back to 0, Model to Model2000, and the error store is always reset
    /// to an empty blob. A back link from the external block to the root is created only when such
    /// a block was found and the declaration is not a library block or IDB.
    /// </summary>
    private static void UpdateRootPart(
        IDeclaration decl,
        XmlReader reader,
        bool isRoot,
        ICoreObject valuesIdbRootPart,
        ICoreObject rootPart,
        string versionElementName,
        bool isLocked,
        string blockName,
        ICoreObject externalBlock)
    {
        RId2 blockRId = new RId2(reader.ParseHexAttribute("BlockRID", 0));

        ICoreAttributes coreAttributes = rootPart.GetCoreAttributes();
        coreAttributes.Name = versionElementName;
        coreAttributes.IsConstant = isLocked;
        coreAttributes.Version = reader.ParseStringAttribute("VersionNo");

        IInterfaceVersionData versionData = rootPart.GetRootData();

        var context = (InterfaceContext)(uint)reader.ParseHexAttribute("BlockContext2", (uint)0);
        // A missing or zero BlockContext2 keeps the current context and adds MultiFBT when the
        // block has a non-empty type object id.
        if(context == 0)
        {
            context = versionData.Context;
            if(decl.CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>().TypeObjectId != Guid.Empty)
                context |= InterfaceContext.MultiFBT;
        }
        versionData.Context = context;
        versionData.State = (InterfaceState)reader.ParseHexAttribute("State", 0);
        versionData.ErrorStore = new CoreXmlBlob();

        versionData.VolatileAreaSize = reader.ParseUIntAttribute("VolSize", 0);
        versionData.TComSize = reader.ParseUIntAttribute("TComSize", 0);

        versionData.BlockName = blockName;
        versionData.HasNamespace = reader.ParseBoolAttribute("HasNamespace", false);
        versionData.BlockRID = (uint)blockRId;
        versionData.Version = reader.ParseEnum("Model", InterfacePartVersion.Model2000);

        // A top-level root takes MaxUID from the reader and, when locked, copies its timestamps
        // from the block; a nested root passes MaxUID to the values IDB root, if any, and
        // overwrites each timestamp only when the parsed value has non-zero ticks.
        if (isRoot)
        {
            versionData.HighestIdentUId = GetHighestUId(reader);
            if (isLocked)
            {
                IIECPLTimeStamps timestamps = decl.BlockTimestamps;
                versionData.InterfaceModified = timestamps.InterfaceModified;
                versionData.StructureModified = timestamps.StructureModified;
                versionData.ParameterModified = timestamps.ParameterModified;
                versionData.OMSpTypeModified = timestamps.OMSpTypeModified;
                versionData.OffsetModified = timestamps.OffsetRelevantModified;
            }
        }
        else
        {
            if(valuesIdbRootPart != null)
                valuesIdbRootPart.GetRootData().HighestIdentUId = GetHighestUId(reader);

            DateTime timestamp = reader.ParseDateTimeAttribute("InterfaceModified");
            if (timestamp.Ticks != 0)
                versionData.InterfaceModified = timestamp;

            timestamp = reader.ParseDateTimeAttribute("StructureModified");
            if (timestamp.Ticks != 0)
                versionData.StructureModified = timestamp;

            timestamp = reader.ParseDateTimeAttribute("ParameterModified");
            if (timestamp.Ticks != 0)
                versionData.ParameterModified = timestamp;

            timestamp = reader.ParseDateTimeAttribute("OMSpTypeModified");
            if (timestamp.Ticks != 0)
                versionData.OMSpTypeModified = timestamp;

            timestamp = reader.ParseDateTimeAttribute("OffsetModified");
            if (timestamp.Ticks != 0)
                versionData.OffsetModified = timestamp;
        }

        versionData.SetPointCount = (ushort)reader.ParseIntAttribute("SetPointCount", 0, false);
        versionData.SubTypeVersionChangeCount = (ushort) reader.ParseIntAttribute("SubTypeVersionCC", 0, false);
        versionData.MemberDeletedChangeCounter = (ushort) reader.ParseIntAttribute("MemberDeletedCC", 0, false);

        // create back link if it was expected to be there
        if(externalBlock != null && !decl.IsLibraryBlockOrIDB)
        {
            externalBlock.SetBlockToVersionElementLink(rootPart);
            if(isRoot)
                externalBlock.UpdateSourceObjectId(rootPart);
        }
    }

    private static void PrepareExistingVersionElement(IDeclaration decl, ICoreObject rootPart)
    {
        // link existing root part
        decl.CoreObject.AddLink(BlockInterfaceBaseData.CurrentInterface, rootPart);

        rootPart.RemoveLinks(InterfaceVersionRootData.UsedTypeLibElements);

        // we're regenerating from XML, we need all parts to be here
        using (ICoreObjectCollection oldParts = rootPart.GetParts())
        {
            for (int i = 0; i < oldParts.Count; i++)
            {
                ICoreObject oldPart = oldParts[i];
                if (oldPart == null)
                    continue;

                // SubVersions are shared among versions but are never written to IFR
                // all else must be removed
                if (oldPart.IsExactTypeOf(InterfaceVersionRootData.TypeId))
                    rootPart.RemoveLink(InterfaceVersionRootData.UsedParts, oldPart);
                else
                {
                    switch (oldPart.GetPartKind())
                    {
                        case InterfacePartKind.Static:
                        case InterfacePartKind.StructureRoot:
                        case InterfacePartKind.Values:
                            break;
                        default:
                            if (!oldPart.Has(InterfacePartFlag.Autogenerated))
                                continue;
                            break;
                    }

                    if (oldPart.GetLinkCount(InterfaceVersionRootData.UsedByVersions) > 1)
                    {
                        // other versions use (an autogenerated) part of ours, we need them of course
                        rootPart.RemoveLink(InterfaceVersionRootData.UsedParts, oldPart);
                    }
                    else
                        oldPart.Delete();
                }
            }
        }
    }

    /// <summary>
    /// Returns the first version element whose name equals the given one with ordinary string
    /// equality, or false with a null root part.
    /// </summary>
    private static bool ReuseExistingVersionElement(ICoreObject block, string versionElementName, out ICoreObject rootPart)
    {
        foreach(ICoreObject existingRootPart in block.EnumerateAllVersionElements())
        {
            if(existingRootPart.GetName() == versionElementName)
            {
                rootPart = existingRootPart;
                return true;
            }
        }

        rootPart = null;
        return false;
    }

    /// <summary>
    /// The result is never below 20: a missing MaxUID parses as 0 and becomes 20, while 35 stays
    /// 35.
    /// </summary>
    private static int GetHighestUId(XmlReader reader)
    {
        int maxUId = reader.ParseIntAttribute("MaxUID", 0, false);
        return Math.Max(maxUId, 20);
    }

    /// <summary>
    /// Applies only to the Program block family; a found element is linked as the block's current
    /// interface before returning true.
    /// </summary>
    private static bool ReuseExistingRootPart(IDeclaration decl, out ICoreObject rootPart, string versionElementName)
    {
        if(decl.BlockTypeFamily != BlockTypeFamily.Program)
        {
            rootPart = null;
            return false;
        }

        // when renaming programs: try to reuse link instead, may have been changed by rename or copy
        ICoreObject block = decl.CoreObject;
        rootPart = GetVersionElement(block, versionElementName);
        if (rootPart == null)
            return false;

        block.AddLink(BlockInterfaceBaseData.CurrentInterface, rootPart);
        return true;
    }

    /// <summary>
    /// A found root from the external block is, when a values IDB root is given, added to that
    /// root's used parts, and the IDB state is then read from the same reader element.
    /// </summary>
    private static bool ReuseExternalRoot(ICoreObject externalBlock, string versionElementName, out ICoreObject externalRoot, XmlReader reader, ICoreObject valuesIdbRootPart)
    {
        externalRoot = GetVersionElement(externalBlock, versionElementName);
        if (externalRoot == null)
            return false;

        if (valuesIdbRootPart != null)
        {
            valuesIdbRootPart.AddLink(InterfaceVersionRootData.UsedParts, externalRoot);
            // otherwise state must be updated!
            RegenerateIDBValues(reader, valuesIdbRootPart);
        }
        return true;
    }

    /// <summary>
    /// Looks for a version element by name. If the block has any version elements but none matches,
    /// the result is null. Only a block without any version elements falls back to its library root
    /// part, and only if that part has the requested name.
    /// </summary>
    private static ICoreObject GetVersionElement(ICoreObject block, string versionElementName)
    {
        bool found = false;
        foreach (ICoreObject rootPart in block.EnumerateAllVersionElements())
        {
            if (rootPart.GetName() == versionElementName)
                return rootPart;
            found = true;
        }

        // for non-2000 versions: locked and favorite version part is always marked by link
        if (found)
            return null;

        ICoreObject libraryVersionElement = InterfaceModelHelper.GetLibraryRootPart(block);
        return libraryVersionElement?.GetName() == versionElementName ? libraryVersionElement : null;
    }

    /// <summary>
    /// Applies the counters and offsets first, then handles the children by name. When decl is
    /// null, as for IDB values regeneration, external references, references and sub-parts are
    /// skipped, and a Values child is handled only when a values IDB root is given.
    /// </summary>
    private static void RegeneratePart(IDeclaration decl, ICoreObject part, XmlReader reader, ICoreObject valuesIdbRootPart = null)
    {
        RegeneratePartAttributes(part, reader);

        // iterate over sub elements
        foreach (string element in reader.EnumerateSubElements())
        {
            switch (element)
            {
                case "Tracking":
                    TrackingGuidManager.ReadFromXml(reader, part.GetRootData());
                    break;
                case "Payload":
                    string payload = reader.ReadInnerXml();
                    // element may be empty
                    if (payload.IsNotEmpty())
                        part.SavePayload(payload);
                    break;
                case "Values":
                    if (valuesIdbRootPart != null)
                    {
                        valuesIdbRootPart.AddLink(InterfaceVersionRootData.UsedParts, part);
                        // state must be updated
                        RegenerateIDBValues(reader, valuesIdbRootPart);
                    }
                    break;
                case "ExternalReferences":
                    if (decl != null)
                    {
                        RegenerateExternals(decl, part, reader);
                        break;
                    }
                    // there are no ExternalReferences in virtual parts
                    reader.Skip();
                    break;
                case "References":
                    if (decl != null)
                    {
                        RegenerateReferences(decl, part, reader);
                        break;
                    }
                    // there are no ExternalResources in virtual parts
                    reader.Skip();
                    break;
                case "SubParts":
                    if (decl != null)
                    {
                        RegenerateSubParts(decl, part, reader);
                        break;
                    }
                    // there are no SubParts in payloaded parts
                    reader.Skip();
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Builds the counter from the same attributes WritePartAttributes emits, with matching
    /// defaults, for example MaxInternalId 50 and MaxLocalId 8 when missing.
    /// </summary>
    private static void RegeneratePartAttributes(ICoreObject part, XmlReader reader)
    {
        InterfaceCounter counter = new InterfaceCounter((ushort)reader.ParseIntAttribute("AtMember", 0, false),
            (uint)reader.ParseIntAttribute("MaxInternalId", 50, false),
            (uint)reader.ParseIntAttribute("MaxLocalId", 8, false),
            (uint)reader.ParseIntAttribute("Count", 0, false),
            (ushort)reader.ParseIntAttribute("UserHidden", 0, false));

        IInterfacePartData attrSet = part.GetAttributeSet<IInterfacePartData>();
        attrSet.Counter = counter;

        // Values parts that are version roots keep their current offset info and path length;
        // every other part takes them from the attributes.
        if (attrSet.Kind != InterfacePartKind.Values || !part.IsExactTypeOf(InterfaceVersionRootData.TypeId))
        {
            OffsetInfo offsetInfo = new OffsetInfo(
                reader.ParseHexAttribute("TypeFlags", 0x10),
                reader.ParseHexAttribute("OffsetCRC", 0),
                reader.ParseUIntAttribute("OptSize", 0),
                (ushort)reader.ParseIntAttribute("SlotPtr", 0, false),
                reader.ParseUIntAttribute("StdSize", 0),
                (ushort)reader.ParseIntAttribute("StructDepth", 1, false));
            attrSet.OffsetInfo = offsetInfo;
            attrSet.PathLength = (ushort)reader.ParseIntAttribute("PathLength", 1, false);
        }

        // A missing or zero "Flags" leaves the stored flags alone; a non-zero value is truncated
        // to its low byte before it is cast to the flag type.
        var flags = reader.ParseIntAttribute("Flags", 0, false);
        if (flags != 0)
            attrSet.Flags = (InterfacePartFlag)(byte)flags;
    }


    /// <summary>
    /// For each "External" element that has a SubPartIndex and no "LibElement", the named block is
    /// looked up and its version element named by "Version" is placed at that index; elements that
    /// don't resolve leave the slot as it is.
    /// </summary>
    private static void RegenerateExternals(IDeclaration decl, ICoreObject rootPart, XmlReader reader)
    {
        ICoreObject block = decl.Target;
        var nameService = block.GetCommonService<INameService>();

        // iterate over sub elements
        foreach (string element in reader.EnumerateSubElements())
        {
            if (element == "External")
            {
                // Int32.MaxValue marks a missing SubPartIndex, so elements without an index are
                // ignored.
                int subPartIndex = reader.ParseIntAttribute("SubPartIndex", Int32.MaxValue, false);
                if (subPartIndex != Int32.MaxValue && reader["LibElement"].IsEmpty()){
                    // no version preference specified
                    ICoreObject userRootPart = FindUserRootPart(nameService, reader["Name"], reader["Version"], block);
                    if (userRootPart != null)
                    {
                        rootPart.SetPartAt(subPartIndex, userRootPart, false);
                    }
                }
            }

            // Each child is skipped after reading its attributes, so the enumeration moves on
            // whether or not it was used.
            reader.Skip();
        }
    }

    /// <summary>
    /// Resolves each "Reference" offline in three steps: a library block whose version guid and
    /// part name both match "LibElement", then a name lookup, and finally a new link target with
    /// the stored block class. A block found this way is set as the referenced block at
    /// SubPartIndex.
    /// </summary>
    private static void RegenerateReferences(IDeclaration decl, ICoreObject rootPart, XmlReader reader)
    {
        ICoreObject block = decl.Target;
        var nameService = block.GetCommonService<INameService>();

        // iterate over sub elements
        foreach (string element in reader.EnumerateSubElements())
        {
            if (element == "Reference" && decl.IsScopeOffline) //online callees are handled in XmlCodeBlock by ReferencedBlockPath
            {
                int subPartIndex = reader.ParseIntAttribute("SubPartIndex", Int32.MaxValue, false);
                string name = reader["Name"];

                ICoreObject referencedBlock = null;
                if (decl.IsScopeOffline)
                {
                    LibBlockRef libRef = reader.ParseAttribute("LibElement", LibBlockRef.ParseReference, null);
                    if (libRef != null)
                    {
                        var libBlock = decl.StorageManager.GetLibraryTypeResolver().ResolveLibBlock(libRef, false, true);
                        if (libBlock != null)
                        {
                            if (libBlock.LibRef.VersionGuid == libRef.VersionGuid
                                && libBlock.LibRef.PartName == libRef.PartName)
                            {
                                referencedBlock = libBlock.Block.CoreObject;
                            }
                        }
                    }
                }

                if (referencedBlock == null)
                {
                    referencedBlock = FindBlock(nameService, name, block);
                    if (referencedBlock == null && decl.IsScopeOffline)
                    {
                        BlockClass blockClass = reader.ParseEnum("BlockClass", BlockClass.Undefined);
                        // Older IFR has no "BlockClass" and only an IsMultiFB flag, which selects
                        // one of the two privately instanced function block classes.
                        if (blockClass == BlockClass.Undefined)// legacy
                            blockClass = reader.ParseBoolAttribute("IsMultiFB", false) ? BlockClass.FunctionBlockPrivInstancedWithMulti : BlockClass.FunctionBlockPrivInstanced;

                        referencedBlock = InterfaceModelHelper.CreateLinkTarget(block, block.Context, name, blockClass);
                    }
                }

                // when regenerating library blocks the block may not be loaded yet!
                if (referencedBlock != null)
                    rootPart.SetReferencedBlockAt(subPartIndex, referencedBlock, false);
            }

            reader.Skip();
        }
    }

    /// <summary>
    /// Looks the name up among code blocks, user types and their online variants by their core Name
    /// attribute, and returns the first hit or null.
    /// </summary>
    private static ICoreObject FindBlock(INameService nameService, string name, ICoreObject target)
    {
        ICoreContext context = target.Context;
        IMetaInfo metaInfo = context.Meta;

        IObjectTypeInfo[] sequenceLinkTypes = new IObjectTypeInfo[]{
            metaInfo.GetObjectType(CodeBlockData.TypeId),
            metaInfo.GetObjectType(UserTypeData.TypeId),
            metaInfo.GetObjectType(OnlineCodeBlockData.TypeId),
            metaInfo.GetObjectType(OnlineUserTypeData.TypeId)
        };
        var coreAttributes = metaInfo.GetAttributeSet(typeof(ICoreAttributes).FullName);
        var nameAttribute = coreAttributes.Attributes["Name"];

        ICoreObject[] tmpNameHits = nameService.Lookup(context, target, nameAttribute, name, sequenceLinkTypes);
        ICoreObject referencedBlock = tmpNameHits.Length == 0 ? null : tmpNameHits[0];
        return referencedBlock;
    }

    /// <summary>
    /// Resolves the block by name first, then its version element by the given version name,
    /// following GetVersionElement's library fallback.
    /// </summary>
    private static ICoreObject FindUserRootPart(INameService nameService, string name, string version, ICoreObject target)
    {
        var block = FindBlock(nameService, name, target);
        return block != null ? GetVersionElement(block, version) : null;
    }

    /// <summary>
    /// partIndex counts only "Part" elements, empty ones included, so each regenerated part lands
    /// at the same sub-part index it was written from. Slots that already hold a part are kept and
    /// their XML skipped. Library parts are linked through RetrieveLibPart, UDAs always become
    /// virtual extension parts, and Values do so only when VirtualizeValuesPart allows it. All
    /// other parts are regenerated recursively as nested parts.
    /// </summary>
    private static void RegenerateSubParts(IDeclaration decl, ICoreObject rootPart, XmlReader reader)
    {
        // we have to align both trees, so we need all parts to be there
        // Note: non-empty parts not written on IFR generation (they'd be overwritten by blocks)
        using (ICoreObjectCollection existingParts = rootPart.GetParts())
        {
            int partIndex = -1;
            foreach (string element in reader.EnumerateSubElements())
            {
                if (element != "Part")
                {
                    reader.Skip();
                    continue;
                }

                ++partIndex;

                // For example, when the third "Part" element arrives and slot 2 is already filled,
                // the element is skipped and the existing part stays.
                if (partIndex < existingParts.Count && existingParts[partIndex] != null)
                {
                    // could happen if parts would be written even if not "VirtualizeValuesPart"
                    // getting part from link on IFR reading
                    reader.Skip();
                    continue;
                }

                // lib parts have to be handled separately to get the link part
                if (RetrieveLibPart(decl, rootPart, reader, partIndex))
                {
                    // setting parts at specific indices, including empty/virtual part
                    reader.Skip();
                    continue;
                }

                // empty sub-part (origpart read, copypart to write)
                string kind = reader["Kind"];
                // empty includes virtual (UDAs, Values or OriginalValues) part?
                // assume virtual and ignore/skip empty ones 
                if (kind.IsNotEmpty())
                {
                    switch (kind)
                    {
                        case "UDAs":
                            XmlPartRoot.RegenerateVirtualExtensionPart(reader, rootPart, kind);
                            continue;
                        case "Values":
                            if (XmlPartRoot.VirtualizeValuesPart(decl)) // also check for subpart
                            {
                                XmlPartRoot.RegenerateVirtualExtensionPart(reader, rootPart, kind);
                                continue;
                            }
                            break;
                    }
                    // Note for InterfacePartKind.Values:
                    // On MTP AssetInterface - both StorageDB and Instance - shall have empty values part.
                    // But not for the InstanceDB copy, hence copy part is to be created!
                    // And its parent data building block then refers to an explicit (empty) part 
                    // which must not be ignored in the copy/virtual block.

                    ICoreObject part = RegenerateFromIFR(decl, reader, false);
                    rootPart.SetPartAt(partIndex, part, false);
                }
                else
                    reader.Skip();
            }
        }
    }

    /// <summary>
    /// Returns false without a "LibElement", or when the library part cannot be found but the
    /// element has a Kind, so the caller rebuilds it from XML. With no Kind, a stub library root
    /// carrying the stored type guid is placed in the slot and the declaration is marked as having
    /// an invalid interface.
    /// </summary>
    private static bool RetrieveLibPart(IDeclaration decl, ICoreObject rootPart, XmlReader reader, int subPartIndex)
    {
        LibBlockRef libRef = reader.ParseAttribute("LibElement", LibBlockRef.ParseReference, null);
        if (libRef == null)
            return false;

        ICoreObject part = RetrieveLibPart(decl, libRef, reader["Block"]);
        if (part != null)
        {
            rootPart.SetPartAt(subPartIndex, part, false);
            return true;
        }

        if (reader["Kind"].IsNotEmpty())
            return false;

        // offline: insert a stub, will be substituted when compiling offline interface (CompileXmlRoot) 
        // 1. copy container with all the links so that it is updated while compiling
        // 2. allow for later modifications (by user)
        libRef = new LibBlockRef(libRef, new PlcLibElementTypeId(reader.ParseGuidAttribute("Type")));
        part = XmlPartFactory.Instance.CreateCrippledLibRootPart(decl.StorageManager, InterfacePartKind.StaticInterface, libRef);

        rootPart.SetPartAt(subPartIndex, part, false);

        // set state and - in case of ident reference - unlock
        ((IDeclarationBuilder)decl).Set(InterfaceState.InvalidInterface, true);
        if(decl.IsLibraryBlockOrIDB)
        {
            ICoreAttributes rootAttributes = rootPart.GetCoreAttributes();
            // For library blocks and IDBs, a root named with the "_BIVE:" prefix is renamed by
            // replacing its first character, for example "_BIVE:x" becomes "uBIVE:x", which drops
            // the leading underscore that CreateRootPart treats as locked.
            if (rootAttributes.Name.StartsWith("_BIVE:"))
                rootAttributes.Name = "u" + rootAttributes.Name.Substring(1);
        }

        return true;
    }

    /// <summary>
    /// Offline it first tries the resolved library block whose version guid and part name both
    /// match. Otherwise it looks for a block with the stored name and takes its root part, and
    /// failing that copies the library block's root part into the local library part container,
    /// throwing if the part names differ. Offline the result is returned directly.
    /// </summary>
    private static ICoreObject RetrieveLibPart(IDeclaration decl, LibBlockRef libRef, string libElementName)
    {
        ICoreObject libPart = null;

        if(decl.IsScopeOffline)
        {
            var libBlock = decl.StorageManager.GetLibraryTypeResolver().ResolveLibBlock(libRef, false, true);
            if (libBlock != null)
            {
                if (libBlock.LibRef.VersionGuid == libRef.VersionGuid
                    && libBlock.LibRef.PartName == libRef.PartName)
                {
                    libPart = libBlock.Block.CoreObject.GetRootPart();
                }
            }
        }

        if(libPart == null)
        {
            IIECPLObject res = decl.PLC.Lookup.FindBlockByName(null, libElementName, BlockClass.Undefined);

            IBlock createdLibBlock = res as IBlock;
            if (createdLibBlock != null)
                createdLibBlock.CanOpen(true);

            // called for online blocks too, when offline (in test) there is no association
            libPart = res?.CoreObject.GetRootPart();

            if(libPart == null)
            {
                // Note: must always be the containers of the local target (irrespective of library _variants_)
                
                ICoreObject source = null;
                ICoreObject libBlockObject = Utilities.LookupLibBlock((IDeclarationStorage)decl, (LookupCriteria)libRef)?.CoreObject;
                if (libBlockObject != null)
                {
                    source = libBlockObject.GetRootPart();
                    IInterfaceLibraryData libraryData = source.GetAttributeSet<IInterfaceLibraryData>();
                    if (libRef.PartName != libraryData.PartName)
                        throw new BlockInterfaceException(decl + ": got wrong part from library " + libRef);
                }
                if (source == null)
                    return null;

                ICoreObject dstContainer = InterfaceModelHelper.GetLibraryPartContainer(decl.CoreObject.Context, source.GetRootContext());
                libPart = dstContainer.CopyObject(source);
            }

            if(decl.IsScopeOffline)
                return libPart;

            // Online, a normal block gets a transient derived copy of the library root and
            // inherits the library block's invalid-interface state; a library block that is not an
            // instance DB instead links the found block to the part as its current library
            // interface.
            if(!decl.IsLibraryBlockOrIDB)
            {
                // Optimize when doing lots of loads or compiles, no new core object is created (when false reuse existing derived core object for parts).
                libPart = GetOrCreateTransientRoot(libPart);

                IDeclaration libDecl = (IDeclaration)createdLibBlock?.BlockInterface;
                if (libDecl != null && ((IDeclarationBuilder)libDecl).Has(InterfaceState.InvalidInterface))
                    ((IDeclarationBuilder)decl).Set(InterfaceState.InvalidInterface, true);
            }
            else if (!decl.IsInstanceDB && res != null)
            {
                res.CoreObject.AddLink(BlockInterfaceBaseData.CurrentLibraryInterface, libPart);
            }
        }
        return libPart;
    }

    /// <summary>
    /// Gets a transient/derived CoreObject for the <paramref name="source"/> object 
    /// and creates one if it doesn't exist yet.
    /// </summary>
    /// <remarks>
    /// The newly created transient object will be a core object copy of the source object, renamed to "online_"+source.Name. 
    /// </remarks>
    /// <returns> The existing or newly created derived and transient core object.</returns>
    public static ICoreObject GetOrCreateTransientRoot(ICoreObject source)
    {
        // An existing IsDerivedFrom link means the transient copy was made before, so repeated
        // loads or compiles reuse it instead of creating another object.
        ICoreObject dst = source.GetLinkedObject(CoreObject.IsDerivedFrom);
        if (dst == null)
        {
            var createParams = new CreateParams
            {
                MakeUnique = false,
                Transient = true,
                Initializer = GenerateInitializer(source)
            };
            ICoreObject container = source.Context.GetTypeLibPartContainer(InterfaceContext.TypeLibraryShared);

            dst = container.Context.CreateInstance(source.GetObjectType(), container, createParams);
            ICoreAttributes attributes = dst.GetCoreAttributes();
            attributes.Name = "online_" + attributes.Name;

            source.AddLink(CoreObject.IsDerivedFrom, dst); // needed to find on Detach

            // shared parts between versions (which were implicitly rebound to minimize memory consumption) 
            // must be resolved not only within a version but also between versions
            // that also takes care of "wrongly" bound autogenerated parts as for S7-1500 run-time versions reusing the labels of a FB
            using (ICoreObjectCollection sharedParts = source.GetParts())
            {
                // The copy takes over the source's used parts in the same order, so sub-part
                // indices in the copy match those in the source.
                foreach (ICoreObject part in sharedParts)
                {
                    if (part == null)
                    {
                        // ensure size is the same!
                        dst.AddLink(InterfaceVersionRootData.UsedParts, source);
                        dst.RemoveLink(InterfaceVersionRootData.UsedParts, source);
                    }
                    else
                        dst.AddLink(InterfaceVersionRootData.UsedParts, part);
                }
            }
        }
        return dst;
    }

    /// <summary>
    /// Copies attribute values from every generic attribute set into a nested dictionary keyed by
    /// the set's full name, leaving out constant attributes and those with relations, and dropping
    /// sets that end up empty. Attributes not described by the set info are copied as they are.
    /// </summary>
    private static IDictionary GenerateInitializer(ICoreObject sourceObject)
    {
        PEDictionary<string, PEDictionary<string, object>> initializer = new PEDictionary<string, PEDictionary<string, object>>();

        foreach (IAttributeSetInfo attrSetInfo in sourceObject.GetObjectType().AttributeSets)
        {
            IGenericAttributeSet attrSet = sourceObject.GetAttributeSet(attrSetInfo) as IGenericAttributeSet;
            if (attrSet == null || attrSet.Names.Count == 0)
                continue;

            PEDictionary<string, object> dict = new PEDictionary<string, object>(attrSet.Names.Count);

            IGenericAttributeSetEnumerator attrs = attrSet.GetEnumerator();
            attrs.Reset();
            while (attrs.MoveNext())
            {
                var attrInfo = attrSetInfo.Attributes[attrs.Name];
                // relation attributes must not be initialised
                if(attrInfo == null ||
                    (!attrInfo.IsConstant && (attrInfo.Relations == null || attrInfo.Relations.Count <= 0)))
                    dict.Add(attrs.Name, attrs.Value);
            }

            if (dict.Count > 0)
                initializer.Add(attrSetInfo.FullName, dict);
        }
        return initializer;
    }

    /// <summary>
    /// Returns the parsed "State" flags without storing them. An empty element only renames the
    /// values part from "VersionElement" and is skipped; otherwise each child "Part" is regenerated
    /// into the values part with no declaration, so references and sub-parts in it are ignored.
    /// </summary>
    public static InterfaceState RegenerateIDBValues(XmlReader reader, ICoreObject valuesPart)
    {
        var flags = (InterfaceState)reader.ParseHexAttribute("State", 0);

        if (reader.IsEmptyElement)
        {
            string versionElementName = reader.ParseStringAttribute("VersionElement");
            if (versionElementName.IsNotEmpty())
                valuesPart.SetName(versionElementName);
            reader.Skip();
            return flags;
        }

        foreach (string element in reader.EnumerateSubElements())
        {
            switch (element)
            {
                case "Part":
                    RegeneratePart(null, valuesPart, reader);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        return flags;
    }

    /// <summary>
    /// Unlike RegenerateIDBValues it stores State and MaxUID (at least 20) on the values part's
    /// root data, takes the name from "Info", and applies the current element itself rather than
    /// its "Part" children.
    /// </summary>
    public static InterfaceState RegenerateIDBValues2(XmlReader reader, ICoreObject valuesPart)
    {
        var versionData = valuesPart.GetRootData();
        var flags = (InterfaceState)reader.ParseHexAttribute("State", 0);
        versionData.State = flags;
        versionData.HighestIdentUId = GetHighestUId(reader);

        string versionElementName = reader.ParseStringAttribute("Info");
        if (versionElementName.IsNotEmpty())
            valuesPart.SetName(versionElementName);

        RegeneratePart(null, valuesPart, reader);
        return flags;
    }
}
