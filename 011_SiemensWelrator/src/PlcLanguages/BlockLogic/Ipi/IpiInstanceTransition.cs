using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices.IPI.BL;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IPI.File;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    /// <summary>
    /// Exports a data block instance of a library type. The type is exported first through the
    /// transition built by the factory method, then the instance, which is registered in the export
    /// context's object map so a later request for the same selected object reuses it.
    /// </summary>
    internal sealed class IpiInstanceTransition : IExportTransition
    {
        /// <summary>
        /// Export parameters for the type export which has to be performed before instantiating the reference of [b]this[/b] instance translation.
        /// </summary>
        internal struct Parameters
        {
            /// <summary>
            /// Instantiates a new <see cref="Parameters"/>.
            /// </summary>
            /// <param name="dataBlock">The IECPLby copy instance data block.</param>
            /// <param name="coreObject">The DMD name which should be ignored, because it is used as source. (DMD export access is disturbing the performance on C#).</param>
            /// <param name="coreObjectFactory">The object factory build up the target ipi file access.</param>
            /// <param name="exportContext">The multi-file-export context. A factory type, which supports the export of multiple IEC/PLCbyCopy datablock instance types.</param>
            public Parameters(IDataBlockAccess dataBlock, ICoreObject coreObject, IFileCoreObjectFactory coreObjectFactory, IIpiExportContext exportContext)
            {
                // This is a value type, so each use gets its own copy of these four references.
                this.DataBlock = dataBlock;
                this.ExportObject = coreObject;
                this.CoreObjectFactory = coreObjectFactory;
                this.ExportContext = exportContext;
            }

            /// <summary>
            /// The IECPLby copy instance data block.
            /// </summary>
            [SuppressMessage("Siemens.Naming", "N0007:PublicPropertyNamesShouldStartWithUpperCase", Justification = "Container struct for locally passing parameters.")]
            public IDataBlockAccess DataBlock { get; }

            /// <summary>
            /// The DMD name which should be ignored, because it is used as source. (DMD export access is disturbing the performance on C#).
            /// </summary>
            [SuppressMessage("Siemens.Naming", "N0007:PublicPropertyNamesShouldStartWithUpperCase", Justification = "Container struct for locally passing parameters.")]
            public ICoreObject ExportObject { get; }

            /// <summary>
            /// The object factory build up the target ipi file access.
            /// </summary>
            [SuppressMessage("Siemens.Naming", "N0007:PublicPropertyNamesShouldStartWithUpperCase", Justification = "Container struct for locally passing parameters.")]
            public IFileCoreObjectFactory CoreObjectFactory { get; }

            /// <summary>
            /// The multi-file-export context. A factory type, which supports the export of multiple IEC/PLCbyCopy datablock instance types.
            /// </summary>
            [SuppressMessage("Siemens.Naming", "N0007:PublicPropertyNamesShouldStartWithUpperCase", Justification = "Container struct for locally passing parameters.")]
            public IIpiExportContext ExportContext { get; }
        }

        /// <summary>
        /// Performs the <see cref="IpiInstanceTransition"/> factory method.
        /// Sets up the internal environment and target creation strategies and prepares to access the IPI instance recursively.
        /// </summary>
        internal class Factory
        {
            /// <summary>
            /// The identifier to access the object creator, which is able to create a build up element with a specific behaviour.
            /// </summary>
            private const string s_IpiFactoryServiceId = "Siemens.Welrator.Lang.IPI.File.BL.BusinessLogicObjectFactory";

            /// <summary>
            /// The object factory to create dedicated IPI object instances.
            /// </summary>
            public IFileCoreObjectFactory IpiCoreObjectFactory { get; }

            /// <summary>
            /// The exportation context - able to support multi-file creation.
            /// </summary>
            public IIpiExportContext ExportContext { get; }

            /// <summary>
            /// The Item which should be exported - may be an instance or a type.
            /// </summary>
            public IBrowsable SelectedObject { get; }

            /// <summary>
            /// The block of the IEC/PLCbyCopy instance.
            /// </summary>
            public IDataBlockAccess DataBlock { get; }

            /// <summary>
            /// The transition translator for the export function.
            /// </summary>
            public Func<Parameters, IExportTransition> ExportTransitionFactoryMethod
            {
                [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "type", Justification = "IPI e.g. used type.")]
                get;
            }

            /// <summary>
            /// A helper method to extract the RId of the "real" business logic object instance, because the ICoreObject does not provide this information properly.
            /// </summary>
            public Func<ICoreObject, uint> GetRidMethod { get; }

            /// <summary>
            /// Instantiated the export transition factory for preparation in case of an IEC/PLCbyCopy typed datablock export operation.
            /// </summary>
            /// <param name="ipiCoreObjectFactory">Access to the IPI elements.</param>
            /// <param name="exportContext">The multi-file-export context. A factory type, which supports the export of multiple IEC/PLCbyCopy datablock instance types.</param>
            /// <param name="selectedObject">The Item which should be exported - may be an instance or a type.</param>
            /// <param name="dataBlock">The block of the IEC/PLCbyCopy instance.</param>
            /// <param name="exportTransitionFactoryMethod">The transition translator for the export function.</param>
            /// <param name="getRidMethod">A helper method to extract the RId of the "real" business logic object instance, because the ICoreObject does not provide this information properly.</param>
            public Factory(IFileCoreObjectFactory ipiCoreObjectFactory, IIpiExportContext exportContext, IBrowsable selectedObject, IDataBlockAccess dataBlock, Func<Parameters, IExportTransition> exportTransitionFactoryMethod, Func<ICoreObject, uint> getRidMethod)
            {
                // Only these three are checked. A null dataBlock is allowed and makes GetInstance
                // return null.
                if (ipiCoreObjectFactory == null)
                {
                    throw new ArgumentNullException("ipiCoreObjectFactory");
                }

                if (exportContext == null)
                {
                    throw new ArgumentNullException("exportContext");
                }

                if (selectedObject == null)
                {
                    throw new ArgumentNullException("selectedObject");
                }

                this.IpiCoreObjectFactory = ipiCoreObjectFactory;
                this.ExportContext = exportContext;
                this.SelectedObject = selectedObject;
                this.DataBlock = dataBlock;
                this.ExportTransitionFactoryMethod = exportTransitionFactoryMethod;
                this.GetRidMethod = getRidMethod;
            }

            /// <summary>
            /// Creates a factory ready to create the transition instance.
            /// </summary>
            /// <param name="exportContext">The multi-file-export context. A factory type, which supports the export of multiple IEC/PLCbyCopy datablock instance types.</param>
            /// <param name="exportObject">The Item which should be exported - may be an instance or a type.</param>
            /// <returns>The factory description for the upcoming transition steps.</returns>
            public static Factory Create(IIpiExportContext exportContext, IBrowsable exportObject)
            {
                // With no core object service, dataBlock stays null.
                ICoreObject coreObject = Siemens.Automation.Basics.Extensions.BasicsExtensions.GetService<Automation.ObjectFrame.ICoreObject>(exportObject);

                IDataBlockAccess dataBlock = null;

                if (coreObject != null)
                {
                    // A block that is not a data block also leaves dataBlock null.
                    dataBlock = Block.Factory.Create(coreObject) as IDataBlockAccess;
                }

                IFileCoreObjectFactory ipiCoreObjectFactory = exportContext.IpiTarget.LoadDlc<IFileCoreObjectFactory>(s_IpiFactoryServiceId);

                return new Factory(ipiCoreObjectFactory, exportContext, exportObject, dataBlock, DefaultExportTransitionFactoryMethod, DefaultGetRidMethod);
            }

            /// <summary>
            /// Extracts the rId from the given IIEC/PLC byCopy <paramref name="coreObject"/>.
            /// </summary>
            /// <param name="coreObject">the core object encapsulating the rID information.</param>
            /// <returns>the extracted rId which is required for the IPI .Details file.</returns>
            private static uint DefaultGetRidMethod(ICoreObject coreObject)
            {
                IIECPLObject iecPlcByCopyObject = coreObject.GetIECPLObject();
                var rId = new RId2(iecPlcByCopyObject.RId);
                return (uint)rId;
            }

            /// <summary>
            /// The default create method for IECPLByCopy instance export transition.
            /// </summary>
            /// <param name="parameters">The export parameters.</param>
            /// <returns>An IECPLByCopy instance specific IPI export transition.</returns>
            internal static IExportTransition DefaultExportTransitionFactoryMethod(Parameters parameters)
            {
                // Without a derived type, no type transition is created.
                ICoreObject type = parameters.DataBlock.GetDerivedType()?.CoreObject;
                if (type == null)
                {
                    return null;
                }

                string name = parameters.DataBlock.CoreObject.GetName();

                // This is true only when the object being exported is the type itself. The flag is
                // passed on to the type transition.
                bool isTypeExport = parameters.ExportObject.Equals(type);

                // The data block's name is passed, not the type's name.
                IpiTypeTransition.Factory factory = IpiTypeTransition.Factory.Create(parameters.CoreObjectFactory, parameters.ExportContext, name, type, isTypeExport);

                IExportTransition export = factory.GetInstance();

                return export;
            }

            /// <summary>
            /// Creates the instance without the preceding export function information - In case of type export returns the invalid transition object.
            /// </summary>
            /// <returns>The instanciated transition object.</returns>
            [SuppressMessage("Siemens.Welrator.PLCS.MemberSafety.ImplementationOfAccessors1", "PLCS1018:MS01 Getter returns a class.", Justification = "There have to be a factory creation even if nothing could be created - which is called NullTransition.")]
            public IExportTransition GetInstance()
            {
                // Returns null rather than an InvalidTransition. Exporter treats a null transition
                // as not exportable.
                if (this.DataBlock == null)
                {
                    return null;
                }

                return new IpiInstanceTransition(this);
            }
        }

        /// <summary>
        /// Performs the export operation based on the dedicated exported type.
        /// </summary>
        private IExportTransition InstanciatedType
        {
            get
            {
                // The type transition is created once and shared by CheckIsExportable, Export and
                // ExportImpl, so all three see the same logs and the same IPI object.
                if (m_IpiTypeTransition == null)
                {
                    var parameters = new Parameters(m_DataBlock, m_ExportObject, m_IpiCoreObjectFactory, m_ExportContext);
                    m_IpiTypeTransition = m_ExportTransitionFactoryMethod(parameters);
                }

                return m_IpiTypeTransition;
            }
        }

        /// <summary>
        /// Hidden constructor - use the factory <see cref="Factory.Create(IIpiExportContext, IBrowsable)"/> instead.
        /// </summary>
        /// <param name="factory">Its the calling factory.</param>
        private IpiInstanceTransition(Factory factory)
        {
            // Every field must be set before CheckIsExportable runs at the end, because it reads
            // the data block, the IPI object and the lazily built type transition.
            m_IpiCoreObjectFactory = factory.IpiCoreObjectFactory;
            m_ExportContext = factory.ExportContext;
            m_SelectedObject = factory.SelectedObject;
            m_ExportTransitionFactoryMethod = factory.ExportTransitionFactoryMethod;
            m_GetRidMethod = factory.GetRidMethod;

            // The log list must exist before CheckIsExportable adds entries to it.
            this.ErrorLogs = new List<LogEntryData>();
            m_DataBlock = factory.DataBlock;

            // This holds the data block's own core object. It names the block in log messages and
            // is passed on as the export object.
            m_ExportObject = m_DataBlock.CoreObject;

            // if the object got already exported, the exporter just references the element.
            m_ExportContext.ObjectMap.TryGetIpiObject(m_SelectedObject, out m_IpiObject);

            // This is evaluated once. Later changes to the block or the type do not change
            // IsExportable.
            this.IsExportable = this.CheckIsExportable();
        }

        /// <summary>
        /// Determines whether the IPI object instance got already exported.
        /// </summary>
        public bool IsExported
        {
            get
            {
                // An instance that is already in the object map counts as exported.
                return this.IpiObject != null;
            }
        }

        /// <summary>
        /// Internal error log observer.
        /// </summary>
        public IList<LogEntryData> ErrorLogs { get; }

        /// <summary>
        /// Checks whether the export state is valid or not.
        /// </summary>
        public bool IsExportable { get; }

        /// <summary>
        /// If the IECPLByCopy instance is not exported yet, it will start the isntance as well as type export.
        /// </summary>
        /// <returns>A value indicating if the export operation was successful. In case this value is false, the <see cref="ErrorLogs" /> will contain the error log entries. </returns>
        public bool Export()
        {
            // The type goes first because the instance builder needs the type's IPI object.
            IExportTransition type = this.InstanciatedType;

            // A type that is already exported is reused. A type that is not exportable is skipped
            // here, and IsExportable already reflects that.
            if (type != null && type.IsExportable && type.IsExported == false)
            {
                bool exportTypeSuccessful = type.Export();

                if (exportTypeSuccessful == false)
                {
                    // The type's log entries are copied so this transition's ErrorLogs explains
                    // the failure.
                    foreach (LogEntryData logEntry in this.InstanciatedType.ErrorLogs)
                    {
                        this.ErrorLogs.Add(logEntry);
                    }

                    return false;
                }
            }

            // Returns false when the instance is already exported or not exportable. True means
            // ExportImpl ran during this call.
            if (this.IsExportable && this.IsExported == false)
            {
                this.ExportImpl();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Its the IECPLByCopy instance export in IPI. The type itself got already exported or may be referenced in case it is already exported.
        /// </summary>
        public ICoreObject IpiObject
        {
            get
            {
                return m_IpiObject;
            }
        }

        /// <summary>
        /// Checks if the export functionality is supported on the given element.
        /// </summary>
        /// <returns>If false, the <see cref="ErrorLogs" /> are set - otherwise exportable. The exportable status depends on the IxsaLor Environment.</returns>
        private bool CheckIsExportable()
        {
            // An instance that is already mapped is exportable without the other checks and logs
            // nothing.
            if (this.IsExported)
            {
                return true;
            }

            // The interface comparison runs only when the block itself is up to date.
            bool isUpToDate = m_DataBlock.GetIsUpToDate() && this.IsInterfaceConsistentWithType();

            // This is evaluated even for a stale block, so the type's reasons are logged as well.
            bool isInstanciatedTypeExportable = this.InstanciatedType != null && this.InstanciatedType.IsExportable;

            bool isUnlinkedBlock = m_DataBlock.IsUnlinkedBlock;

            if (isUpToDate && isInstanciatedTypeExportable && !isUnlinkedBlock)
            {
                return true;
            }
            else
            {
                // Every applicable reason is logged, not just the first: unlinked block, then type
                // errors, then not up to date.
                if (isUnlinkedBlock)
                {
                    this.ErrorLogs.Add(this.CreateErrorLogEntryData("BL_IpiExportErrorUnlinkedDatablock"));
                }

                if (!isInstanciatedTypeExportable && this.InstanciatedType != null)
                {
                    foreach (LogEntryData logEntry in this.InstanciatedType.ErrorLogs)
                    {
                        this.ErrorLogs.Add(logEntry);
                    }
                }

                if (!isUpToDate)
                {
                    this.ErrorLogs.Add(this.CreateErrorLogEntryData("BL_IpiExportErrorNotUpToDateDatablock"));
                }

                return false;
            }
        }

        /// <summary>
        /// Checks if the interface of the instance is consistent to the interface of the type.
        /// If this is not the case the interface should be updated and the export should not be started.
        /// </summary>
        /// <returns>true if the instance is consistent with the type.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
            Justification = "null check is performed explicitly before call of DerivedType")]
        private bool IsInterfaceConsistentWithType()
        {
            DateTime instanceInterfaceModified =
                m_DataBlock.As<ITimestampData>()
                    .InterfaceModified;

            IBlockAccess typeBlock = m_DataBlock.GetDerivedType();

            // A missing or invalid type counts as inconsistent. It is logged as "not up to date".
            if (typeBlock == null || typeBlock is InvalidBlock)
            {
                return false;
            }

            DateTime typeInterfaceModified =
                typeBlock.As<ITimestampData>()
                    .InterfaceModified;

            // For user types and system data types, an instance interface changed at the same time
            // as the type's or later passes. Every other type needs exactly equal timestamps.
            if (typeBlock is UserType || typeBlock is SystemDatatype)
            {
                return DateTime.Compare(instanceInterfaceModified, typeInterfaceModified) >= 0;
            }

            return instanceInterfaceModified == typeInterfaceModified;
        }

        /// <summary>
        /// Prepares the necessary information to export the IECPLByCopy instance.
        /// </summary>
        /// <param name="builder">Calls the file builder, which supports the export of the IPI file.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
            Justification = "null check is performed explicitly before call of AccessService")]
        private void InitialiseInstanceBuilder(IIpiInstanceBuilder builder)
        {
            ICoreAttributes coreAttributes = m_DataBlock.As<ICoreAttributes>();

            IGeneralBlockSourceData generalBlockSourceData = m_DataBlock.As<IGeneralBlockSourceData>();
            // The instance id is derived from the block's creation id, so repeated exports of the
            // same block give the same GUID.
            Guid instanceId = CreateInstanceId(generalBlockSourceData.CreationId);

            IBlockAccess iecPlcByCopyType = m_DataBlock.GetDerivedType();
            IGeneralBlockSourceData typeBlockSourceData = iecPlcByCopyType.As<IGeneralBlockSourceData>();
            // The type is referenced by a GUID built from its creation id in the same way.
            Guid instanceType = CreateInstanceId(typeBlockSourceData.CreationId);

            uint rId = m_GetRidMethod(m_DataBlock.CoreObject);

            IDictionary<System.Globalization.CultureInfo, string> blockComment = m_DataBlock.GetBlockComment();

            IDictionary<string, IDictionary<System.Globalization.CultureInfo, string>> blockInterfaceComments = m_DataBlock.GetBlockInterfaceComments();

            IObjectOriginInfoData objectOriginInfo = m_DataBlock.As<IObjectOriginInfoData>();

            builder.SetRId(rId)
                .SetInstanceType(instanceType.ToString())
                .SetIpiInstanceId(instanceId)
                .SetName(coreAttributes.Name)
                .SetNumber(generalBlockSourceData.Number)
                .SetBlockType(m_DataBlock.BlockTypeString)
                .SetIsOptimized(m_DataBlock.IsOptimizedBlock)
                .SetBlockInterfaceComments(blockInterfaceComments)
                .SetComment(blockComment);

            // Origin info is optional. Without it, the builder gets no origin ids.
            if (objectOriginInfo != null)
            {
                builder.SetOriginInfo(objectOriginInfo.ClientId, objectOriginInfo.DetailsId);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
            Justification = "null check is performed explicitly before usage of DataStructure")]
        private void ExportImpl()
        {
            ICoreObject ipiObject;
            // The map is checked again because the same selected object may have been exported
            // since this transition was built. The existing IPI object is then reused.
            if (m_ExportContext.ObjectMap.TryGetIpiObject(m_SelectedObject, out ipiObject))
            {
                m_IpiObject = ipiObject;
                return;
            }

            // This is the type's IPI object, which Export produced or reused before calling this
            // method.
            ICoreObject ipiTypeObject = this.InstanciatedType.IpiObject;
            IIpiInstanceBuilder builder = m_IpiCoreObjectFactory.GetIpiInstanceBuilder(
                m_ExportContext.IpiTarget, ipiTypeObject);

            this.InitialiseInstanceBuilder(builder);

            m_IpiObject = m_IpiCoreObjectFactory.CreateIpiInstance(builder);

            // The mapping is registered so later exports of the same selected object only
            // reference this instance.
            m_ExportContext.ObjectMap.RegisterMapping(m_SelectedObject, m_IpiObject);
        }

        [SuppressMessage("Siemens.CodeQuality", "G1004:AvoidCallingProblematicMethods", MessageId = "System.BitConverter.GetBytes", Justification = "no localization required")]
        private static Guid CreateInstanceId(long creationId)
        {
            // BitConverter uses the machine's byte order. On little endian, creation id 1 gives 01
            // followed by seven zero bytes.
            byte[] value = BitConverter.GetBytes(creationId);
            byte[] guid = new byte[16];

            // Only the first 8 bytes are filled and the last 8 stay zero. Creation id 1 gives
            // 00000001-0000-0000-0000-000000000000.
            Array.Copy(value, guid, value.Length);

            return new Guid(guid);
        }

        private LogEntryData CreateErrorLogEntryData(string errorMsgResId)
        {
            // The resource text gets the data block's name as its argument.
            string messageInformation = new Automation.Basics.MultiLanguageString(errorMsgResId, "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic", m_ExportObject.GetName()).ToString();
            return new LogEntryData(Automation.CommonServices.FeedbackService.NotificationType.Error, messageInformation);
        }

        private readonly IIpiExportContext m_ExportContext;

        private readonly IBrowsable m_SelectedObject;

        private readonly IFileCoreObjectFactory m_IpiCoreObjectFactory;

        private readonly IDataBlockAccess m_DataBlock;

        private readonly ICoreObject m_ExportObject;

        private ICoreObject m_IpiObject;

        private IExportTransition m_IpiTypeTransition;

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "type", Justification = "The providing context does use type information for creation process (namely GetRidMethod getting a TypeId).")]
        private readonly System.Func<Parameters, IExportTransition> m_ExportTransitionFactoryMethod;

        private readonly Func<ICoreObject, uint> m_GetRidMethod;
    }
}
