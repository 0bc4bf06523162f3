/*
 * Exports a block type, and recursively every type it uses, as an object in an IPI target. The
 * constructor builds a transition for each directly used type. Each of those builds its own, so
 * the whole dependency tree exists before any export starts. At construction each transition finds
 * out whether its type is already in the context's ObjectMap and whether it can be exported,
 * gathering error logs from its children. Export then works depth-first: used types are exported
 * before the type that refers to them. A new type is built by filling an IIpiTypeBuilder from the
 * block's data, including an MD5 over the comment fingerprints of the block and all its transitive
 * used types.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.FeedbackService;
    using Siemens.Automation.CommonServices.IPI.BL;
    using Siemens.Automation.CommonServices.PersistentLogging;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.Lang.IPI.File;
    using Siemens.Welrator.Lang.IPI.File.Model;
    using Siemens.Welrator.Lang.IPI.File.Names;
    using Siemens.Welrator.PlcLanguages.Fingerprints;
    using Siemens.Welrator.PlcLanguages.Fingerprints.Discovery;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal sealed class IpiTypeTransition : IExportTransition
    {
        #region Nested types
        /// <summary>
        /// Collects and checks the inputs for one transition. GetInstance turns it into a real
        /// transition or an InvalidTransition.
        /// </summary>
        internal struct Factory
        {
            private const string s_IpiFactoryServiceId =
                "Siemens.Simatic.Lang.IPI.File.BL.BusinessLogicObjectFactory";

            public IFileCoreObjectFactory IpiCoreObjectFactory { get; }

            public IIpiExportContext ExportContext { get; }

            public IBrowsable SelectedObject{ get; }

            public IBlockAccess BlockInstance { get; }

            public bool IsDbType { get; }

            public string TopLevelDbName { get; }

            internal Factory(
                IFileCoreObjectFactory ipiCoreObjectFactory, IIpiExportContext exportContext, string topLevelDbName,
                IBrowsable selectedObject, IBlockAccess block, bool isDbType)
            {
                // Only the core factory, the context and the selected object are checked;
                // topLevelDbName and block may be null.
                if(ipiCoreObjectFactory == null)
                {
                    throw new ArgumentNullException(nameof(ipiCoreObjectFactory));
                }

                if(exportContext == null)
                {
                    throw new ArgumentNullException(nameof(exportContext));
                }

                if(selectedObject == null)
                {
                    throw new ArgumentNullException(nameof(selectedObject));
                }

                IpiCoreObjectFactory = ipiCoreObjectFactory;
                ExportContext = exportContext;
                TopLevelDbName = topLevelDbName;
                SelectedObject = selectedObject;
                BlockInstance = block;
                IsDbType = isDbType;
            }

            public static Factory Create(
                IFileCoreObjectFactory fileCoreObjectFactory, IIpiExportContext exportContext,
                string topLevelDbName, ICoreObject coreObject, bool isDbType)
            {
                // A null core object yields a default Factory whose BlockInstance is null, so
                // GetInstance returns an InvalidTransition for it.
                if (coreObject == null)
                {
                    return new Factory();
                }

                IBrowsable browsable = coreObject.GetService<IBrowsable>();
                IBlockAccess blockInstance = Block.Factory.Create(coreObject);
                return new Factory(
                    fileCoreObjectFactory, exportContext, topLevelDbName, browsable, blockInstance, isDbType);
            }

            public static Factory Create(
                IIpiExportContext exportContext, string topLevelDbName,
                IBrowsable exportObject, bool isDbType)
            {
                // Loads the core object factory from the export target by its service id, rather
                // than taking it from a parent transition.
                IFileCoreObjectFactory ipiCoreObjectFactory = exportContext.IpiTarget.LoadDlc<IFileCoreObjectFactory>(
                    s_IpiFactoryServiceId);
                ICoreObject blockCoreObject = Siemens.Automation.Basics.Extensions.BasicsExtensions.GetService<ICoreObject>(exportObject);
                IBlockAccess instance = Block.Factory.Create(blockCoreObject);
                return new Factory(
                    ipiCoreObjectFactory, exportContext, topLevelDbName, exportObject, instance, isDbType);
            }

            public IExportTransition GetInstance()
            {
                // A null or InvalidBlock block cannot be read for used types or interface data, so
                // it gets a transition that does not take part in the export.
                if (BlockInstance == null || BlockInstance is InvalidBlock)
                {
                    return new InvalidTransition();
                }

                return new IpiTypeTransition(this);
            }
        }
        #endregion Nested types

        public bool IsExported => IpiObject != null;

        public IList<LogEntryData> ErrorLogs { get; }

        public bool IsExportable { get; }

        public ICoreObject IpiObject { get; private set; }

        private readonly IIpiExportContext m_ExportContext;

        private readonly IBrowsable m_SelectedObject;

        private readonly IFileCoreObjectFactory m_IpiCoreObjectFactory;

        private readonly bool m_IsDbType;

        private readonly IBlockAccess m_Block;

        private readonly ICoreObject m_ExportObject;

        private readonly IList<IExportTransition> m_UsedTypeTransitions;

        /// <summary>
        /// Order matters: IpiObject must be set before InitializeIsExportable, which returns early
        /// when IsExported is true. m_UsedTypeTransitions must also exist first, because
        /// exportability and error logs depend on the children.
        /// </summary>
        private IpiTypeTransition(Factory factory)
        {
            m_IpiCoreObjectFactory = factory.IpiCoreObjectFactory;
            m_ExportContext = factory.ExportContext;
            m_SelectedObject = factory.SelectedObject;
            ErrorLogs = new List<LogEntryData>();
            m_Block = factory.BlockInstance;
            m_ExportObject = m_Block.CoreObject;
            m_IsDbType = factory.IsDbType;
            IpiObject = TryGetIpiObject();
            IList<IBlockAccess> usedTypes = m_Block.GetUsedTypes();
            m_UsedTypeTransitions = GetUsedTypeTransitions(usedTypes, factory.TopLevelDbName);
            IsExportable = InitializeIsExportable(m_IsDbType, factory.TopLevelDbName);
        }

        /// <summary>
        /// Exports children first and stops at the first child that fails. In that case this type
        /// is not built and false is returned. Children that already have an IpiObject are skipped.
        /// </summary>
        public bool Export()
        {
            foreach (IExportTransition usedType in m_UsedTypeTransitions)
            {
                if (usedType.IsExported)
                {
                    continue;
                }

                if(!usedType.Export())
                {
                    return false;                    
                }
            }

            if (!IsExported)
            {
                ExportImpl();
            }

            return true;
        }

        /// <summary>
        /// Used types are always created with isDbType false, so they register their own mapping in
        /// ExportImpl. Each one recursively builds its own child transitions.
        /// </summary>
        private IList<IExportTransition> GetUsedTypeTransitions(
            IList<IBlockAccess> usedTypes, string topLevelDbName)
        {
            var transitions = new List<IExportTransition>(usedTypes.Count);
            foreach(IBlockAccess usedType in usedTypes)
            {
                var factory = Factory.Create(
                    m_IpiCoreObjectFactory, m_ExportContext, topLevelDbName, usedType.CoreObject, false);
                IExportTransition transition = factory.GetInstance();
                transitions.Add(transition);
            }

            return transitions;
        }

        /// <summary>
        /// An already exported type counts as exportable without further checks. Otherwise the
        /// block must be up to date with consistent idents, and every child must be exportable.
        /// </summary>
        private bool InitializeIsExportable(bool isDbType, string exportedDbName = null)
        {
            if (IsExported)
            {
                return true;
            }

            bool isExportable = m_Block.GetIsUpToDate() && AreIdentsConsistent();
            bool ignoreInConsistentChildren = m_UsedTypeTransitions.All(usedType => usedType.IsExportable);              
            if (isExportable && ignoreInConsistentChildren)
            {
                return true;
            }

            // Child errors are copied up so that the top-level transition holds the errors of the
            // whole tree.
            if (!ignoreInConsistentChildren)
            {
                foreach(IExportTransition usedType in m_UsedTypeTransitions)
                {
                    foreach(LogEntryData log in usedType.ErrorLogs)
                    {
                        ErrorLogs.Add(log);
                    }
                }
            }

            // Skip consistency check for db
            if (!isDbType && !isExportable)
            {
                // For a DB type only the children's errors are kept. For a non-DB type that is out
                // of date or inconsistent, an error naming the top-level DB, if one is given, is
                // added.
                ErrorLogs.Add(CreateErrorLogEntryData(exportedDbName));
            }

            return false;
        }

        /// <summary>
        /// Consistent means the block interface reports that no compile is needed.
        /// </summary>
        private bool AreIdentsConsistent()
        {
            Siemens.Welrator.Lang.PLInternal.BlockInterface.IBLBlockInterfaceInternal blockInterface =
                (Siemens.Welrator.Lang.PLInternal.BlockInterface.IBLBlockInterfaceInternal)IecplUtilities.GetIECPLObject(m_Block.CoreObject).BlockInterface;
            return blockInterface.NeedCompile(true, false) == false;
        }

        /// <summary>
        /// Try to retrieve already exported symbol file object (or null)
        /// </summary>
        private ICoreObject TryGetIpiObject()
        {
            ICoreObject ipiObject;
            // For a DB type the map holds the instance object of the selected item, and the type
            // is reached through its reverse instances link. Without a mapped instance there is no
            // type yet.
            if(m_IsDbType)
            {
                m_ExportContext.ObjectMap.TryGetIpiObject(
                    m_SelectedObject, out ICoreObject ipiInstance);
                if(ipiInstance == null)
                {
                    return null;
                }

                ipiObject = ipiInstance.GetLinkedObject(IpiInstance.InstancesReverse);
            }
            else
            {
                m_ExportContext.ObjectMap.TryGetIpiObject(
                    m_SelectedObject, out ipiObject);
            }

            return ipiObject;
        }

        private void ExportImpl()
        {
            // Select is deferred, so the children's IpiObject values are read when the sequence is
            // enumerated, not at this line.
            IEnumerable<ICoreObject> typeObjects =
                m_UsedTypeTransitions.Select(exportableType => exportableType.IpiObject);
            // Checked again because transitions share the context's ObjectMap. A type reached
            // through two paths of the tree may have been registered after this transition was
            // constructed, and reusing it avoids building a second object.
            if(m_ExportContext.ObjectMap.TryGetIpiObject(
                m_SelectedObject, out ICoreObject existingIpiObject))
            {
                IpiObject = existingIpiObject;
                return;
            }

            IIpiTypeBuilder builder = m_IpiCoreObjectFactory.GetIpiTypeBuilder(
                m_ExportContext.IpiTarget, typeObjects);
            InitialiseTypeBuilder(builder);
            IpiObject = m_IpiCoreObjectFactory.CreateIpiType(builder);

            // we'll handle registration completely in the instance transition
            if(!m_IsDbType)
            {
                m_ExportContext.ObjectMap.RegisterMapping(m_SelectedObject, IpiObject);
            }
        }

        /// <summary>
        /// Single() throws unless exactly one discovery service factory is loaded for the block's
        /// working context.
        /// </summary>
        private static IFingerprintContainer GetFingerprintContainer(ICoreObject coreObject)
        {
            if(coreObject == null)
            {
                return null;
            }

            IWorkingContext workingContext = coreObject.GetWorkingContext();
            IDlcManager dlcManager = workingContext.DlcManager;
            DlcLoadFilter dlcLoadFilter = new DlcLoadFilter
            {
                InterfaceIds =
                new[] { typeof(IFingerprintContainerDiscoveryServiceFactory).FullName }
            };
            IFingerprintContainerDiscoveryServiceFactory fingerprintFactory =
                (IFingerprintContainerDiscoveryServiceFactory)dlcManager
                .Load(dlcLoadFilter).Single();
            DiscoveryResult result = fingerprintFactory
                .GetInstance().DiscoverContainer(coreObject);
            return result.Container;
        }

        /// <summary>
        /// A missing container, a missing comments fingerprint or a disabled one all yield an empty
        /// array rather than null, so callers can append the result without checks.
        /// </summary>
        private static byte[] GetCommentFingerprint(ICoreObject block)
        {
            byte[] fingerprint = null;
            IFingerprintContainer container = GetFingerprintContainer(block);
            if(container != null)
            {
                IFingerprint commentFingerprint =
                    container.TryGetFingerprint(FingerprintId.Comments);
                if(commentFingerprint != null
                    && commentFingerprint.IsEnabled)
                {
                    // The fingerprint is computed before RawData is read, so the bytes reflect the
                    // current comments.
                    container.ComputeFingerprint(FingerprintId.Comments);
                    fingerprint = commentFingerprint.RawData;
                }
            }

            return fingerprint ?? Array.Empty<byte>();
        }

        /// <summary>
        /// The ContainsKey check stops recursion on types already visited. Shared types are
        /// therefore collected once, and a cycle of used types cannot loop forever.
        /// </summary>
        private static void GetAllUsedTypes(IBlockAccess block, 
            Dictionary<IBlockAccess, IList<IBlockAccess>> usedTypes)
        {
            if(!usedTypes.ContainsKey(block))
            {
                var children = block.GetUsedTypes();
                usedTypes.Add(block, children);
                foreach(var child in children)
                {
                    GetAllUsedTypes(child, usedTypes);
                }
            }
        }

        /// <summary>
        /// The block itself is always the first key, so at least one fingerprint plus separator is
        /// hashed. Sorting by name makes the hash independent of discovery order. For example,
        /// types A with a 2-byte fingerprint and B with none hash the 4 bytes A1 A2 sep sep.
        /// </summary>
        private static CoreArrayByte GetMergedCommentFingerprint(IBlockAccess block)
        {
            var usedTypes = new Dictionary<IBlockAccess, IList<IBlockAccess>>();
            GetAllUsedTypes(block, usedTypes);

            CoreArrayByte fingerprint = null;
            var mergedLines = new List<byte>();
            foreach(var usedType in usedTypes.OrderBy((x) => x.Key.CoreObject.GetName()))
            {
                byte[] currentFingerprint = GetCommentFingerprint(usedType.Key.CoreObject);
                mergedLines.AddRange(currentFingerprint);
                // A separator byte - just for safety -
                // to separate the current fingerprint from the next one.
                mergedLines.Add(0xA5);
            }

            if(mergedLines.Count > 0)
            {
                using(var md5 = MD5.Create())
                {
                    fingerprint = new CoreArrayByte(md5.ComputeHash(mergedLines.ToArray()));
                }
            }
            return fingerprint ?? new CoreArrayByte();
        }

        private void InitialiseTypeBuilder(IIpiTypeBuilder builder)
        {
            ICoreAttributes coreAttributes = m_Block.As<ICoreAttributes>();
            Siemens.Welrator.Lang.Model.Structures.ITimestampData timestampData = m_Block.As<Siemens.Welrator.Lang.Model.Structures.ITimestampData>();
            Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData generalBlockSourceData = m_Block.As<Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData>();
            Guid instanceId = CreateInstanceId(generalBlockSourceData.CreationId);
            var blockInterface = (Siemens.Welrator.Lang.PLInternal.BlockInterface.IBLBlockInterfaceInternal)IecplUtilities.GetIECPLObject(m_Block.CoreObject).BlockInterface;
            // The interface modified time given to the builder is the later of InterfaceModified
            // and OMSpTypeModified.
            ProgrammingLanguageEnum programmingLanguage = GetBlockLanguage();            
            DateTime interfaceModified = timestampData.InterfaceModified;
            DateTime omsptypeModified = timestampData.OMSpTypeModified;

            Siemens.Welrator.Lang.Model.Blocks.IObjectOriginInfoData originInfoData = m_Block.As<Siemens.Welrator.Lang.Model.Blocks.IObjectOriginInfoData>();

            builder
                .SetName(coreAttributes.Name)
                .SetNumber(m_Block.GetNumber())
                .SetModified(timestampData.Modified)
                .SetInterfaceModified(omsptypeModified > interfaceModified ? omsptypeModified : interfaceModified)
                .SetTypeCategory(ToIpiTypeCategory((Model.Blocks.TypeCategoryEnum)m_Block.GetTypeCategory()))
                .SetTypeId(m_Block.GetTypeId())
                .SetVersionId(m_Block.GetVersionId())
                .SetInterface(m_Block.GetInterfaceXml())
                .SetIpiTypeId(instanceId)
                .SetInterfaceId(blockInterface.InterfaceGuid)
                .SetBlockType(m_Block.BlockTypeString)
                .SetIsOptimizedBlock(m_Block.IsOptimizedBlock)
                .SetProgrammingLanguage(programmingLanguage)
                .SetComment(m_Block.GetBlockComment())
                .SetCommentModified(GetMergedCommentFingerprint(m_Block))
                .SetBlockInterfaceComments(m_Block.GetBlockInterfaceComments());

            // Origin info is optional and is only set when the block provides it.
            if (originInfoData != null)
            {
                builder.SetOriginInfo(originInfoData.ClientId, originInfoData.DetailsId);
            }
        }

        /// <summary>
        /// Maps the model category to the IPI file category of the same name. Any other value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private static Siemens.Welrator.Lang.IPI.File.Model.TypeCategoryEnum ToIpiTypeCategory(Model.Blocks.TypeCategoryEnum typeCategory)
        {
            switch(typeCategory)
            {
                case Model.Blocks.TypeCategoryEnum.None:
                    return Siemens.Welrator.Lang.IPI.File.Model.TypeCategoryEnum.None;
                case Model.Blocks.TypeCategoryEnum.Standard:
                    return Siemens.Welrator.Lang.IPI.File.Model.TypeCategoryEnum.Standard;
                case Model.Blocks.TypeCategoryEnum.System:
                    return Siemens.Welrator.Lang.IPI.File.Model.TypeCategoryEnum.System;
                case Model.Blocks.TypeCategoryEnum.Custom:
                    return Siemens.Welrator.Lang.IPI.File.Model.TypeCategoryEnum.Custom;
                default:
                    throw new ArgumentOutOfRangeException(nameof(typeCategory));
            }
        }

        /// <summary>
        /// The language is converted through its integer value, so both enums must use the same
        /// numbers. Blocks other than code or data blocks report None.
        /// </summary>
        private ProgrammingLanguageEnum GetBlockLanguage()
        {
            if (m_Block is CodeBlock || m_Block is DataBlock)
            {
                var generalBlockSourceData = m_Block.As<Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData>();
                int blockLanguage = (int)generalBlockSourceData.BlockLanguage;
                return (ProgrammingLanguageEnum)blockLanguage;
            }
            
            return ProgrammingLanguageEnum.None;
        }

        /// <summary>
        /// Generates a guid from block creation id
        /// </summary>
        private static Guid CreateInstanceId(long creationId)
        {
            // The 8 bytes of the creation id fill the first half of the GUID and the rest stays
            // zero. On a little-endian machine, creationId 1 gives
            // 00000001-0000-0000-0000-000000000000, so equal ids always give equal GUIDs.
            byte[] idBytes     = BitConverter.GetBytes(creationId);
            byte[] guidBytes   = new byte[16];
            Array.Copy(idBytes, guidBytes, idBytes.Length);
            return new Guid(guidBytes);
        }

        private LogEntryData CreateErrorLogEntryData(string dbName = null)
        {
            Type feedbackClass = typeof(FeedbackBlocklogic);
            string exportObjectName = string.Empty;
            if (m_ExportObject != null)
            {
                exportObjectName = m_ExportObject.GetName();
            }

            MultilingualText description;
            // The message depends on whether the block is a user type and whether a top-level DB
            // name is known. A user type with a DB name gets the message that names both.
            if(m_Block is UserType)
            {
                if (dbName == null)
                {
                    description = MultilingualTextFactory.CreateResourceBased(
                    nameof(FeedbackBlocklogic.BL_IpiExportErrorNotUpToDateDatatype), feedbackClass,
                    exportObjectName);
                }
                else
                {
                    description = MultilingualTextFactory.CreateResourceBased(
                    nameof(FeedbackBlocklogic.BL_IpiExportErrorNotUpToDateDatatypeWithDbName), feedbackClass,
                    dbName, exportObjectName);
                }
            }
            else
            {
                description = MultilingualTextFactory.CreateResourceBased(
                    nameof(FeedbackBlocklogic.BL_IpiExportErrorNotUpToDateBlock), feedbackClass,
                    exportObjectName);
            }
            
            return new LogEntryData(NotificationType.Error, description);
        }
    }
}
