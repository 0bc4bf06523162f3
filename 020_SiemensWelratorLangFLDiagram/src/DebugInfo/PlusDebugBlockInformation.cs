using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.ModelAccess.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Plus = Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Provides debug block information for plus.
    /// </summary>
    [CoreClass(typeof(CoreXmlBlob))]
    internal class PlusDebugBlockInformation : DebugInfoXmlAccess, IDebugBlockInformation,
        IMonitoringContext
    {
        /// <summary>
        /// Monitoring session.
        /// </summary>
        private sealed class MonitoringSession
        {
            /// <summary>
            /// Gets or sets the monitoring service.
            /// </summary>
            public Plus.Runtime.IMonitoringService MonitoringService { get; private set; }

            /// <summary>
            /// Gets the debugging services.
            /// </summary>
            public Plus.Runtime.IDebuggingServices DebuggingServices { get; }

            /// <summary>
            /// Gets the ident manager.
            /// </summary>
            private IIdentManager IdentManager { get; }

            /// <summary>
            /// Gets or sets the ident manager cookie.
            /// </summary>
            private IIdentManagerCookie IdentManagerCookie { get; set; }



            /// <summary>
            /// Initializes a new instance of the <see cref="MonitoringSession"/> class.
            /// </summary>
            /// <param name="monitoringService">The monitoring service.</param>
            /// <param name="debuggingServices">The debugging services.</param>
            /// <param name="identManager">The ident manager.</param>
            public MonitoringSession(Plus.Runtime.IMonitoringService monitoringService,
                Plus.Runtime.IDebuggingServices debuggingServices, IIdentManager identManager)
            {
                // The ident manager cookie is not taken here; it is acquired lazily on the first
                // operand lookup.
                MonitoringService   = monitoringService;
                DebuggingServices   = debuggingServices;
                IdentManager = identManager;
            }

            /// <summary>
            /// Updates the debug values of this session.
            /// </summary>
            public void Update()
            {
                MonitoringService.UpdateAppendedValues();
            }

            /// <summary>
            /// Looks up the operand for the given reference id.
            /// </summary>
            /// <param name="refId">The reference id.</param>
            /// <returns>the operand or null if it could not be found.</returns>
            public IOperand LookupOperand(int refId)
            {
                // The cookie is registered in LobLookupOnly mode on first use and kept until
                // Close, so repeated lookups reuse one registration.
                if (IdentManagerCookie == null) {
                    AcquireIdentManagerCookie();
                }

                // Any ident that is not an IOperand results in null rather than an exception.
                return IdentManager.Get(refId) as IOperand;
            }

            /// <summary>
            /// Closes this session.
            /// </summary>
            public void Close()
            {
                // The cookie is released before the service is cleared; after Close, Update would
                // throw because MonitoringService is null.
                ReleaseIdentManagerCookie();

                //Invalidate the service.
                MonitoringService = null;
            }


            private void AcquireIdentManagerCookie()
            {
                IdentManagerCookie =
                    IdentManager.Register(IdentManagerRegisterMode.LobLookupOnly);
            }

            private void ReleaseIdentManagerCookie()
            {
                // Disposal is null-tolerant, so closing a session that never looked up an operand
                // is allowed.
                IdentManagerCookie?.Dispose();
                IdentManagerCookie = null;
            }
        }

        /// <summary>
        /// Monitoring block describing the code block being monitored.
        /// </summary>
        private sealed class MonitorBlock : Plus.Runtime.IMonitoringBlock
        {
            /// <summary>
            /// Gets the look up operator delegate.
            /// </summary>
            private Func<int, IOperand> OperandLookUp { get; }


            /// <summary>
            /// Gets the block number.
            /// </summary>
            public int BlockNumber { get; }

            /// <summary>
            /// Gets the block type.
            /// </summary>
            public BlockClass BlockType { get; }



            /// <summary>
            /// Initializes a new instance of the <see cref="MonitorBlock"/> class.
            /// </summary>
            /// <param name="codeBlock">The code block.</param>
            /// <param name="operandLookUp">The look up function for <see cref="IOperand"/>s.</param>
            public MonitorBlock(IBlock codeBlock, Func<int, IOperand> operandLookUp)
            {
                // Number and type are copied at construction, so later changes on the block are
                // not reflected in this monitoring block.
                BlockNumber = codeBlock.Number;
                BlockType   = codeBlock.Blocktype;

                OperandLookUp = operandLookUp;
            }


            public IOperand GetOperand(int refId)
            {
                // Lookups are forwarded to the delegate, which resolves the current session at
                // call time.
                return OperandLookUp(refId);
            }
        }




        /// <summary>
        /// Gets the code block.
        /// </summary>
        private ICodeBlock CodeBlock { get; }

        /// <summary>
        /// Gets the dlc manager.
        /// </summary>
        private IDlcManager DlcManager { get; }

        /// <summary>
        /// Gets or sets the current monitoring session of this debug information.
        /// </summary>
        private MonitoringSession CurrentMonitoringSession { get; set; }

        /// <summary>
        /// Gets the debug description service.
        /// </summary>
        private IDebugDescriptionService DebugDescriptionService {
            get {
                // The cast is unchecked, so a compiler description service without debug support
                // throws InvalidCastException here.
                return (IDebugDescriptionService) CodeBlock.DlcLocater().GetCommonService<ICompilerDescriptionService>();
            }
        }


        /// <summary>
        /// Gets a value indicating whether this debugging information is a "plus" type debugging information.
        /// </summary>
        public bool IsPlusDebugBlockInformation { get; } = true;



        /// <summary>
        /// Initializes a new instance of the <see cref="PlusDebugBlockInformation"/>-Class.
        /// </summary>
        /// <param name="codeBlock"></param>
        /// <param name="dlcManager"></param>
        public PlusDebugBlockInformation(ICodeBlock codeBlock, IDlcManager dlcManager)
        {
            if (codeBlock == null) {
                throw new ArgumentNullException(nameof(codeBlock));
            }

            if (dlcManager == null) {
                throw new ArgumentNullException(nameof(dlcManager));
            }

            //store the codeblock for the client block
            CodeBlock  = codeBlock;
            // Both dependencies are required; the checks above reject null before anything is
            // stored.
            DlcManager = dlcManager;

            // Get the working context from the dlcLocator because the parent of the object is not available when this constructor is called.
            DebugInfoWorkingContext = codeBlock.DlcLocater().WorkingContext;
        }


        /// <summary>
        /// Gets the debug block supplier.
        /// </summary>
        /// <returns></returns>
        public IDebugBlockSupplier GetDebugBlockSupplier()
        {
            // A new supplier is built on every call and nothing is cached, which is why
            // ReleaseDebugBlockSupplier has nothing to do.
            return CreateDebugBlockSupplier();
        }

        /// <summary>
        /// Releases the debug block supplier.
        /// </summary>
        public void ReleaseDebugBlockSupplier()
        {
        }

        /// <summary>
        /// Releases all currently used <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.IDebugUnitSupplier"/>s.
        /// </summary>
        public void ReleaseAllDebugUnitSuppliers()
        {
        }

        /// <summary>
        /// Gets the debug block ident cache.
        /// </summary>
        /// <value>The debug block ident cache; always null.</value>
        public IDebugBlockIdentCache DebugBlockIdentCache {
            get {
                return null;
            }
        }

        /// <summary>
        /// Gets the version of the debug information we can provide.
        /// </summary>
        Version IDebugBlockInformation.Version {
            get {
                // The version is read from the loadable block model, not from the value
                // StoreDataVersion writes.
                return LoadableCodeBlockDataAccess.FromCodeBlock(CodeBlock.CoreObject).ModelAccess.BlockDebugInformationVersion;
            }
        }


        /// <summary>
        /// Gets the length in byte of the statement with the given address.
        /// </summary>
        /// <param name="sac">The absolute address of the statement.</param>
        /// <returns>always -1</returns>
        public int GetStatementLength(long sac)
        {
            return -1;
        }

        /// <summary>
        /// Starts debugging of this data.
        /// </summary>
        public void StartDebug()
        {
            // A second StartDebug while a session is open keeps the existing session.
            if (CurrentMonitoringSession != null)
                return;

            // CreateMonitoringSession returns null when no debug data can be deserialized, so the
            // session stays absent and later StartDebug calls retry.
            CurrentMonitoringSession = CreateMonitoringSession();
        }

        /// <summary>
        /// Recalculates all operands in the plus monitoring service.
        /// </summary>
        public void Recalculate(IDebugWatchJob debugWatchJob)
        {
            // The watch job is ignored; all appended values of the session are refreshed, and with
            // no session this does nothing.
            CurrentMonitoringSession?.Update();
        }

        /// <summary>
        /// Ends debugging of this data.
        /// </summary>
        public void EndDebug()
        {
            // The session is closed before the reference is cleared, so its ident manager cookie
            // is disposed.
            CurrentMonitoringSession?.Close();
            CurrentMonitoringSession = null;
        }

        /// <summary>
        /// Serializes the monitoring information of this block info.
        /// </summary>
        /// <param name="streamWriter">The write function where stream parameter is given.</param>
        /// <param name="dataVersion"></param>
        public void Serialize(Action<Stream> streamWriter, Version dataVersion)
        {
            if (streamWriter == null) {
                throw new ArgumentNullException(nameof(streamWriter));
            }

            if (dataVersion == null) {
                throw new ArgumentNullException(nameof(dataVersion));
            }

            // The stream is closed by the using block before the blob is stored, so the written
            // content is complete when it is handed over.
            var data = new CoreXmlBlob();
            using (Stream stream = data.GetStream(BlobMode.Write)) {
                streamWriter(stream);
            }

            StoreCoreXmlBlob(data);
            // The version is stored after the blob because StoreCoreXmlBlob writes a fixed version
            // that this call then overwrites.
            StoreDataVersion(dataVersion);
        }

        /// <summary>
        /// Deserializes the the monitoring information of this block info.
        /// </summary>
        /// <param name="streamReader">The read function where stream parameter is given.</param>
        public void Deserialize(Action<Stream, Version> streamReader)
        {
            if (streamReader == null) {
                throw new ArgumentNullException(nameof(streamReader));
            }

            CoreXmlBlob coreXmlBlob = LoadCoreXmlBlob();
            // With no stored blob, the reader is never invoked, so callers must handle their
            // output staying unset.
            if (coreXmlBlob == null) {
                return;
            }

            using (Stream stream = coreXmlBlob.GetStream(BlobMode.Read)) {
                // The version is read alongside the stream so the reader can interpret the data
                // format.
                streamReader(stream, LoadDataVersion());
            }
        }


        /// <summary>
        /// Stores the <see cref="T:Siemens.Automation.ObjectFrame.CoreXmlBlob"/> object holding the debug information.
        /// </summary>
        /// <param name="coreXmlBlob">The new <see cref="T:Siemens.Automation.ObjectFrame.CoreXmlBlob"/> holding the new debug information data or null.</param>
        protected override void StoreCoreXmlBlob(CoreXmlBlob coreXmlBlob)
        {
            // The loadable binary is cast directly, so it must implement
            // IPlusLoadableCodeBlockBinary or this throws.
            IPlusLoadableCodeBlockBinary plusLoadableCodeBlockBinary 
                = (IPlusLoadableCodeBlockBinary) CodeBlock.LoadableBinary;

            plusLoadableCodeBlockBinary.BlockDebugInformation        = coreXmlBlob;
            plusLoadableCodeBlockBinary.BlockDebugInformationVersion = new Version(1, 0, 0, 0);
        }

        /// <summary>
        /// Loads the current <see cref="T:Siemens.Automation.ObjectFrame.CoreXmlBlob"/> object holding the debug information.
        /// </summary>
        /// <returns>Returns the debug information <see cref="T:Siemens.Automation.ObjectFrame.CoreXmlBlob"/> or null,  if not debug information is present.</returns>
        protected override CoreXmlBlob LoadCoreXmlBlob()
        {
            // The cast is unchecked, but a null binary yields null through the null-conditional
            // access.
            var plusLoadableCodeBlockBinary = (IPlusLoadableCodeBlockBinary)CodeBlock.LoadableBinary;

            return plusLoadableCodeBlockBinary?.BlockDebugInformation;
        }

        /// <summary>
        /// Loads the data version property of the debug information.
        /// </summary>
        /// <returns>Returns the debug information <see cref="T:System.Version"/> or null,  if not debug information is present.</returns>
        protected override Version LoadDataVersion()
        {
            var plusLoadableCodeBlockBinary = (IPlusLoadableCodeBlockBinary)CodeBlock.LoadableBinary;
            return plusLoadableCodeBlockBinary?.BlockDebugInformationVersion;
        }

        /// <summary>
        /// Stores the data version property of the debug information.
        /// </summary>
        /// <param name="dataVersion">The new debug data <see cref="T:System.Version"/>.</param>
        protected override void StoreDataVersion(Version dataVersion)
        {
            var plusLoadableCodeBlockBinary = (IPlusLoadableCodeBlockBinary)CodeBlock.LoadableBinary;
            plusLoadableCodeBlockBinary.BlockDebugInformationVersion = dataVersion;
        }



        #region IMonitoringContext Members


        IDebugUnitSupplier IMonitoringContext.GetDebugUnitSupplier(ICompileUnit compileUnit)
        {
            // A supplier is only handed out while a monitoring session is open; without one this
            // returns null.
            if (compileUnit == null)
                throw new ArgumentNullException("compileUnit");

            //There should be a monitoring session open
            if (CurrentMonitoringSession == null) {
                return null;
            }

            //Get the DLC
            string dlcName =  DebugDescriptionService.GetDebugUnitSupplier(compileUnit);

            // We need to take the dlc which contains the IDebugUnitSupplier service.
            var debugUnitSupplier =
                (Plus.Runtime.IMonitoringSupplier) DlcManager.Load(dlcName, true);

            // The cast is unchecked, so only a missing DLC gives null; a DLC of another type
            // throws InvalidCastException.
            if (debugUnitSupplier == null) {
                return null;
            }

            //Initialize it
            debugUnitSupplier.Initialize(CurrentMonitoringSession.MonitoringService, compileUnit.RefID);

            //Attach the compileunit
            var supplier = (IDebugUnitSupplier)debugUnitSupplier;
            supplier.AttachCompileUnit(compileUnit);

            //and return it
            return supplier;
        }

        bool IMonitoringContext.SupportsMonitoring(ICompileUnit compileUnit)
        {
            if (compileUnit == null) {
                throw new ArgumentNullException(nameof(compileUnit));
            }

            // Only a null DLC name counts as unsupported; an empty name is still reported as
            // supported.
            return (DebugDescriptionService.GetDebugUnitSupplier(compileUnit) != null);
        }

        void IMonitoringContext.ReleaseDebugUnitSupplier(IDebugUnitSupplier debugUnitSupplier)
        {
            if (debugUnitSupplier == null) {
                throw new ArgumentNullException(nameof(debugUnitSupplier));
            }

            // The supplier is detached before Close, reversing the order used in
            // GetDebugUnitSupplier.
            debugUnitSupplier.DetachCompileUnit();

            (debugUnitSupplier as Plus.Runtime.IMonitoringSupplier)?.Close();
        }

        IStructureMonitoringSupplier IMonitoringContext.GetStructureMonitoringSupplier()
        {
            if (CurrentMonitoringSession == null) {
                return null;
            }

            var structureMonitoringSupplier = GetStructureMonitoringSupplier();

            // A supplier that is not an IMonitoringSupplier is returned uninitialized.
            var initialisable = structureMonitoringSupplier as Plus.Runtime.IMonitoringSupplier;
            if (initialisable == null) {
                return structureMonitoringSupplier;
            }

            //Initialize it
            initialisable.Initialize(CurrentMonitoringSession.MonitoringService, null);

            return structureMonitoringSupplier;

        }

        #endregion



        #region Creation functions

        private MonitoringSession CreateMonitoringSession()
        {
            Plus.Runtime.IDebuggingServices debuggingServices = GetDebuggingServices();
            // Null here means no deserialized debug data, and therefore no session is created.
            if (debuggingServices == null) {
                return null;
            }

            // The lambda reads CurrentMonitoringSession at call time, because the session is built
            // after this block and assigned by StartDebug; a lookup before that assignment, or
            // after EndDebug, dereferences null.
            var monitorBlock = new MonitorBlock(CodeBlock, refId => CurrentMonitoringSession.LookupOperand(refId));
            var monitoringService = debuggingServices.GetMonitoringService(monitorBlock);
            var identManager = (IIdentManager) CodeBlock.IdentManager;

            return new MonitoringSession(monitoringService, debuggingServices, identManager); ;
        }

        private IDebugBlockSupplier CreateDebugBlockSupplier()
        {
            string dlcName = DebugDescriptionService.GetDebugBlockSupplier(CodeBlock);
            // Only null means the block has no supplier; an empty name is passed on to the DLC
            // manager.
            if (dlcName == null) {
                return null;
            }
            Plus.Runtime.IDebuggingServices debuggingServices;
            // An open session's debugging services are reused; otherwise the debug data is
            // deserialized again for this call.
            if (CurrentMonitoringSession != null) {
                debuggingServices = CurrentMonitoringSession.DebuggingServices;
            } else {
                debuggingServices = GetDebuggingServices();
            }
            if (debuggingServices == null) {
                return null;
            }
            // The loaded the dlc could contain more services about debug information.  So we need to take the right dlc.


            var dlc = (IDebugBlockSupplierPlusFactory) DlcManager.Load(dlcName, true);
            // The unchecked cast throws if the loaded DLC does not implement the factory
            // interface.
            return dlc.CreateDebugBlockSupplier(debuggingServices);
        }

        private Plus.Runtime.IDebuggingServices GetDebuggingServices()
        {
            Plus.Runtime.IDebuggingServiceFactory factory = GetDebuggingServiceFactory();

            Plus.Runtime.IDebuggingServices debuggingServices = null;
            // The factory is called only when a blob exists; otherwise debuggingServices stays
            // null.
            Deserialize((stream, version) =>
                debuggingServices = factory.CreateDebuggingServices(stream, CodeBlock.PLC, version));

            return debuggingServices;
        }

        private Plus.Runtime.IDebuggingServiceFactory GetDebuggingServiceFactory()
        {
            // The factory DLC is looked up by the full name of its interface type.
            return (Plus.Runtime.IDebuggingServiceFactory) DlcManager.Load(typeof(Plus.Runtime.IDebuggingServiceFactory).FullName, true);
        }

        private IStructureMonitoringSupplier GetStructureMonitoringSupplier()
        {
            var loadFilter = new DlcLoadFilter
            {
                InterfaceIds = new Collection<string> {typeof(IStructureMonitoringSupplier).FullName}
            };
            // Single throws unless exactly one loaded DLC implements IStructureMonitoringSupplier.
            return DlcManager.Load(loadFilter).OfType<IStructureMonitoringSupplier>().Single();
        }

        #endregion

    }
}
