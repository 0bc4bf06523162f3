using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Defines the root BL wrapper object of a xml part.
    /// </summary>
    /// <remarks>
    /// This class hosts the top <see cref="ICoreObject"/>. Although
    /// most methods are public, they are only called during loading
    /// or storing when importing or exporting.
    /// </remarks>
    [DebuggerTypeProxy(typeof(XmlPartRootDebugView))]
    internal abstract class XmlPartRoot : XmlPartWithSubParts, IXmlPartRoot, ILineContainer, IVersionElement, IBusinessLogicObject, IBusinessLogicNotification, IServiceProvider, INamespaceInfo
    {
        /// <summary>Reset to null by Load and InitPart</summary>
        private RootInterfaceT m_Data;

        /// <summary>Reset to null by Load</summary>
        private IInterfaceVersionData m_VersionData;

        /// <summary>
        /// Cached lazily by ExternalTypeInstanceManager. PrepareRead clears it, and
        /// SetExternalsManager or ProvideDefaultManager can install it beforehand.
        /// </summary>
        private IExternalTypeInstanceManager m_ExternalTypeInstanceManager;

        private IExternalTypeReferenceManager m_ExternalTypeReferenceManager;

        private INamedValueTypeManager m_NamedValueTypeInstanceManager;

        private LibBlockRef m_LibPartRef;

        private StructuralConstantManager m_StructuralConstantManager;

        private PEDictionary<System.Type, XmlExtensionPart> m_ExtensionParts;

        /// <summary>
        /// Temporay data that should not be persisted
        /// </summary>
        /// <remarks>
        /// key: member id and name of string uniquely identifying a part of the model,
        /// value: the respective data, must only be: bool, byte, sbyte, short, ushort, int, uint, long, ulong, float, double, string, IInterfaceModelCoreObject;
        ///    anything else will raise an exception during save
        /// </remarks>
        private PEDictionary<string, object> m_Payload;

        private InterfaceContext m_BlockType;

        /// <summary>
        /// Called before the root is stored.
        /// </summary>
        protected abstract void DoBeforeFlush();

        /// <summary>Supported ExtensionParts</summary>
        public PEDictionary<System.Type, XmlExtensionPart> ExtensionParts
        {
            get
            {
                if (m_ExtensionParts != null)
                {
                    return m_ExtensionParts;
                }
                // Sub parts must be loaded before the cache is built. The dictionary is built once
                // and afterwards kept current by AddPart and the creation methods.
                LoadSubParts();
                m_ExtensionParts = new PEDictionary<System.Type, XmlExtensionPart>();
                foreach (XmlExtensionPart part in SubParts.OfType<XmlExtensionPart>())
                {
                    // Add throws on a duplicate extension type, so at most one loaded sub part per
                    // extension type is allowed.
                    m_ExtensionParts.Add(part.GetExtensionPartType(), part);
                }

                return m_ExtensionParts;
            }
        }

        /// <summary>
        /// Versionsdaten des eigentlichen Root-Objekts im Backend.
        /// </summary>
        public IInterfaceVersionData VersionData
        {
            get
            {
                return m_VersionData ??
                       (m_VersionData = InterfaceModelHelper.GetRootData(this.StorageRootPart.PartCoreObject));
            }
        }

        /// <summary>
        /// The root core object context.
        /// </summary>
        /// <remarks>
        /// If the block is accessed from a (shadow) storage manager,
        /// the context is copied from the member context which has
        /// a proper import qualifier.
        /// See <see cref="MemberContextShadow"/>.
        /// </remarks>
        public InterfaceContext InterfaceContext
        {
            get
            {
                var mcs = this.MemberContext as MemberContextShadow;
                // Shadow members carry their own context with the import qualifier. Everything
                // else reads it from the stored version data.
                return mcs == null ? this.VersionData.Context : mcs.InterfaceContext;
            }
        }

        /// <summary>
        /// Determines if an interface has an interface context
        /// </summary>
        /// <param name="context">context to check</param>
        /// <returns>true if the block has the interface context</returns>
        public bool Has(InterfaceContext context)
        {
            return InterfaceContext.Has(context);
        }

        /// <summary>
        /// True when block is from lib.
        /// </summary>
        public bool IsFromLib
        {
            get
            {
                return Has(InterfaceContext.IsFromLib);
            }
        }

        /// <summary>
        /// Block type used to retrieved context specific xml parts to infuence the current logic state.
        /// </summary>
        /// <remarks>
        /// Note that this does not affect the offset logic as the latter has to be reproduceable from the bil.
        /// </remarks>
        public InterfaceContext BlockType
        {
            get
            {
                // default(InterfaceContext) is the "not computed" marker. If GetBlockType returns
                // that value, it is recomputed on every access.
                if (m_BlockType == default(InterfaceContext))
                {
                    m_BlockType = InterfaceModelHelper.GetBlockType(this.InterfaceContext);
                }
                return m_BlockType;
            }
        }

        /// <summary>
        /// Resets adb cached structures
        /// </summary>
        protected override void RefreshCoreObject(bool implicitlyReplaced)
        {
            // shadow part may not replace core object!
            if (implicitlyReplaced && StorageManager is StorageManagerShadow)
            {
                throw new BlockInterfaceException(this + ": must not replace the part coreObject of a shadow root part!");
            }
            // Both caches are derived from the core object and are rebuilt lazily from the new
            // one.
            m_VersionData = null;
            m_LibPartRef = null;
        }

        /// <summary>
        /// Gets or sets the number of data areas allocated for setpoint values.
        /// </summary>
        /// <remarks>
        /// A change of this number involves the ModificationCount.
        /// </remarks>
        /// <seealso cref="HasSetPoint">HasSetPoint</seealso>
        public int SetPointCount
        {
            get
            {
                return this.VersionData.SetPointCount;
            }

            set
            {
                // Negative counts clamp to 0. Convert.ToUInt16 throws OverflowException above
                // 65535.
                if (value < 0)
                {
                    value = 0;
                }
                // The version element is obtained before writing, so the change goes to a writable
                // version and not to a shared one.
                VersionElementWorkflowHandler.Instance.GetFreeVersionElement(this.StorageManager);
                this.VersionData.SetPointCount = Convert.ToUInt16(value);
            }
        }

        /// <summary>
        /// Indicates if a setpoint count is not 0.
        /// </summary>
        public bool HasSetPoint
        {
            get
            {
                return SetPointCount > 0;
            }
        }

        /// <summary>
        /// Gets or sets the number of external structural changes in the subtypes.
        /// </summary>
        /// <remarks>
        /// A change of this number involves the ModificationCount.
        /// Getter and Setter of this property are used only by converters.
        /// </remarks>
        public int SubTypeVersChangeCount
        {
            get
            {
                return this.VersionData.SubTypeVersionChangeCount;
            }

            set
            {
                VersionElementWorkflowHandler.Instance.GetFreeVersionElement(this.StorageManager);
                // The unchecked cast truncates. For example, 65537 is stored as 1, and -1 as
                // 65535.
                this.VersionData.SubTypeVersionChangeCount = (UInt16)value;
            }
        }

        /// <summary>
        /// Metadata about library reference as used by the Projecteditor.
        /// </summary>
        public LibBlockRef LibRef
        {
            get
            {
                return m_LibPartRef ?? (m_LibPartRef = LibBlockRef.Retrieve(this.PartCoreObject));
            }
        }

        /// <summary>
        /// Library data attribute set.
        /// </summary>
        public IInterfaceLibraryData LibraryData
        {
            get
            {
                return PartCoreObject.GetAttributeSet<IInterfaceLibraryData>();
            }
        }

        /// <summary>
        /// Returns True if the root part contains symbolic information. 
        /// </summary>
        /// <remarks>
        /// Note that this implicitly marks intentionally symbolic lines with symbols from the declaration header as conversion does not store blocknames anymore.
        /// On the other hand this is not valid for data blocks as their symbols always and only are stored in the declaration header.
        /// </remarks>
        public bool SymbolicAccessFlag
        {
            get
            {
                return this is XmlBlockPart && Has(InterfaceContext.HasSymbols);
            }
        }

        /// <summary>
        /// Gets the section model members that are resolved from this root shall be located in
        /// </summary>
        public virtual Section DefaultSection 
        {
            get { return Section.Var_Temp; }
        }

        /// <summary>
        /// Indicates if this part is a real root part, or a top-level part of a cached shadow storage.
        /// </summary>
        public override bool IsRootPart
        {
            get
            {
                // A shadow root never counts as a root part, even when it is the shadow manager's
                // Root.
                return StorageManager is StorageManagerShadow ? false : this == StorageManager.Root;
            }
        }

        /// <summary>
        /// Gets the data which was previously stored as payload.
        /// </summary>
        /// <typeparam name="T">The required type of the data.</typeparam>
        /// <param name="line">The line where the data was stored on.</param>
        /// <param name="tokenName">The token of the stored named data.</param>
        /// <param name="createToken">
        ///   <c>True</c>, if the named token should be created.
        ///   <c>False</c>, if the named token should not be created and only retrieved, when available.
        /// </param>
        /// <returns>
        /// Returns the payload data, when the tokenName is found.
        /// In case of <paramref name="createToken"/> it returns the requested payload data or an
        /// newly created entry.
        /// </returns>
        public T GetPayload<T>(IXmlPartLine line, string tokenName, bool createToken = false)
            where T : class, new()
        {
            // Reads without createToken never allocate the dictionary.
            if (m_Payload == null && !createToken)
            {
                return null;
            }

            // The key is "<memberId>-<token>". For example, member 12 with token "Init" gives
            // "12-Init", so tokens are scoped per line.
            string name = line.MemberID + "-" + tokenName;
            object data = null;
            if (m_Payload != null)
            {
                m_Payload.TryGetValue(name, out data);
            }
            else
            {
                m_Payload = new PEDictionary<string, object>();
            }

            if (data == null)
            {
                if (!createToken)
                {
                    return null;
                }

                // A new T is stored immediately, so later reads return the same instance and the
                // caller can fill it in place.
                data = new T();
            }

            m_Payload[name] = data;
            // This throws InvalidCastException if the token was set by SetPayload with a different
            // type.
            return (T)data;
        }

        /// <summary>
        /// Sets the payload data
        /// </summary>
        /// <param name="line">The line where the payload data should be associated to.</param>
        /// <param name="tokenName">The token of the stored named data.</param>
        /// <param name="data">The payload data.</param>
        public void SetPayload(IXmlPartLine line, string tokenName, object data)
        {
            if (m_Payload == null)
            {
                m_Payload = new PEDictionary<string, object>();
            }

            string name = line.MemberID + "-" + tokenName;
            // A null value deletes the entry. The dictionary is released once it becomes empty,
            // which brings back the "never allocated" state that GetPayload checks.
            if (data == null)
            {
                m_Payload.Remove(name);
                if (m_Payload.Count == 0)
                {
                    m_Payload = null;
                }
            }
            else
            {
                m_Payload[name] = data;
            }
        }

        #region ctor etc

        /// <summary>
        /// Creates a new instance of an <see cref="XmlPartRoot"/>.
        /// </summary>
        /// <param name="manager">The <see cref="IStorageManager"/> of the root.</param>
        /// <param name="partData">The associated <see cref="IInterfacePartData"/>.</param>
        protected XmlPartRoot(IStorageManager manager, IInterfacePartData partData)
            : base(manager, partData)
        {
            // A root is its own storage root part. VersionData depends on this assignment.
            StorageRootPart = this;
        }

        /// <summary>
        /// Der Data-Part des Root-Objekts im Backend.
        /// </summary>
        public RootInterfaceT Data
        {
            get
            {
                if (m_Data == null)
                {
                    // The load fills m_Data through ReadLines and its ref parameter; it shows no
                    // feedback, so it is silent.
                    Load();
                }

                return m_Data;
            }
        }

        /// <summary>
        /// Initialize the owned (first level) data structure. This method creates, among others, variables for the internal
        /// data structures from the data object. An override has to call the base method before accessing any internal data.
        /// </summary>
        /// <remarks>
        /// The Init method is different to all other Init methods in the loader classes. This method is called explicitly by
        /// the storage manager and not from the Load method if no data is available. The reason for this is that we only have
        /// to hold all necessary information in one model that allows to deliver all relevant information.
        /// </remarks>
        public void InitPart()
        {
            var newData = new RootInterfaceT 
            {
                InterfaceGuid = Guid.NewGuid()
            };

            // RId slots are only allocated for PlusPLC declarations.
            if (this.Declaration.IsPlusPLC)
            {
                newData.StructRIdSlots = new RIdSlots();
            }

            // m_Data is assigned before InitExtensionMemory because that method goes through Data.
            // If Data were still null, it would trigger a load instead.
            m_Data = newData;

            // we have to create some infrastructure that reflects the model needs, this model is created on the fly and
            // will be stored via WriteRoot.
            LineCollection = new LineCollection(this, 4);

            InitExtensionMemory();
        }

        /// <summary>
        /// Init Extension Memory object
        /// </summary>
        /// <param name="decl">current decl</param>
        public bool InitExtensionMemory(IDeclaration decl = null)
        {
            // The memory is built from the given declaration, or from this root's declaration when
            // none is passed. The return value reports whether creation produced anything.
            Data.ExtensionMemory = ExtensionMemoryData.Create(decl ?? this.Declaration, this);
            return this.Data.ExtensionMemory != null;
        }

        /// <summary>
        /// Read data of itself (include data and all sub components) and all owned line objects during the loading process
        /// </summary>
        protected override LineCollection ReadLines(IStorageReader reader)
        {
            return reader.ReadRoot(this, ref m_Data);
        }

        /// <summary>
        /// Store data of itself (include data and all sub components) and all owned line objects (LineCollection)
        /// </summary>
        protected override void DoFlush()
        {
            // The hook runs first so that derived classes can update data before the root and then
            // the sub parts are written.
            DoBeforeFlush();
            // Flush this part
            StorageInOut.StoreRoot(this, false);
            base.DoFlush();
        }

        /// <summary>
        /// Replace eventually referenced Data
        /// </summary>
        public override void ChangedDuringUndo()
        {
            // reset cached data - must be freshly loaded when requested 
            m_Data = null;
            base.ChangedDuringUndo();

            // update backup of extension memory
            var emm = StorageManager.GetExtensionMemoryManager(false);
            if (emm != null)
            {
                // After undo the restored data may lack extension memory. It is recreated before
                // the manager refreshes its backup.
                if (Data.ExtensionMemory == null)
                {
                    InitExtensionMemory();
                }

                (emm as ExtensionMemoryManager)?.OnChangedByUndo();
            }
        }
        #endregion

        #region Externals / References / Nvt

        /// <summary>
        /// Returns the manager object of an flat definition list
        /// needed. During initialization, a flat definition list contains
        /// the Externals and External References. The independence highlights
        /// the different datasets available by one flat definition list.
        /// </summary>
        /// <param name="isReference">Specifies if the ExternalTypeInstanceManager or referencemanager is queried.</param>
        /// <returns>An object of the type IExternalTypeManager</returns>
        public IExternalTypeManager GetExternalTypeManager(bool isReference)
        {
            return isReference ? ExternalTypeReferenceManager : (IExternalTypeManager)ExternalTypeInstanceManager;
        }

        /// <summary>Gets the interface to the List of ExternalTypes</summary>
        public IExternalTypeInstanceManager ExternalTypeInstanceManager
        {
            [DebuggerStepThrough]
            get 
            {
                if (m_ExternalTypeInstanceManager != null)
                {
                    return m_ExternalTypeInstanceManager;
                }
                
                // Loading may install a manager through the setter methods. A default manager is
                // only created if loading did not install one.
                Load(false);
                return m_ExternalTypeInstanceManager ??
                       (m_ExternalTypeInstanceManager = new ExternalTypeInstanceManager(this));
            }
        }

        /// <summary>Gets the interface to the List of ExternalTypeReferences</summary>
        public IExternalTypeReferenceManager ExternalTypeReferenceManager
        {
            [DebuggerStepThrough]
            get 
            {
                if (m_ExternalTypeReferenceManager != null)
                {
                    return m_ExternalTypeReferenceManager;
                }

                Load(false);
                return m_ExternalTypeReferenceManager ??
                       (m_ExternalTypeReferenceManager = new ExternalTypeReferenceManager(this));
            }
        }

        /// <summary>Gets the instance of NamedValueTypeManager</summary>
        /// <value>
        /// NamedValueInstanceManager
        /// </value>
        public INamedValueTypeManager NamedValueTypeManager
        {
            [DebuggerStepThrough]
            get
            {
                if (m_NamedValueTypeInstanceManager != null)
                {
                    return m_NamedValueTypeInstanceManager;
                }

                Load(false);
                return m_NamedValueTypeInstanceManager ??
                        (m_NamedValueTypeInstanceManager =
                            new NamedValueTypeInstanceManager(this, null, NamedValueTypeManagerServices.Instance));

            }
        }

        internal void SetExternalsManager(IExternalTypeInstanceManager epm)
        {
            m_ExternalTypeInstanceManager = epm; 
        }

        internal void SetReferencesManager(IExternalTypeReferenceManager rpm)
        {
            m_ExternalTypeReferenceManager = rpm; 
        }

        internal void SetNamedValueTypeInstanceManager(INamedValueTypeManager npm)
        {
            m_NamedValueTypeInstanceManager = npm;
        }
        #endregion

        #region StructuralConstantManager

        /// <summary>Gets the interface to the StructuralConstants</summary>
        public StructuralConstantManager StructuralConstantManager
        {
            get
            {
                if (m_StructuralConstantManager != null)
                {
                    return m_StructuralConstantManager;
                }

                Load(false);
                return m_StructuralConstantManager ?? (m_StructuralConstantManager = new StructuralConstantManager(this));
            }
        }

        /// <summary>
        /// Set the given StructuralConstantManager
        /// </summary>
        /// <param name="structuralConstantManager">StructuralConstant Manager from DOList</param>
        public void SetStructuralConstantManager(StructuralConstantManager structuralConstantManager)
        {
            m_StructuralConstantManager = structuralConstantManager;
        }

        #endregion
        #region Edit Operations (Compile)

        /// <summary>
        /// This ensures the managers exist without triggering a load, and keeps any managers that
        /// are already set.
        /// </summary>
        internal void ProvideDefaultManager()
        {
            if (m_ExternalTypeInstanceManager == null)
            {
                m_ExternalTypeInstanceManager = new ExternalTypeInstanceManager(this);
            }

            if (m_ExternalTypeReferenceManager == null)
            {
                m_ExternalTypeReferenceManager = new ExternalTypeReferenceManager(this);
            }

            if (m_StructuralConstantManager == null)
            {
                m_StructuralConstantManager = new StructuralConstantManager(this);
            }
        }

        #endregion

        #region Editor-operations

        /// <summary>
        /// Resets croos connections.
        /// </summary>
        /// <remarks>is called before reading an interface from xml string</remarks>
        public void PrepareRead()
        {
            // The managers are only dropped. They are recreated lazily, or set again by the
            // reader, on next access.
            m_ExternalTypeInstanceManager = null;
            m_ExternalTypeReferenceManager = null;
            m_NamedValueTypeInstanceManager = null;
            m_StructuralConstantManager = null;
        }

        /// <summary>
        /// Determines if xml should contain merge information
        /// </summary>
        /// <param name="mergeXml">merge xml or not</param>
        public void SetMergeXML(bool mergeXml)
        {
            // This is a no-op when the flag is unchanged, so sub parts are only updated on a real
            // change.
            if (this.MergeXML == mergeXml)
            {
                return;
            }

            this.MergeXML = mergeXml;
            foreach (IXmlPartBase subPart in this.SubParts)
            {
                if (subPart != null)
                {
                    subPart.MergeXML = mergeXml;
                }
            }
        }

        #endregion

        #region part representation

        /// <summary>
        /// Gets the requested extension memory part, creating it when required.
        /// </summary>
        /// <typeparam name="T">A class inheriting from XmlExtensionPart that can be handled in this root context (i.e. derived from the root's InterfaceKind).</typeparam>
        /// <param name="createIfNotExisting">Create the (empty) extension part, should no virtual equivalent part exist.</param>
        /// <returns>The empty part when no equivalent is required to be found, the loaded, virtual part, <br/>
        /// or <c>null</c> when neither a virtual or regular part can be located in the root (and <paramref name="createIfNotExisting"/> is <c>false</c>).</returns>
        public T GetExtensionPart<T>(bool createIfNotExisting = true)
            where T : XmlExtensionPart
        {
            Type requestedType = typeof(T);

            XmlExtensionPart extensionPart;
            // Parts are cached by requested type. A null result from CreateExtensionPart is not
            // cached, so each later call tries creation again.
            if (!ExtensionParts.TryGetValue(requestedType, out extensionPart))
            {
                extensionPart = CreateExtensionPart(requestedType, createIfNotExisting);
                if (extensionPart != null)
                {
                    ExtensionParts[requestedType] = extensionPart;
                }
            }

            // The cast can fail when T is a subclass of the registered key type. For
            // ValuesExtensionPartBase the stored part may be either concrete subclass.
            return (T)extensionPart;
        }

        /// <summary>
        /// Creates the extension part for the requested type or returns <c>null</c> when pot supported for this interface kind.
        /// </summary>
        /// <param name="t">The type of extension.</param>
        /// <param name="createIfNotExisting">if set to <c>true</c> [create if not existing].</param>
        /// <returns>In case there is a standard part equivalent, a call to <see cref="PartCoreObjectExtensions.GetLinkedAndVirtualObject" /> of the <see cref="XmlExtensionPart.PartCoreObject" /> <br />
        /// may differ from the value returned from this method, as the returned object may be virtual (hence same as the root's part core object).</returns>
        private XmlExtensionPart CreateExtensionPart(Type t, bool createIfNotExisting)
        {
            if (t == typeof(UDAsExtensionPart))
            {
                // UDA/UNA provide virtual part: (the OnInitialize requires this part to exist (through Part.GetAttributeSet))
                return new UDAsExtensionPart(this);
            }

            if (t == typeof(ValuesExtensionPartBase))
            {
                // While the system library is being built, merged values take precedence over the
                // virtual and stored variants.
                if (BlockInterfaceContext.IsCreateSysLibActive)
                {
                    return CreatePartForMergedValues();
                }

                // values contain virtual part as well
                if (VirtualizeValuesPart(Declaration))
                {
                    return new ValuesExtensionPart(this, true);
                }

                if (!createIfNotExisting)
                {
                    return null;
                }

                ICoreObject valuesPart = XmlPartFactory.Instance.CreateExtensionPart(StorageManager, InterfacePartKind.Values);
                // A physical Values part is inserted as a new sub part. GetSubPart then returns
                // its wrapper, which AddPart has already registered in ExtensionParts.
                int key = InsertPart(valuesPart);

                var extensionPart = (XmlExtensionPart)GetSubPart(key);

                return extensionPart;
            }

            // Only UDAs and ValuesExtensionPartBase are supported. Any other type throws, even
            // when createIfNotExisting is false.
            throw new BlockInterfaceException(this + ": cannot create part for " + t.Name);
        }

        /// <summary>
        /// A values part of global or instance db must not be stored unless there are values beyond the defaults
        /// </summary>
        /// <param name="decl">block to check</param>
        /// <returns>true if a virtual part should be provided</returns>
        internal static bool VirtualizeValuesPart(IDeclaration decl)
        {
            switch (decl.BlockTypeFamily)
            {
                case BlockTypeFamily.DataBlock:
                case BlockTypeFamily.InstanceBlock:
                case BlockTypeFamily.ArrayScalarDataBlock:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Creates the special part to cover the case that additional SymbolTable initialValues within BRIVOBEXBlocks have to be loaded
        /// <remarks>
        /// Shadow part must only provide values part in case to be physically stored into defining system library to avoid recursive lib dependencies issue!
        /// </remarks>
        /// </summary>
        /// <returns>values in one way or the other</returns>
        public ValuesExtensionPartBase CreatePartForMergedValues()
        {
            // A full ValuesExtensionPart is used only for non-shadow, non-instance-DB blocks whose
            // library origin matches the declaration, or while the system library is being
            // created. Every other case gets OriginalValuesExtensionPart.
            ValuesExtensionPartBase extensionPart = (!(MemberContext is MemberContextShadow)
                && !MemberContext.Declaration.IsInstanceDB
                && ((IsFromLib == MemberContext.Declaration.IsLibraryBlockOrIDB) || BlockInterfaceContext.IsCreateSysLibActive)) 
                   ? (ValuesExtensionPartBase)new ValuesExtensionPart(this) : new OriginalValuesExtensionPart(this);

            // The cache is filled here as well, so callers other than GetExtensionPart also see
            // the created part.
            ExtensionParts[typeof(ValuesExtensionPartBase)] = extensionPart;
            return extensionPart;
        }

        /// <summary>Extents the <see cref="XmlStructuralPart.AddPart(int, ICoreObject)" /> method by updating the <see cref="ExtensionParts" /> array.</summary>
        /// <param name="fixedIndex">Index of the fixed part (0..n).</param>
        /// <param name="partBL">The part bl.</param>
        public override void AddPart(int fixedIndex, IXmlPartBase partBL)
        {
            base.AddPart(fixedIndex, partBL);

            // check on added item
            var extensionPart = partBL as XmlExtensionPart;
            if (extensionPart != null)
            {
                // The indexer overwrites the entry, so re-adding a part of the same extension type
                // replaces the cached one instead of throwing.
                ExtensionParts[extensionPart.GetExtensionPartType()] = extensionPart;
            }
        }

        /// <summary>
        /// Iterates all local and cross-connected extension parts, using the first part that corresponds to the <typeparamref name="T" /> and
        /// that also matches the passed <paramref name="predicate" />.
        /// </summary>
        /// <typeparam name="T">type of extension part</typeparam>
        /// <param name="storagePath">Holds the storage path relative to <c>this</c> on input; <br />
        ///   On return the value is set to the remaining unprocessed path <br />
        ///   (so if the return value is <c>null</c>, then the entire path refered to a supported <typeparamref name="T" />) <br />
        ///   (if a matching line is returned, the path is <see cref="string.Empty" />)</param>
        /// <param name="predicate">The predicate.</param>
        /// <param name="includeLocalPart">if set to <c>true</c> [include local part].</param>
        /// <param name="checkLibBlocks">if set to <c>false</c>, external types from a library are passed over.</param>
        /// <returns>The first <typeparamref name="T" /> that matches the given conditions<br />
        ///   or <c>null</c> when none.</returns>
        public T IterateExtensionParts<T>(ref string storagePath, Func<T, string, bool> predicate, bool includeLocalPart = true, bool checkLibBlocks = true)
            where T : XmlExtensionPart
        {
            T result = null;
            if (includeLocalPart)
            {
                // When the local part exists but fails the predicate, it is discarded and not
                // returned.
                result = GetExtensionPart<T>(false);
                if (result != null && predicate(result, storagePath))
                {
                    return result;
                }

                result = null;
            }

            // Only paths with a ':' refer into external parts. For local-only paths, result stays
            // null.
            if (storagePath.Contains(':'))
            {
                result = ExternalsManagerUtilities.IterateExtensionParts<T>(ExternalTypeInstanceManager, ref storagePath, predicate, checkLibBlocks);
            }

            return result;
        }

        #endregion

        #region write sub parts and externals

        /// <summary>
        /// Enumerates the "virtual" extension part raw data.
        /// </summary>
        /// <returns>The enumerated <see cref="XmlExtensionPart"/>[]</returns>
        /// <remarks>
        /// Note that the enumeration <see cref="T:XmlExtensionPart"/>[] is intended to be <b>only</b> used for the <see cref="XmlPartRoot.ReflectExtensionRefreshedPayload"/> method.
        /// </remarks>
        public IEnumerable<XmlExtensionPart> EnumerateVirtualExtensionParts()
        {
            // Virtual parts are the ones backed by a root attribute and not by their own stored
            // part.
            return ExtensionParts.Values.Where(ep => ep.RootAttrName != null);
        }

        /// <summary>Undoes the virtual extension parts, provided the underlying payload was changed.</summary>
        public void UndoVirtualExtensionParts()
        {
            var attrs = PartCoreObject.GetExpandoAttributes();

            foreach (var part in EnumerateVirtualExtensionParts())
            {
                // A missing undo attribute reads as 0. Any mismatch with the part's own undo
                // version forces a silent reload from the payload.
                var undoCount = attrs.GetAttribute(part.RootAttrName + "UndoVersion", (short)0);
                if (undoCount != part.UndoHistoryVersion)
                {
                    part.Load(true);
                }
            }
        }

        /// <summary>Extends base implementation by also writing external dependencies into the current upward chain.</summary>
        protected override void WriteSubParts(System.Xml.XmlWriter xw, ICoreObject target, bool insideRoot, char[] buffer)
        {
            // Externals are only written while inside the root. References are written for every
            // kind except Values parts. Both precede the regular sub parts in the XML.
            if (insideRoot)
            {
                WriteExternals(xw);
            }

            if (this.Kind != InterfacePartKind.Values)
            {
                WriteReferences(xw);
            }

            base.WriteSubParts(xw, target, insideRoot, buffer);
        }

        /// <summary>Writes the individual raw data of the extension parts, already being part of the backing[CDO], <br/>
        /// but can no longer be reproduced from the actual, unchanged blocks.</summary>
        /// <remarks>This is a very rare case. It can happen for a Lib block that is later on deleted or flagged as incompatible<br/>
        /// and never in the projecting session (where the Lib block is part of the backing through <see cref="InterfaceVersionRootData.UsedByBlock" />,<br/>
        /// the backing <see cref="M:CDO.LinkCollection.Delete"/> the link.</remarks>
        protected override bool WriteVirtualExternalParts(System.Xml.XmlWriter xw, char[] buffer)
        {
            var attrs = PartCoreObject.GetExpandoAttributes();
            // A non-short-circuit | is used on purpose so that both Values and UDAs are written.
            // The result is true if either one produced output.
            return WriteVirtualExternalPart(xw, InterfacePartKind.Values, attrs, buffer)
                   | WriteVirtualExternalPart(xw, InterfacePartKind.UDAs, attrs, buffer);
        }

        /// <summary>Writes the virtual external part.</summary>
        /// <param name="xw">The xw.</param>
        /// <param name="kind">The part kind.</param>
        /// <param name="attrs">The attrs.</param>
        /// <param name="buffer">The buffer.</param>
        /// <returns></returns>
        private static bool WriteVirtualExternalPart(
            System.Xml.XmlWriter xw,
            InterfacePartKind kind,
            IGenericAttributeSet attrs,
            char[] buffer)
        {
            var kindName = EnumConverter.ToString(kind);
            var payload = attrs.GetAttribute<CoreXmlBlob>(kindName);
            if (payload == null || payload.Length == 0)
            {
                return false;
            }

            // we can only determine the byte count by actually converting them
            // from: "public void XmlTextWriter.WriteBase64(byte[] buffer, int index, int count)"
            if (xw == null)
            {
                return true;
            }

            xw.WriteStartElement("Part");

            xw.WriteAttribute("Kind", kindName);
            // A CRC of 0 is the default and is passed as the value to omit.
            xw.WriteHexAttribute("CRC", attrs.GetAttribute<uint>(kindName + "CRC"), 0u);

            WritePayload(xw, payload, buffer);
            xw.WriteEndElement();
            return true;
        }

        /// <summary>
        /// This is the read counterpart of WriteVirtualExternalPart. It restores the payload blob,
        /// CRC and undo version as expando attributes on the root core object, keyed by kind name.
        /// </summary>
        public static void RegenerateVirtualExtensionPart(System.Xml.XmlReader reader, ICoreObject rootPart, string kind)
        {
            uint crc = reader.ParseHexAttribute("CRC");
            foreach (string element in reader.EnumerateSubElements())
            {
                if (element == "Payload")
                {
                    string value = reader.ReadInnerXml();
                    // An empty payload leaves the attributes untouched. In that case neither the
                    // blob nor the CRC nor the undo version is set.
                    if (value.IsNotEmpty())
                    {
                        IGenericAttributeSet attrs = rootPart.GetExpandoAttributes();
                        attrs.SetAttribute(kind, new CoreXmlBlob(value));
                        attrs.SetAttribute(kind + "CRC", crc);
                        // The undo version starts at 1, so a part whose UndoHistoryVersion differs
                        // is reloaded by UndoVirtualExtensionParts.
                        attrs.SetAttribute(kind + "UndoVersion", (short)1);
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        /// <summary> Writes the sub-StorageParts References section. </summary>
        private void WriteReferences(System.Xml.XmlWriter xw)
        {
            if (!InterfaceModelHelper.HasReferences(this.PartCoreObject))
            {
                return;
            }

            // Reading the reference manager needs a member context. When none is set, a temporary
            // one is created, and the lines and managers it produced are discarded afterwards so
            // that loading does not keep member ids created only for writing.
            bool hlp = (this.MemberContext == null);
            if (hlp)
            {
                this.MemberContext = Common.MemberContext.Create(this.StorageManager.GetChildMemberContext(), this);
            }
            IExternalTypeReferenceManager typeReference = this.ExternalTypeReferenceManager;
            if (hlp)
            {
                //prepare the part for preventing unwanted unchanged member ids
                ClearLineCollection();
                // Clearing the managers makes the next access reload them under the real member
                // context, not the temporary one.
                PrepareRead();
                this.MemberContext = null;
            }
            // typeReference was captured before the reset, so it still holds the temporarily
            // loaded references even though the cached field is now null.
            if (typeReference.ExternalTypeCount == 0)
            {
                return;
            }
            xw.WriteStartElement("References");
            foreach (var extType in typeReference.ExternalTypes)
            {
                xw.WriteStartElement("Reference");
                xw.WriteAttribute("SubPartIndex", (int)extType.SubPartIndex, int.MaxValue);
                xw.WriteAttribute("Name", extType.Name);
                xw.WriteAttribute("BlockClass", extType.BlockClass);
                // write library information
                if (extType.LibRef != null)
                {
                    xw.WriteAttribute("LibElement", extType.LibRef);
                }

                xw.WriteEndElement();
            }

            xw.WriteEndElement();
        }

        /// <summary> Writes the sub-StorageParts ExternalReferences section. </summary>
        private void WriteExternals(System.Xml.XmlWriter xw)
        {
            // collect used externals (for intermediate and undo blocks)
            var externals = new PEDictionary<ICoreObject, ExternalInfo>();

            CollectExternals(externals, firstLevel: true);

            if (externals.Count == 0)
            {
                return;
            }

            // Directly used externals (real sub part index) come before transitive ones
            // (int.MaxValue). Among equal indices, non-library externals (LibRef == null, false
            // sorts first) precede library ones.
            var sortedExternals = from i in externals.Values
                                  orderby i.SubPartIndex ascending, i.ExternalType.LibRef != null ascending
                                  select i;

            xw.WriteStartElement("ExternalReferences");
            foreach (var external in sortedExternals)
            {
                xw.WriteStartElement("External");
                // The int.MaxValue default is passed, so the attribute is presumably omitted for
                // transitive externals. Readers must therefore treat a missing index as "not first
                // level".
                xw.WriteAttribute("SubPartIndex", external.SubPartIndex, int.MaxValue);

                var ext = external.ExternalType;

                // The RID is taken from the current type of the external root's member context. A
                // value of 0 is the omitted default.
                xw.WriteHexAttribute("RID", (uint)((ITypeData)ext.SubPart.MemberContext.InsideType).GetCurrentRId(), 0u);
                xw.WriteAttribute("Name", ext.Name);

                // write library information
                if (ext.LibRef == null)
                {
                    // A plain external records the name of its root core object as version. A
                    // library external records its library element instead.
                    xw.WriteAttribute("Version", external.RootVersion);
                }
                else
                {
                    xw.WriteAttribute("LibElement", ext.LibRef);
                }

                xw.WriteEndElement();
            }

            xw.WriteEndElement();
        }

        /// <summary>
        /// One entry per distinct external root core object. SubPartIndex is int.MaxValue for
        /// externals reached only transitively.
        /// </summary>
        private struct ExternalInfo
        {
            public int SubPartIndex;
            public string RootVersion;
            public IExternalType ExternalType;
        }

        /// <summary>
        /// Collects the externals.
        /// </summary>
        /// <param name="data">external data.</param>
        /// <param name="firstLevel">if set to <c>true</c> [first level].</param>
        private void CollectExternals(PEDictionary<ICoreObject, ExternalInfo> data, bool firstLevel = false)
        {
            var etm = this.ExternalTypeInstanceManager;
            if (etm.ExternalTypeCount == 0)
            {
                return;
            }

            foreach (var extType in etm.ExternalTypes)
            {
                var xmlRoot = (XmlPartRoot)extType.SubPart;
                // Externals without a sub part or without a member context cannot supply an RID or
                // version and are left out of the written list.
                if (xmlRoot?.MemberContext == null)
                {
                    continue;
                }
                ExternalInfo found;
                // A root reached first through a nested external and then again at first level
                // takes the first-level index. The first-level index then wins the sort, and the
                // root's own externals are not collected a second time.
                if (data.TryGetValue(xmlRoot.PartCoreObject, out found))
                {
                    if (firstLevel)
                    {
                        found.SubPartIndex = extType.SubPartIndex;
                        data[xmlRoot.PartCoreObject] = found;
                    }
                }
                else
                {
                    data.Add(
                        xmlRoot.PartCoreObject,
                        new ExternalInfo
                        {
                            SubPartIndex = (firstLevel ?  extType.SubPartIndex : int.MaxValue),
                            ExternalType = extType,
                            RootVersion = xmlRoot.PartCoreObject.GetName()
                        });

                    // Recursion only happens for roots not yet in the dictionary, so a root that
                    // is shared or reached in a cycle is visited once and the walk terminates.
                    xmlRoot.CollectExternals(data);
                }
            }
        }
        #endregion

        #region other interface methods
        /// <summary>
        /// Reads the root and all its subparts from Backing and finally deallocates before returning.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public virtual void LoadAllFromReader(IStorageReader reader)
        {
            // Extension sub parts are read before the root itself. Virtual parts come last because
            // they depend on attributes the root read sets.
            LoadOwnSubParts();
            foreach (var extensionPart in SubParts.OfType<XmlExtensionPart>())
            {
                extensionPart.Read(reader);
            }

            Read(reader);

            LoadVirtualExtensionPart<UDAsExtensionPart>(reader);
            LoadVirtualExtensionPart<ValuesExtensionPartBase>(reader);
        }

        /// <summary>
        /// Does the virtual load (only) in case a/the part is (already) loaded.
        /// </summary>
        /// <typeparam name="T">type of extension part</typeparam>
        /// <param name="reader">The reader.</param>
        private void LoadVirtualExtensionPart<T>(IStorageReader reader)
            where T : XmlExtensionPart
        {
            var xp = GetExtensionPart<T>(false);
            if (xp != null && xp.RootAttrName != null)
            {
                xp.Read(reader);
            }
        }

        /// <summary>
        /// True when the base flags allow it and offsets are not calculated for setpoint members only.
        /// </summary>
        public override bool HasOffsetsByTypeFlags
        {
            get
            {
                return base.HasOffsetsByTypeFlags && !VersionData.State.Has(InterfaceState.OnlySetPointMemberOffsetCalculation);
            }
        }

        /// <summary>
        /// Cached Offsets validity
        /// </summary>
        public bool GetOffsetsValidByTypeFlags(bool isInstanceDB)
        {
            // For instance DBs the setpoint-only restriction is ignored, unlike in
            // HasOffsetsByTypeFlags.
            return (base.HasOffsetsByTypeFlags && (isInstanceDB || !VersionData.State.Has(InterfaceState.OnlySetPointMemberOffsetCalculation)));
        }

        /// <summary>
        /// The overall bit size of the declaration including volatile area
        /// </summary>
        public override int OverallVolatileBitSize
        {
            get
            {
                // This is an unchecked conversion between uint and int. Values above int.MaxValue
                // read back as negative, and negative writes are stored as large values.
                return (int)this.VersionData.VolatileAreaSize;
            }
            set
            {
                this.VersionData.VolatileAreaSize = (uint)value;
            }
        }

        /// <summary>
        /// Resets the lazy loaded library reference .
        /// </summary>
        public void ResetLibRef()
        {
            m_LibPartRef = null;
        }
        #endregion

        /// <summary>
        /// Interpretes the instance as string
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + "  " + this.PartCoreObject?.GetName();
        }

        /// <summary>
        /// Create a shadow business logic for the given PartCoreObject
        /// </summary>
        /// <param name="partObject">The xml core object which stores the part data and for which we need a business logic instance for</param>
        public static IBusinessLogicObject CreateShadowBL(ICoreObject partObject)
        {
            // With real part business logic active, no shadow is created.
            if (BlockInterfaceContext.UseRealPartBusinessLogic)
            {
                return null;
            }

            // find a defining declaration which we need to search for a library version which includes our external.
            ICoreObject declaration = partObject.GetLinkedBlock() ?? partObject.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
            // but where do we find that library?
            ICoreObject parent = partObject.GetParent();

            // are we a PLCSIM or TiaAPostImport lib in a SingleLibrary/global lib?
            // is partObject hosted in a declaration of a global library (for PLCSIM and TIAAPI Postimport)
            ICoreObject libElement = null;
            // Parts in a global-library container get their library element from the linked blocks
            // that lie inside a type library. The system library part container is excluded.
            if (parent != null && parent.IsExactTypeOf(LibraryBlockInterfaceContainer.TypeId)
                && !parent.GetName().Contains("SystemLibraryPartContainer")) // exclude SystemlibraryPart (the sslib part will be handled by plc side)
            {
                // find definition object for GlobalLibs
                foreach (var linked in partObject.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks))
                {
                    if (IecplUtilities.IsInsideTypeLibrary(linked))
                    {
                        libElement = linked;
                        break;
                    }
                }
            }

            // stick to behavior of declaration if not set explicitly for global libraries
            libElement = libElement ?? declaration ?? partObject.GetFirstLinkedObject(InterfaceVersionRootData.UsedByLibraryBlocks);

            // if both are null, we do not find a library, no need to proceed with the constructor of StorageManagerShadow
            if (libElement == null)
            {
                return null;
            }

            // A non-constant part gets a shadow only while its declaration actually links to used
            // library type versions.
            if (!partObject.GetCoreAttributes().IsConstant)
            {
                // we find a library element, but only create a shadow instance if there is really a usage of the library type
                if (declaration == null || !declaration.HasLinks(BlockInterfaceBaseData.TypeLibElementUsedByVersions))
                {
                    return null;
                }
            }

            var manager = new StorageManagerShadow(libElement, partObject, WorkingContextExtensionFacade.Instance);
            var root = manager.Root;
            // The shadow root gets a shadow member context. This makes InterfaceContext and
            // IsRootPart take their shadow paths.
            root.MemberContext = new MemberContextShadow(manager.Declaration, root, declaration);

            return (IBusinessLogicObject)root;
        }

        #region IBusinessLogicObject Members

        /// <summary>
        /// The managed Core object. Is setter will never be called.
        /// </summary>
        /// <value>The BL.</value>
        ICoreObject IBusinessLogicObject.CoreObject
        {
            get { return PartCoreObject; }
            set { throw new NotSupportedException(); }
        }

        #endregion

        #region IServiceProvider

        /// <summary>
        /// Gets the service.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            // A dead declaration makes this root unusable. The business logic is reset and a
            // shadow is returned in its place.
            if (!Declaration.IsAlive)
            {
                // reset the bl and create shadow counterpart
                PartCoreObject.ResetBusinessLogic("BlockInterface.Factory");
                return CreateShadowBL(PartCoreObject);
            }

            if (serviceType != typeof(XmlPartRoot))
            {
                return null;
            }

            return this;
        }
        #region IBusinessLogicNotification Members

        void IBusinessLogicNotification.OnModelChanged(
            NotificationType notificationType,
            ModelChangeTypes modelChangeTypes,
            IModelChanges modelChanges)
        {
            // nothing to do when the declaration was changed (happens when offset flags might have changed through a modification
            // from the compiler, but the in memory object has been already advanced, so no need to do anything)
        }

        #endregion

        /// <summary>
        /// Consumers can notify this root that the external part at given sub part index had been replaced by external manager
        /// </summary>
        /// <param name="root">must be a XML root, most likely a standard part</param>
        /// <param name="subPartIndex">position of external manager sub root part</param>
        /// <param name="externalRoot">xml root part</param>
        public static void OnExternalRootReplaced(ICoreObject root, int subPartIndex, ICoreObject externalRoot)
        {
            if (root  == null)
            {
                throw new ArgumentNullException("root");
            }

            if (subPartIndex < 0)
            {
                throw new ArgumentOutOfRangeException("subPartIndex");
            }

            if (externalRoot == null)
            {
                throw new ArgumentNullException("externalRoot");
            }

            // Only roots that already carry the factory business logic are updated. Others pick up
            // the new part when they are loaded.
            if (root.HasBusinessLogic("BlockInterface.Factory"))
            {
                var part = ModelHelper.GetShadowRootPart(root);
                if (part != null)
                {
                    part.AddPart(subPartIndex, externalRoot);
                }
            }
        }

        #endregion

        /// <summary>
        /// Provides a member-only view on the root's interface
        /// </summary>
        /// <param name="elements"></param>
        /// <returns></returns>
        public Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberDataView CreateDataView(ViewElements elements = ViewElements.Members)
        {
            return new MemberDataView(Declaration, elements, this);
        }

        /// <summary>
        /// Refreshes the cached sub part at index pos with the given core object instance.
        /// Must only occur when replacing a standard part with an external derived instance or vice versa.
        /// </summary>
        /// <param name="pos">The index of the part to be replaced</param>
        /// <param name="withSubPart">The new value for the sub part</param>
        public void RefreshCachedSubPart(int pos, ICoreObject withSubPart)
        {
            // Without loaded sub parts there is no cache to refresh. The argument check is also
            // skipped in that case.
            if (!HasSubPartsLoaded)
            {
                return;
            }

            if (withSubPart == null)
            {
                throw new ArgumentNullException("withSubPart");
            }

            XmlPartRoot previous = GetSubPart(pos) as XmlPartRoot;
            if (previous == null)
            {
                // the previous part must have been an XmlPartRoot
                throw new BlockInterfaceException(Declaration + ": no external root part found at " + pos);
            }

            AddPart(pos, withSubPart);
            // Replacing the part can change the names, so the name map is rebuilt.
            ResetNameMap();
        }

        /// <summary>
        /// Decreases the VersionElement refCount by 1 for the given object.
        /// If the count drops to 0, the object might or might not be freed (internal optimization)
        /// </summary>
        public void Release()
        {
            // This decrements the reference count. Each GetFreeVersionElement use needs a matching
            // release.
            VersionElementWorkflowHandler.Instance.ReleaseVersionElement(PartCoreObject);
        }

        #region ILineContainer members

        /// <summary>
        /// Name of the declaration.
        /// </summary>
        string ILineContainer.Name
        {
            get { return this.Declaration.Name; }
        }

        /// <summary>
        /// A root always has the MemberId <see cref="MemberID.Root"/>
        /// </summary>
        MemberID ILineContainer.MemberID
        {
            get { return MemberID.Root; }
        }

        /// <summary>
        /// Is the declaration alive?
        /// </summary>
        bool ILineContainer.IsAlive
        {
            // The root container always reports itself as alive, whatever the state of the
            // declaration.
            get { return true; }
        }

        /// <summary>
        /// Type of this member
        /// </summary>
        ITypeDataPrivate ILineContainer.TypeData
        {
            get { return this.MemberContext.InsideType; }
        }

        /// <summary>
        /// Lines of this type.
        /// </summary>
        ILineCollection ILineContainer.Lines
        {
            get { return this.LineCollection; }
        }

        /// <summary>
        /// Provide this as children part.
        /// </summary>
        IXmlStructuralPartBase ILineContainer.ChildrenPart
        {
            get { return this; }
        }

        /// <summary>
        /// Provide the base line of this root.
        /// </summary>
        ILine ILineContainer.BaseBlock
        {
            get { return this.BaseMember; }
        }

        /// <summary>
        /// Is section?
        /// </summary>
        bool ILineContainer.IsSection
        {
            get { return false; }
        }

        /// <summary>
        /// Section of this line container.
        /// </summary>
        Section ILineContainer.Section
        {
            get { return Section.None; }
        }

        /// <summary>
        /// Standard offset
        /// </summary>
        /// <returns>0, as never the root.</returns>
        int ILineContainer.StandardOffset
        {
            get { return 0; }

            // We do not have to set the offsets of our root, but we need the ILineContainer interface
            set { }
        }

        /// <summary>
        /// Gets or sets the member flags.
        /// </summary>
        /// <value>The member flags.</value>
        MemberFlags ILineContainer.MemberFlags
        {
            get { return this.Data.MemberFlags; }
            set { throw new NotSupportedException(); }
        }

        bool ILineContainer.SetFlag(MemberFlags flags, bool value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Always null, as the root interface part is the root line container.
        /// </summary>
        ILineContainer ILineContainer.Parent
        {
            get { return null; }
        }

        #endregion

        #region INamespaceInfo
        
        /// <summary>
        /// Return BlockName which may or may not contain namespace information.
        /// </summary>
        string INamespaceInfo.FullyQualifiedName
        {
            get
            {
                return this.VersionData.BlockName;
            }
        }

        /// <summary>
        /// If attribute <see cref="INamespaceInfo.FullyQualifiedName"/> has a prefix, it is extracted into its own entity.
        /// </summary>
        string INamespaceInfo.EntityName
        {
            get
            {
                INamespaceInfo me = this;
                var blockName = me.FullyQualifiedName;
                // A name without a namespace is returned unchanged. Otherwise only the entity part
                // after splitting is returned.
                if (!me.HasNamespace) return blockName;
                string entityName, namespaceName;
                NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(blockName, out entityName, out namespaceName);

                return entityName;
            }
        }

        /// <summary>
        /// Forward to <see cref="IInterfaceVersionData.HasNamespace"/>.
        /// </summary>
        bool INamespaceInfo.HasNamespace
        {
            get { return VersionData.HasNamespace; }
        }
        #endregion

        /// <summary>
        /// Provides debug view.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected sealed class XmlPartRootDebugView
        {
            private readonly XmlPartRoot m_Root;

            /// <summary>
            /// Initializes a new instance of the <see cref="XmlPartRootDebugView"/> class.
            /// </summary>
            /// <param name="root">The root.</param>
            public XmlPartRootDebugView(XmlPartRoot root)
            {
                if (root == null)
                {
                    throw new ArgumentNullException("root");
                }
                m_Root = root;
            }

            /// <summary>
            /// Gets the sub parts.
            /// </summary>
            public SubPartsDebugView __SubParts
            {
                get
                {
                    return new SubPartsDebugView(m_Root);
                }
            }

            /// <summary>
            /// Gets the lines.
            /// </summary>
            public LinesDebugView _Lines
            {
                get
                {
                    return new LinesDebugView(m_Root);
                }
            }

            /// <summary>
            /// Gets the storage manager.
            /// </summary>
            public IStorageManager _StorageManager
            {
                get
                {
                    return m_Root.StorageManager;
                }
            }

            /// <summary>
            /// Gets the declaration.
            /// </summary>
            public IDeclaration _Declaration
            {
                get
                {
                    return m_Root.StorageManager.Declaration;
                }
            }

            public string XMLBlob
            {
                get
                {
                    return m_Root.XMLBlob;
                }
            }

            /// <summary>
            /// Gets the typed _Data.
            /// </summary>
            public RootInterfaceT Data
            {
                get
                {
                    return m_Root.Data;
                }
            }

            public ILine BaseMember
            {
                get
                {
                    return m_Root.BaseMember;
                }
            }

            public MemberContext MemberContext
            {
                get
                {
                    return m_Root.MemberContext;
                }
            }

            public ICoreObject PartCoreObject
            {
                get
                {
                    return m_Root.PartCoreObject;
                }
            }

            public OffsetStorage OffsetStorage
            {
                get
                {
                    return m_Root.OffsetStorage;
                }
            }

            public IExternalTypeInstanceManager ExternalTypeInstanceManager
            {
                get
                {
                    return m_Root.ExternalTypeInstanceManager;
                }
            }

            public IInterfaceVersionData VersionData
            {
                get
                {
                    return m_Root.VersionData;
                }
            }

            /// <summary>
            /// Sub Parts Debug View. Avoids expanding the list to be forced to take its count before actually accessing content.
            /// </summary>
            [DebuggerDisplay("Count={Count()}")]
            internal sealed class SubPartsDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                private readonly XmlPartRoot m_Root;

                /// <summary>
                /// Initializes a new instance of the <see cref="SubPartsDebugView"/> class.
                /// </summary>
                /// <param name="root">The root.</param>
                public SubPartsDebugView(XmlPartRoot root)
                {
                    m_Root = root;
                }

                /// <summary>
                /// Counts this instance.
                /// </summary>
                public int Count()
                {
                    return m_Root.SubParts.Count();
                }

                /// <summary>
                /// Gets the sub parts.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
                public IEnumerable<IXmlPartBase> SubParts
                {
                    get
                    {
                        return m_Root.SubParts;
                    }
                }
            }

            /// <summary>
            /// Lines debug view. Avoids expanding the list to be forced to take its count before actually accessing content.
            /// </summary>
            [DebuggerDisplay("Count={Count()}")]
            internal sealed class LinesDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                private readonly XmlPartRoot m_Root;

                /// <summary>
                /// Initializes a new instance of the <see cref="LinesDebugView"/> class.
                /// </summary>
                /// <param name="root">The root.</param>
                public LinesDebugView(XmlPartRoot root)
                {
                    m_Root = root;
                }

                public int Count()
                {
                    return m_Root.TotalMemberCount;
                }

                [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
                public IList<ILine> Items
                {
                    get
                    {
                        return m_Root.LineCollection.DebuggerView;
                    }
                }
            }
        }
    }
}
