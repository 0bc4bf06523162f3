/*
 * Opens every system library project folder that exists when the manager is attached to a working
 * context, and keeps one data entry per opened library with prepared version-GUID queries. Lookups
 * of instructions, library types, OBs and block parts then walk these entries in load order, and
 * the first match wins. When the context closes, the projects are closed and the list is emptied.
 * Static helpers serve system library generation: they scan folders for *_content.xml, parse
 * content XML into GUID and meta maps, keep the newest library per GUID, decide whether an
 * existing combined library is equal, needs a delta merge or needs a full rebuild, and copy
 * directory trees.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using IPackageInfo = Siemens.Automation.ObjectFrame.IPackageInfo;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Documents.DocumentService.TIA.Int;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System.Xml;
using Siemens.Automation.Utilities;

using Siemens.Welrator.Lang.PlcLibrary;
using Siemens.Welrator.Lang.PlcLibrary.PLInternal.Replaceable;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Automation.Umac.BL.Transport;
using Siemens.Automation.ReleaseManagement;
using Siemens.Welrator.Lang.Library.SystemLibrary.Toolbox;
using Siemens.Welrator.Lang.Library.PRJ.Instructions;
using Siemens.Welrator.Lang.Platform;
using Siemens.Automation.ObjectFrame.BL.Persistence;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    // Because of somewhat "circular dependencies" (via library content search) 
    // we have coded the LCS as Dlc (Service) Siemens.Simatic.Lang.PlcLibrary.DOL.LCSResourceManagerService
    // see class LCSResourceManagerService

    /// <summary>
    /// Loads the available libraries
    /// </summary>
    internal sealed class SysLibResourceManager : IDlc, ISysLibResourceManagerPrivate, ISysLibResourceManagerInternal
    {

        /// <summary>
        /// One entry per opened system library, in the order of the configured project paths. It is
        /// null until LoadLib runs and becomes an empty list after CloseLib, so lookups made before
        /// PostAttach or after closing find nothing or fail.
        /// </summary>
        public IList<ISysLibResourceManagerData> LibPersistenceDatas { get; private set; }

        /// <summary>
        /// Cached service from the primary project. The LCSResourceManagerService getter replaces
        /// it whenever it is null or reports IsLoaded as false, so a stale instance is never handed
        /// out.
        /// </summary>
        private ILCSResourceManagerService m_LCSResourceManagerService = null;

        /// <summary>
        /// For Upgrade special handling
        /// </summary>
        private ILCSResourceManagerService m_LCSResourceManagerServiceDuringUpgrade = null;

        /// <summary>
        /// Set either by the library-scope constructor or by IDlc.Attach. Every service resolution
        /// and every project open below goes through it.
        /// </summary>
        private IWorkingContext m_WorkingContext;


        /// <summary>
        /// Resolved again on each access instead of cached, so it always reflects the common
        /// service currently registered for m_WorkingContext.
        /// </summary>
        private ICommandProcessor CommandProcessor
        {
            get
            {
                return ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(this.m_WorkingContext);
            }
        }


        /// <summary>
        /// The LCSResourceManagerService (for the library containing data needed during OfflineOnline context (non transaction)
        /// </summary>
        /// <value>The LCS resource manager service.</value>
        public ILCSResourceManagerService LCSResourceManagerService
        {
            get
            {
                // The service is reloaded when it was never loaded or has been unloaded since.
                // Each step of the chain (project manager, primary project, its working context)
                // may be missing, and any gap leaves proj null.
                if (this.m_LCSResourceManagerService == null || !this.m_LCSResourceManagerService.IsLoaded)
                {
                    var proj = m_WorkingContext.DlcResolver.Get<IPrimaryProjectManager>()?.PrimaryProject?.WorkingContext;

                    // The "as" cast yields null when the loaded object is not an
                    // LCSResourceManagerService. Together with a null proj, that sends control
                    // into the fallback below.
                    this.m_LCSResourceManagerService = proj?.DlcManager.Load("Siemens.Simatic.Lang.PlcLibrary.DOL.LCSResourceManagerService") as LCSResourceManagerService;

                    // Bug 812449: ST: NPE when compile block with wrong interface.
                    // when writing back the block model (model connected to ENO) was not found (because it comes from the syslib).
                    // The reason for this situation is for the black box tests the LCSService is not load via plcelements.dll,
                    // but instead by the (Black box) test code.
                    // In this case the developer copied the syslib instead of referencing it. The dll of the black box tests is than running without the LCSService. (=> Problem SysLibAdapter). To resolve this, when automated tests are running fallback to the LCSService embedded in syslib. 
                    if (this.m_LCSResourceManagerService == null)
                    {
                        // The fallback result is not stored in m_LCSResourceManagerService, so the
                        // next access tries the primary project again before falling back.
                        return this.LCSResourceManagerServiceDuringUpgrade;
                    }
                }

                return this.m_LCSResourceManagerService;
            }
        }

        /// <summary>
        /// For Upgrade special handling
        /// </summary>
        /// <value>The LCS resource manager service.</value>
        private ILCSResourceManagerService LCSResourceManagerServiceDuringUpgrade
        {

            // Loads the service through the DLC manager of the working context that belongs to the
            // first opened system library. It therefore needs LoadLib to have added at least one
            // entry to LibPersistenceDatas.
            get
            {
                if (this.m_LCSResourceManagerServiceDuringUpgrade == null || !this.m_LCSResourceManagerServiceDuringUpgrade.IsLoaded)
                {
                    this.m_LCSResourceManagerServiceDuringUpgrade = ((IDlc)this.LibPersistenceDatas.FirstOrDefault().LibPersistence).WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.PlcLibrary.DOL.LCSResourceManagerService") as LCSResourceManagerService;
                }

                return this.m_LCSResourceManagerServiceDuringUpgrade;
            }


        }

        private bool IsSyslibEUCRAEnabled
        {
            get
            {
                // The feature toggle is read on every access, so GetDocumentSystemLibraryContexts
                // follows the toggle at call time rather than at attach time.
                return Siemens.Welrator.Lang.SharedServices.FeatureToggles.FeatureSyslibEUCRA.IsFeatureEnabled();
            }
        }



        /// <summary>
        /// Methode wird einmalig mit dem SysLibResourceManager aufgerufen.
        /// </summary>
        /// <param name="workingContext"></param>
        public SysLibResourceManager(IWorkingContext workingContext)
        {
            // Used only while a library is being created. The scope check below rejects any
            // working context whose Scope string is not exactly "Library".
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }
            this.m_WorkingContext = workingContext;
            // An ordinal, case-sensitive string comparison, so a scope such as "library" is also
            // rejected with a BlockLogicException.
            if ("Library" != this.m_WorkingContext.Scope)
            {
                throw new BlockLogicException("WorkingContext.Scope: '" + this.m_WorkingContext.Scope + "' is not 'Library'. This method is only allowed while library creation!");
            }
        }

        /// <summary>
        /// Parameterless constructor for loading as a DLC. The working context arrives later
        /// through IDlc.Attach, and PostAttach then loads the libraries.
        /// </summary>
        public SysLibResourceManager()
        {
        }


        bool IDlc.Attach(IWorkingContext workingContext)
        {
            // Attach only stores the context and always reports success. Opening the libraries is
            // left to PostAttach, so that the context is fully attached when LoadLib runs.
            this.m_WorkingContext = workingContext;

            return true;
        }

        void IDlc.PostAttach()
        {
            // Subscribes to closing before loading. A context that closes after PostAttach
            // therefore always reaches CloseLib and the reset of the cached services.
            this.m_WorkingContext.WorkingContextClosingEvent += this.OnWorkingContextClosing;
            // LoadLib throws a FileLoadException when an existing folder cannot be opened as a
            // persistence. The exception leaves PostAttach, with the closing handler already
            // registered.
            this.LoadLib();
        }

        private void OnWorkingContextClosing(object sender, EventArgs e)
        {
            // Closes all opened library projects first. The cached services are cleared
            // afterwards, so that a later access reloads them instead of using instances tied to
            // the closed context.
            this.CloseLib();
            this.m_LCSResourceManagerService = null;
            this.m_LCSResourceManagerServiceDuringUpgrade = null;
        }

        void IDlc.PreDetach()
        {
        }

        void IDlc.Detach()
        {
        }

        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            // Returns null instead of a copy of this manager for the given context.
            return null;
        }

        PreDetachResults IDlc.CanUnload
        {
            get
            {
                // Always reports NotNow, so the DLC manager is never told that this manager can be
                // unloaded at this point.
                return PreDetachResults.NotNow;
            }
        }

        string IDlc.ClassName
        {
            get { return this.GetType().FullName; }
        }

        IWorkingContext IDlc.WorkingContext
        {
            get { return m_WorkingContext; }
        }

        /// <summary>
        /// Retrieves important information of the given library. E.g. the TargetPLC-Family and TargetPLC-Version of the library. 
        /// </summary>
        /// <param name="controllerTarget">Here you can pass the controller target associated with the library</param>
        /// <returns></returns>
        public string GetLibraryPLCFamily(ICoreObject controllerTarget)
        {
            return LCSDefines.GetLibraryPLCFamily(controllerTarget);
        }


        /// <summary>
        /// Loads the required built-in libraries like the S7-BRIVOBEX instructions etc. (Must been called once in IDlc.PostAttach().)
        /// </summary>
        internal IEnumerable<ICorePersistence> LoadLib()
        {
            // Each returned path is treated as a project folder. Folders that do not exist are
            // skipped or rejected, depending on the scope check further down.
            string[] projPath = PLCLibraryUtilities.GetSystemLibraryProjectsPath();
            // The $versionGuid parameter is not bound here.
            // GetTypeCoreObjectFromLib(IQueryExpression, Guid, ICoreContext) sets it before each
            // execution, so one prepared query serves every lookup.
            string libElementQueryString =
                "USING Siemens.Automation.ObjectFrame " +
                "USING Siemens.Automation.DomainModel " +
                "SELECT type.OBJECTS " +
                "FROM " + IECPLInstructionData.FullName + " type WHERE type.ICoreTypeObjectAttributes.VersionId = $versionGuid";

            string typeElementQueryString =
                "USING Siemens.Automation.ObjectFrame " +
                "USING Siemens.Automation.DomainModel " +
                "SELECT type.OBJECTS " +
                "FROM " + IECPLLibraryTypeData.FullName + " type WHERE type.ICoreTypeObjectAttributes.VersionId = $versionGuid";

            // A new list is created on each call. Entries from an earlier call are not closed
            // here, only dropped from the list.
            LibPersistenceDatas = new List<ISysLibResourceManagerData>();
            foreach (string myProjPath in projPath)
            {
                // A missing folder is tolerated only in library scope, where the system library
                // itself is being created. In any other scope it throws a BlockLogicException.
                if (Directory.Exists(myProjPath))
                {
                    IWorkingContext libWorkingContext;
                    ICorePersistence syslibPersistence = OpenLib(myProjPath, m_WorkingContext, out libWorkingContext);

                    if (syslibPersistence == null)
                    {
                        throw new FileLoadException("Couldn't load system library in " + myProjPath);
                    }
                    // Both queries are created and prepared once per library and stored in its
                    // data entry. Later lookups only rebind the version GUID parameter instead of
                    // parsing the query again.
                    IQueryExpression libElementQuery = syslibPersistence.CreateQuery(libElementQueryString);
                    syslibPersistence.LibraryContext.PrepareQuery(libElementQuery);
                    IQueryExpression typeElementQuery = syslibPersistence.CreateQuery(typeElementQueryString);
                    syslibPersistence.LibraryContext.PrepareQuery(typeElementQuery);

                    LibPersistenceDatas.Add(new SysLibResourceManagerData(syslibPersistence) { IecplInstructionDataQuery = libElementQuery, IecplLibraryTypeDataQuery = typeElementQuery });
                }
                // if context is library scope silent mode for creating system library
                else if ("Library" != this.m_WorkingContext.Scope)
                {
                    throw new BlockLogicException("Directory: '" + myProjPath + "' not found!");
                }
            }

            // The Select is lazy over LibPersistenceDatas. A caller that enumerates the result
            // after CloseLib sees the replacement list, not the persistences opened here.
            return LibPersistenceDatas.Select((data) => { return data.LibPersistence; });
        }

        /// <summary>
        /// Opens the project at projPath read-write and without dialogs, through the project
        /// manager of the given context. The project's working context is returned through
        /// libWorkingContext and its core persistence as the result; the caller is responsible for
        /// closing the project again.
        /// </summary>
        internal static ICorePersistence OpenLib(string projPath, IWorkingContext workingContext, out IWorkingContext libWorkingContext)
        {
            // Get TIA project manager.
            ITiaProjectManager projManager = workingContext.DlcResolver.Get<ITiaProjectManager>();
            // Open libaray project.
            OpenProjectParams openProj1Params = new OpenProjectParams(projPath)
            {
                Access = TiaProjectAccess.ReadWrite,
                Silent = true
            };
            ITiaProject libProject = projManager.OpenProject(openProj1Params);

            libWorkingContext = libProject.WorkingContext;
            return libWorkingContext.GetCorePersistence();
        }

        private void CloseLib()
        {
            // Nothing is done when no libraries are loaded. The list is only replaced when it held
            // at least one entry.
            if (this.LibPersistenceDatas != null && this.LibPersistenceDatas.Any())
            {
                foreach (var libPersistence in this.LibPersistenceDatas)
                {
                    // The feedback service is loaded again for every library entry and is assumed
                    // to be non-null, because its message box object is read right away.
                    var feedbackService = (IFeedbackService)this.m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService", true);
                    ICorePersistence persistence = libPersistence.LibPersistence;
                    // The previous message box object is kept so that it can be put back after the
                    // silent close. Other users of the feedback service then see it unchanged.
                    var oldMsgBox = feedbackService.MessageBoxObject;

                    // close the library without showing the message box -(asking for calculated online data - not used by syslib)
                    feedbackService.MessageBoxObject = null;

                    // The project is closed only if clearing the message box object actually took
                    // effect. If the setter keeps a non-null value, the close is skipped and only
                    // the reference below is dropped.
                    if (feedbackService.MessageBoxObject == null)
                    {
                        // Resolves the project from the library's own working context, not from
                        // m_WorkingContext, because each system library was opened as a separate
                        // project.
                        var libProject = ((IDlc)persistence).WorkingContext.DlcResolver.Get<ITiaProject>();
                        if (libProject == null)
                        {
                            throw new BlockLogicException("Error loading ITiaProject!");
                        }

                        // Only open projects are closed, so an entry whose project was already
                        // closed elsewhere passes through without a second close.
                        if (libProject.State == TiaProjectState.Open)
                        {
                            libProject.Close(new CloseProjectParams { Silent = true });
                        }
                    }

                    feedbackService.MessageBoxObject = oldMsgBox;

                    // Drops the persistence reference so the data entry no longer points at a
                    // closed database.
                    libPersistence.LibPersistence = null;
                }
                this.LibPersistenceDatas = new List<ISysLibResourceManagerData>();
            }
        }

        internal void UnLoadLib()
        {
            // Closes each library through the "Common.CloseProject" command instead of closing the
            // project object directly. The entries stay in LibPersistenceDatas; only the two
            // cached services are reset below.
            foreach (var libPersistence in this.LibPersistenceDatas)
            {
                CloseLib(this.CommandProcessor, libPersistence.LibPersistence);
            }
            this.m_LCSResourceManagerService = null;
            this.m_LCSResourceManagerServiceDuringUpgrade = null;
        }

        /// <summary>
        /// Closes the lib.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="persistence">The database.</param>
        internal static void CloseLib(ICommandProcessor commandProcessor, ICorePersistence persistence)
        {
            // Runs the close as a command in the library's own working context, with the
            // persistence as context object. The arguments ask for a silent close of a library
            // project.
            ICommand closeProjCommand = commandProcessor.CreateCommand("Common.CloseProject");
            closeProjCommand.WorkingContext = ((IDlc)persistence).WorkingContext;
            closeProjCommand.Arguments = new NameObjectCollection { { "close", true }, { "Library", true }, { "Silent", true } };
            closeProjCommand.ContextObject = persistence;
            commandProcessor.Execute(closeProjCommand);
        }


        public static void WriteLogFileEntry(string entry, bool forceConsoleWrite, TextWriter logWriter, bool fullConsoleWrite, ref int consoleWriteCount)
        {


            // The entry is written and flushed at once, so the log stays complete if a later step
            // throws. With a null writer nothing is written.
            if (logWriter != null)
            {
                logWriter.Write(entry);
                logWriter.Flush();
            }
        }

        /// <summary>
        /// Analyze given lib's meta.xml
        /// </summary>
        /// <param name="libPath">path to lib root</param>
        /// <returns></returns>
        private static List<string> MetaAnalyze(string libPath, IWorkingContext workingContext)
        {
            // Opens the library project, collects the name of each package listed in its project
            // meta, and closes the project again. Names are returned in meta order, and duplicates
            // are kept.
            List<string> metaPackageList = new List<string>();

            IWorkingContext libWorkingContext;
            ICorePersistence sysLibPersistence = OpenLib(libPath, workingContext, out libWorkingContext);
            foreach (IPackageInfo packageInfo in ((ICorePersistenceDiagnostics)sysLibPersistence).ProjectMeta.Packages)
            {
                metaPackageList.Add(packageInfo.Name);
            }

            // The project is resolved after the package names are read, because closing it first
            // would discard the persistence whose meta is being read.
            ITiaProject libProject = ((IDlc)sysLibPersistence).WorkingContext.DlcResolver.Get<ITiaProject>();
            if (libProject == null)
            {
                throw new BlockLogicException("Error loading ITiaProject!");
            }

            // Closes silently so that no dialog interrupts a generation run that analyzes many
            // libraries in a row.
            libProject.Close(new CloseProjectParams { Silent = true });

            return metaPackageList;
        }

        /// <summary>
        /// Check if new meta-names are already available, otherwise add 
        /// </summary>
        /// <param name="totalPackageList">The total package list.</param>
        /// <param name="newPackageList">The new package list.</param>
        private static void CheckNewMetasAddIfUnique(List<string> totalPackageList, List<string> newPackageList)
        {
            // Appends each new name that is not already present and keeps the first order seen.
            // For example, total [A, B] and new [B, C] give [A, B, C]. The check is a linear
            // Contains on a list.
            foreach (string newMeta in newPackageList)
            {
                if (!totalPackageList.Contains(newMeta))
                {
                    totalPackageList.Add(newMeta);
                }
            }
        }

        private static void ReadInstructionStructure(XmlReader reader, ILCSResourceManagerPrivate myLcsResourceManager)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            if (myLcsResourceManager == null)
            {
                throw new ArgumentNullException(nameof(myLcsResourceManager));
            }
            // Scans forward until the end tag of UIContent or of Content is reached. Each
            // UIResource element is handed to Read_Instruction_Set, and any other node is skipped
            // with Read.
            while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == "UIContent"))
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "UIResource")
                {
                    // The reader is not advanced here. Progress through a UIResource element
                    // therefore depends on Read_Instruction_Set moving the reader past it;
                    // otherwise the loop would see the same element again.
                    myLcsResourceManager.Read_Instruction_Set(reader);
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Content")
                {
                    // Stops at the end of Content as well, so that a UIContent without a closing
                    // tag does not run past the enclosing element.
                    break;
                }
                else
                {
                    reader.Read();
                }

            }
        }


        /// <summary>
        /// Lookup Library Content
        /// </summary>
        /// <param name="xmlFile">The XML file.</param>
        /// <param name="myLcsResourceManager">My LCS resource manager.</param>
        /// <param name="libGuidGenGuidHt">The lib GUID gen GUID ht.</param>
        internal static void LookupLibraryContent(string xmlFile, ILCSResourceManagerPrivate myLcsResourceManager, IDictionary<Guid, Guid> libGuidGenGuidHt, List<string> metaListInSysLib, TextWriter logWriter, bool fullConsoleWrite, ref int consoleWriteCount)
        {
            FileInfo xmlFileInfo = new FileInfo(xmlFile);
            // A missing content file is ignored without any log entry or exception, and the passed
            // maps and lists stay as they were.
            if (xmlFileInfo.Exists)
            {
                Stream xmlStream = xmlFileInfo.OpenRead();
                // The reader is created through SecureXmlTextReader. The file stream is read
                // directly and not buffered into memory first.
                XmlTextReader reader = SecureXmlTextReader.Create(xmlStream);
                try
                {
                // Only significant whitespace is reported, so plain indentation between tags does
                // not appear as extra nodes in the loops below.
                reader.WhitespaceHandling = WhitespaceHandling.Significant;

                // Skips the declaration and any leading comments, so the do-while starts on the
                // root element and the first IsStartElement checks see it.
                while (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                }

                do
                {
                    // Only logs the library name given on the Content element. When the Name
                    // attribute is missing, the entry uses a fixed placeholder instead.
                    if (reader.IsStartElement() && reader.Name == "Content")
                    {
                        if (reader.MoveToAttribute("Name"))
                        {
                            WriteLogFileEntry("\r\n\nLookup Content File of Library Name '" + reader.Value + "'\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount);
                        }
                        else
                        {
                            WriteLogFileEntry("\r\n\nLookup Content File of Library Name 'n\\a'\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount);
                        }
                    }

                    if (reader.IsStartElement() && reader.Name == "LibrarySummary")
                    {
                        // Reads node by node until the LibrarySummary end tag, collecting Library
                        // and Meta children. An empty <LibrarySummary/> element yields no end tag,
                        // so the inner loop runs until a later LibrarySummary end tag or the end
                        // of the file.
                        while (reader.NodeType != XmlNodeType.EndElement || reader.Name != "LibrarySummary")
                        {
                            if (reader.IsStartElement() && reader.Name == "Library")
                            {
                                // The LibGuid attribute must be present and a valid GUID.
                                // Otherwise the Guid constructor throws, and the reader and stream
                                // are closed in the finally block.
                                Guid libGuid = new Guid(reader.GetAttribute("LibGuid"));
                                string genGuidString = reader.GetAttribute("GenGuid");
                                // A missing GenGuid attribute is stored as Guid.Empty, which
                                // CheckForDelta treats as a library that cannot be delta-merged. A
                                // LibGuid that appears twice makes Dictionary.Add throw.
                                libGuidGenGuidHt.Add(libGuid, genGuidString == null ? Guid.Empty : new Guid(genGuidString));
                            }

                            else if (reader.IsStartElement() && reader.Name == "Meta")
                            {
                                string librarySummaryMeta = reader.GetAttribute("Name");
                                // Meta names are appended without a uniqueness check, so
                                // metaListInSysLib can hold the same name more than once.
                                metaListInSysLib.Add(librarySummaryMeta);
                            }
                            reader.Read();
                        }
                    }



                    // UIContent is checked after LibrarySummary in the same pass. This works
                    // because the summary loop leaves the reader on the summary's end tag, and the
                    // next Read moves on.
                    if (reader.IsStartElement() && reader.Name == "UIContent")
                    {
                        ReadInstructionStructure(reader, myLcsResourceManager);
                    }

                }
                while (reader.Read());
                }
                finally
                {
                    // The reader and the stream are closed on every path, also when parsing throws.
                    reader.Close();
                    xmlStream.Close();
                }
            }
        }


        private static void AddRetrievedLibPath(string pathLib, List<string> paths)
        {
            // Accepts a folder only when it holds exactly one *_content.xml. A folder without such
            // a file is skipped, and a folder with a second one throws a BlockLogicException.
            string[] contentXmls = Directory.GetFiles(pathLib, "*_content.xml");
            bool firstIteration = true;
            foreach (string c in contentXmls)
            {

                // in case of delta libs only the most recent lib is used to harvest the library content
                if (firstIteration)
                {
                    paths.Add(pathLib);
                    firstIteration = false;
                }
                else
                {
                    throw new BlockLogicException("The method or operation is not implemented.");
                }
            }
        }

        private static void RetrieveLibPathsInternal(string pathLib, List<string> paths)
        {
            // Walks depth-first and adds children before their parent. For the folders root\A\B,
            // the result order is B, then A, then root, each only if it holds a content file.
            string[] directories = Directory.GetDirectories(pathLib);
            foreach (string directory in directories)
            {
                RetrieveLibPathsInternal(directory, paths);
            }
            AddRetrievedLibPath(pathLib, paths);
        }

        internal static List<string> RetrieveLibPaths(string pathLib, List<string> choosenLibPaths)
        {
            List<string> paths = new List<string>();

            // paths from xcopy
            if (choosenLibPaths.Count == 0)
            {
                RetrieveLibPathsInternal(pathLib, paths);
            }
            // paths from "menu"
            else
            {
                foreach (string chosenPath in choosenLibPaths)
                {
                    AddRetrievedLibPath(chosenPath, paths);
                }
            }

            return paths;
        }

        private static bool CheckForNewerLib(IDictionary<int, List<int>> actVersion, IDictionary<int, List<int>> storedVersion)
        {
            // Both maps go from a major version to a list of minor digits. The result is true as
            // soon as the actual map has a major version the stored one lacks, or its highest
            // minor for a shared major gives a greater display version. Majors present only in the
            // stored map are ignored, and an empty actual map gives false.
            foreach (int keyMajor in actVersion.Keys)
            {
                if (!storedVersion.ContainsKey(keyMajor))
                {
                    return true;
                }
                int highestDigitAct = LcsResourceManager.GetHighestDigit(actVersion[keyMajor]);
                int highestDigitStored = LcsResourceManager.GetHighestDigit(storedVersion[keyMajor]);
                // Compares full display versions built from the major and the highest digit
                // instead of comparing the raw digits.
                if (LcsResourceManager.CompareDisplayVersions(LcsResourceManager.MajorMinorVersionToDisplayVersion(keyMajor, highestDigitAct), LcsResourceManager.MajorMinorVersionToDisplayVersion(keyMajor, highestDigitStored)) > 0)
                {
                    return true;
                }
            }
            return false;
        }

        internal static void SelectLib(List<string> pathLibs, IDictionary<Guid, LibInfoContainer> libGuidLibInfoContainerHt, TextWriter logWriter, bool fullConsoleWrite, ref int consoleWriteCount, IWorkingContext workingContext, bool simulateScopeLibrary)
        {
            // process libs by xcopy
            foreach (string pathLib in pathLibs)
            {
                // Only the first *_content.xml of each folder is used, and a second one throws a
                // BlockLogicException, the same rule as in AddRetrievedLibPath.
                string[] contentXmls = Directory.GetFiles(pathLib, "*_content.xml");
                bool firstIteration = true;
                foreach (string c in contentXmls)
                {
                    // in case of delta libs only the most recent lib is used to harvest the library content
                    if (firstIteration)
                    {
                        LcsResourceManager myLcsResourceManager;
                        // A fresh LcsResourceManager per folder keeps the version maps of
                        // different folders apart. Each content file is parsed without data left
                        // over from another folder.
                        myLcsResourceManager = new LcsResourceManager(workingContext);
                        // due to check of id range
                        if (simulateScopeLibrary)
                        {
                            // Only in simulated library scope is the resource manager marked as
                            // library scope, so the id range check applies as it would while the
                            // library is created.
                            myLcsResourceManager.IsLibraryScope = true;
                        }
                        Dictionary<Guid, Guid> libGuidGenGuidHt = new Dictionary<Guid, Guid>();
                        // No meta list is passed, so this call collects only GUID pairs and
                        // instruction content.
                        LookupLibraryContent(c, myLcsResourceManager, libGuidGenGuidHt, null, logWriter, fullConsoleWrite, ref consoleWriteCount);

                        // Every file whose extension begins with ".as" is treated as a library
                        // project file of this folder.
                        string[] libPaths = Directory.GetFiles(pathLib, "*.as*");
                        for (int i = 0; i < libPaths.Length; i++)
                        {
                            string libPath = libPaths[i];
                            WriteLogFileEntry("\nMerge Library Path '" + libPath + "'\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount);
                            // The parsed content must describe exactly one library version map.
                            // Both zero and several entries stop the merge with "missing
                            // Libraryversion".
                            if (myLcsResourceManager.LibGuidHtMajorVersionMinorVersionHt.Count != 1)
                            {
                                throw new BlockLogicException("Library is broken: missing Libraryversion.");
                            }
                            // The digit is the part of the extension after ".as" and before the
                            // first underscore. For example, ".as15_2" becomes "15_2" and then 15.
                            // An extension without digits there makes int.Parse throw a
                            // FormatException.
                            int highestDigit = int.Parse(Path.GetExtension(libPath).Replace(".as", "").Split('_')[0]);

                            foreach (Guid libGuid in myLcsResourceManager.LibGuidHtMajorVersionMinorVersionHt.Keys)
                            {
                                if (libGuidLibInfoContainerHt.ContainsKey(libGuid))
                                {
                                    // A GUID already selected from another folder is replaced only
                                    // when this folder's versions are newer according to
                                    // CheckForNewerLib. Otherwise the earlier choice stays.
                                    if (CheckForNewerLib(myLcsResourceManager.LibGuidHtMajorVersionMinorVersionHt[libGuid], libGuidLibInfoContainerHt[libGuid].DisplayVersion))
                                    {
                                        // Remove followed by Add replaces the entry under the same
                                        // key. libGuidGenGuidHt must contain the GUID from the
                                        // content's LibrarySummary, or the indexer throws a
                                        // KeyNotFoundException.
                                        libGuidLibInfoContainerHt.Remove(libGuid);
                                        libGuidLibInfoContainerHt.Add(libGuid, new LibInfoContainer(pathLib, myLcsResourceManager.LibGuidHtMajorVersionMinorVersionHt[libGuid], c, highestDigit, libGuidGenGuidHt[libGuid]));
                                    }
                                }
                                else
                                {
                                    libGuidLibInfoContainerHt.Add(libGuid, new LibInfoContainer(pathLib, myLcsResourceManager.LibGuidHtMajorVersionMinorVersionHt[libGuid], c, highestDigit, libGuidGenGuidHt[libGuid]));
                                }
                            }

                        }
                        firstIteration = false;
                    }
                    else
                    {
                        throw new BlockLogicException("The method or operation is not implemented.");
                    }
                }

            }
        }

        internal static List<string> RetrieveMeta(IDictionary<Guid, LibInfoContainer> libGuidLibInfoContainerHt, TextWriter logWriter, bool fullConsoleWrite, ref int consoleWriteCount, IWorkingContext workingContext)
        {
            // Opens each selected library project in the dictionary's enumeration order and merges
            // its package names, so each name appears once in the order first seen.
            List<string> totalPackageList = new List<string>();
            // analyze meta
            foreach (LibInfoContainer libInfoContainer in libGuidLibInfoContainerHt.Values)
            {
                WriteLogFileEntry("\nAnalyzing Meta of : '" + libInfoContainer.Path + "'\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount);
                List<string> newPackageList = MetaAnalyze(libInfoContainer.Path, workingContext);
                CheckNewMetasAddIfUnique(totalPackageList, newPackageList);
            }
            return totalPackageList;
        }

        internal static void Copy(string sourcePath, string targetPath)
        {
            // Creates the target first so that files and subfolders have a place to land. The tree
            // is copied recursively, subfolders before the files of the current level.
            if (!Directory.Exists(targetPath))
            {
                Directory.CreateDirectory(targetPath);
            }

            // copy Directories
            string[] directories = Directory.GetDirectories(sourcePath);
            foreach (string dir in directories)
            {
                // The target subfolder keeps the source's relative part. For example, source
                // "D:\a" and subfolder "D:\a\b" with target "E:\t" give "E:\t\b".
                Copy(dir, targetPath + dir.Substring(sourcePath.Length));
            }

            // copy files
            string[] files = Directory.GetFiles(sourcePath);
            foreach (string file in files)
            {
                string fileName = Path.GetFileName(file);
                string targetPathName = Path.Combine(targetPath, fileName);
                // Existing target files are not overwritten. File.Copy throws an IOException if a
                // file of the same name already exists in the target.
                File.Copy(file, targetPathName, false);
            }
        }

        /// <summary>
        /// Outcome of CheckForDelta. Only DeltaDiff also replaces the caller's input dictionary
        /// with the libraries that still need to be merged.
        /// </summary>
        internal enum SysLibInputCompareState
        {
            Equal,
            FullDiff,
            DeltaDiff
        }

        /// <summary>
        /// Checks for delta.
        /// </summary>
        /// <param name="libGuidLibInfoContainerHt">The lib GUID lib info container ht.</param>
        /// <param name="dir">The dir.</param>
        /// <param name="myLcsResourceManager">My LCS resource manager.</param>
        /// <param name="libGuidGenGuidInSysLibHt">The system library lib GUID gen GUID ht.</param>
        /// <returns>
        /// Equal - if no libs found or input is equal to systemlibrary content
        /// DeltaDiff - if only new libs added
        /// FullDiff - else
        /// </returns>
        internal static SysLibInputCompareState CheckForDelta(ref Dictionary<Guid, LibInfoContainer> libGuidLibInfoContainerHt, string dir, ILCSResourceManagerPrivate myLcsResourceManager, Dictionary<Guid, Guid> libGuidGenGuidInSysLibHt, List<string> metaListInSysLib, TextWriter logWriter, bool fullConsoleWrite, ref int consoleWriteCount, bool genPreCombined, bool suppressPreCombinedCopy, IWorkingContext workingContext)
        {


            // copy precombined systemLibrary content to combined (pre-build task) WS update requires precombined copy to combined
            // 1. this->build target and regardless of genPrecombined updates combining folder (nightly build, dev build scenario)
            // 2. system library target and no precombined repo and WS update requires copy to comnbined folder (repo server test without/with updated content, source available scenario)
            // special cases: when genPreCombined this should not be copied to Combining, partner build source sets etc.
            // 3. If a new syslib has been generated for mixed attachment/vglib context (partner), that the generated vglib didn't need to be generated with every configuration build. Note in this case the 
            // precombined was never used afterwards (because no not just syslib has been build but for each ws also attachment has to be build)
            // so there is a performance increase.
            // When genPreCombined this should be prevented because the new context would be directly generated to syslib of active partner build; overwriting actual ws configured original vglib
            // intenden is that the baseline (vglib is valid the configured one in WS) can be changed only via a rebuild with genPrecombined,
            // to prevent overriding of configured performant syslib and "go back" to unperformant syslib gen. (where original syslib of WS has to be copied) because WS syslib generation comparison
            // then always determines syslib diff due to changed partner build source result with additional block collection xml entries.
            string diffDir = genPreCombined ? @"\PreCombined\Combining" : @"\Combining";
            // genPreCombined switches the comparison folder to dir\PreCombined\Combining, and
            // otherwise it is dir\Combining. For example, dir "D:\out" without genPreCombined
            // gives "D:\out\Combining".
            string prebuild = dir + diffDir;
            // The precombined content is copied only in a normal run that does not suppress it,
            // and only when the Combining folder is missing while a PreCombined\Combining folder
            // exists.
            if (!genPreCombined &&
                !suppressPreCombinedCopy)
            {
                string prebuildcombine = dir + @"\PreCombined\Combining";

                // before or when needed, also prebuildcombine is copied to the combine directory
                DirectoryInfo precombineDiff = new DirectoryInfo(prebuild);
                if (!precombineDiff.Exists)
                {
                    DirectoryInfo preCombine = new DirectoryInfo(prebuildcombine);
                    if (preCombine.Exists)
                    {
                        WriteLogFileEntry("System library is not present, but a precombined - perfom a copy.\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount);

                        SysLibResourceManager.Copy(prebuildcombine, prebuild);
                    }
                }
            }

            DirectoryInfo combine = new DirectoryInfo(prebuild);
            if (combine.Exists)
            {
                Dictionary<Guid, LibInfoContainer> diffLibs = new Dictionary<Guid, LibInfoContainer>();

                // Looks for a file named exactly content.xml in the combined folder, unlike input
                // folders, which use the *_content.xml pattern.
                string[] contentXmlsInSysLib = Directory.GetFiles(prebuild, "content.xml");
                if (contentXmlsInSysLib.Length == 0)
                {
                    WriteLogFileEntry("System library content is not present and needs to be generated.\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount);

                    return SysLibInputCompareState.FullDiff;
                }

                // not supported must be diff dir and not Combining (inside diffDir) 
                if (contentXmlsInSysLib.Length > 1)
                {
                    // Only one combined content file is supported, so the loop below runs exactly
                    // once.
                    throw new BlockLogicException("Multiple content xmls found!");
                }

                foreach (string c in contentXmlsInSysLib)
                {
                    // reset / load content for systemLibrary
                    SysLibResourceManager.LookupLibraryContent(c, myLcsResourceManager, libGuidGenGuidInSysLibHt, metaListInSysLib, logWriter, fullConsoleWrite, ref consoleWriteCount);

                    // Fewer inputs than combined libraries means at least one combined library has
                    // no input any more, so only a full rebuild can remove it.
                    if (libGuidLibInfoContainerHt.Count < libGuidGenGuidInSysLibHt.Count)
                    {

                        WriteLogFileEntry(
                            "There are '" + libGuidLibInfoContainerHt.Count.ToString() +
                            "' input libraries, but system library contains '" + libGuidGenGuidInSysLibHt.Count.ToString() +
                            "' libraries. System library needs to be generated.\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount);

                        return SysLibInputCompareState.FullDiff;
                    }


                    // Every library already in the combined content must still be among the
                    // inputs. A single missing GUID forces a full rebuild.
                    foreach (Guid libGuidSyslibKey in libGuidGenGuidInSysLibHt.Keys)
                    {
                        if (!libGuidLibInfoContainerHt.ContainsKey(libGuidSyslibKey))
                        {


                            WriteLogFileEntry("Library with libGuid '" + libGuidSyslibKey.ToString() + "' is contained in system library, but not inside the input libraries. System library needs to be generated.\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount);

                            return SysLibInputCompareState.FullDiff;
                        }
                    }

                    // Inputs unknown to the combined content become delta candidates. A known
                    // input forces a full rebuild if its GenGuid is empty or differs from the
                    // stored one. For example, combined {A:g1, B:g2} and input {A:g1, B:g2, C:g3}
                    // give delta {C}.
                    foreach (Guid libGuidkey in libGuidLibInfoContainerHt.Keys)
                    {
                        if (!libGuidGenGuidInSysLibHt.ContainsKey(libGuidkey))
                        {
                            WriteLogFileEntry("Added library with libGuid '" + libGuidkey.ToString() + "' which is not contained in system library to the delta list.\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount);

                            diffLibs.Add(libGuidkey, libGuidLibInfoContainerHt[libGuidkey]);
                        }
                        else
                        {
                            if (Guid.Empty == libGuidLibInfoContainerHt[libGuidkey].GenGuid)
                            {
                                WriteLogFileEntry("Library with libGuid '" + libGuidkey.ToString() + "' does not support delta merge and has to be newly generated by CreateSysLib to support the feature. System library needs to be generated.\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount);

                                return SysLibInputCompareState.FullDiff;
                            }
                            else if (!libGuidLibInfoContainerHt[libGuidkey].GenGuid.Equals(libGuidGenGuidInSysLibHt[libGuidkey]))
                            {
                                WriteLogFileEntry("Library with libGuid '" + libGuidkey.ToString() + "' differs to system library content. System library needs to be generated.\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount);

                                return SysLibInputCompareState.FullDiff;
                            }
                        }
                    }

                    // for libs with new meta data a new syslib has to be generated
                    if (diffLibs.Count > 0)
                    {
                        // analyze meta
                        List<string> packageList = SysLibResourceManager.RetrieveMeta(diffLibs, logWriter, fullConsoleWrite, ref consoleWriteCount, workingContext);

                        foreach (string newMetaName in packageList)
                        {
                            if (!metaListInSysLib.Contains(newMetaName))
                            {
                                WriteLogFileEntry("The meta '" + newMetaName + "' is not contained in the system library. System library needs to be generated.\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount);

                                return SysLibInputCompareState.FullDiff;
                            }
                        }


                        WriteLogFileEntry(
                            "There are '" + libGuidLibInfoContainerHt.Count.ToString() +
                            "' input libraries and system library contains '" + libGuidGenGuidInSysLibHt.Count.ToString() +
                            "' libraries. '" + (libGuidLibInfoContainerHt.Count - libGuidGenGuidInSysLibHt.Count).ToString() +
                            "' input libraries are integrated in the existing system library.\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount);


                        // The ref parameter is replaced, so the caller afterwards holds only the
                        // new libraries to merge, such as {C} in the example above.
                        libGuidLibInfoContainerHt = diffLibs;
                        return SysLibInputCompareState.DeltaDiff;
                    }

                }

            }
            else
            {
                WriteLogFileEntry("System library is not present and needs to be generated.\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount);

                return SysLibInputCompareState.FullDiff;
            }


            // This point is reached only when the combined content exists and every input matches
            // it by GUID and GenGuid with no new libraries, so the caller's dictionary is left
            // untouched.
            WriteLogFileEntry("The '" + libGuidLibInfoContainerHt.Count.ToString() + "' input libraries have same content as system library. System library generation skipped.\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount);

            return SysLibInputCompareState.Equal;
        }


        /// <summary>
        /// Returns the collection of ICoreObjects representing the IEC instruction [tagIecplInstructionData] defined in the library
        /// </summary>
        internal List<ICoreObject> GetInstructionsFromLib()
        {
            // This query has no parameters and is created for each library on every call, unlike
            // the prepared version-GUID queries built in LoadLib.
            string libElementQueryString =
               "USING Siemens.Automation.ObjectFrame " +
               "USING Siemens.Automation.DomainModel " +
               "USING Siemens.Simatic.Lang.Model.Blocks " +
               "SELECT type.OBJECTS " +
               "FROM " + IECPLInstructionData.FullName + " type";

            List<ICoreObject> listInstructions = new List<ICoreObject>();
            // Results of all libraries are concatenated in load order, so an instruction present
            // in two libraries appears twice.
            foreach (var libPersistence in LibPersistenceDatas)
            {
                IQueryExpression query = libPersistence.LibCoreContext.Persistence.CreateQuery(libElementQueryString);
                using (ICoreObjectCollection instructions = libPersistence.LibCoreContext.GetCoreObjectCollection(query, CollectionFlag.None))
                {
                    foreach (ICoreObject instruction in instructions)
                    {
                        listInstructions.Add(instruction);
                    }
                }
            }

            return listInstructions;
        }

        internal ICoreObject GetInstructionFromLibOrSysLib(IQueryExpression query, Guid versionGuid, ICoreContext coreContext)
        {
            // The caller's own query and context are searched first. The system libraries serve
            // only as a fallback, tried in load order until the first match.
            ICoreObject result = GetTypeCoreObjectFromLib(query, versionGuid, coreContext);
            if (result == null)
            {
                foreach (ISysLibResourceManagerData libPersistence in LibPersistenceDatas)
                {
                    // Uses the shared prepared instruction query of each library, whose
                    // versionGuid parameter is rebound for this call.
                    result = GetTypeCoreObjectFromLib(libPersistence.IecplInstructionDataQuery, versionGuid, libPersistence.LibCoreContext);
                    if (result != null)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        internal ICoreObject GetTypeCoreObjectFromLib(string partName, Guid versionGuid)
        {
            foreach (var libPersistence in LibPersistenceDatas)
            {
                // BlockClass.None makes the lookup try every object category in turn, and the
                // first library in load order that yields a match wins.
                ICoreObject result = LookupBlockByVersionGuidInLibraryStatic(libPersistence.LibCoreContext, BlockClass.None, partName, versionGuid);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Lookups the block by version GUID in the library.
        /// </summary>
        /// <param name="libraryCoreContext">The library core context.</param>
        /// <param name="type">The block class.</param>
        /// <param name="name">The name.</param>
        /// <param name="versionGuid">The version GUID.</param>
        /// <returns></returns>
        private static ICoreObject LookupBlockByVersionGuidInLibraryStatic(ICoreContext libraryCoreContext, BlockClass type, string name, Guid versionGuid)
        {
            if (libraryCoreContext == null)
            {
                throw new ArgumentNullException(nameof(libraryCoreContext));
            }
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Argument name has invalid value", nameof(name));
            }
            // Lookup by name is rejected with NotSupportedException while the library generation
            // application context is running.
            if (ApplicationContext<PlcLibraryGeneration>.IsRunning)
            {
                throw new NotSupportedException();
            }
            // The name is escaped before it is placed between quotes in the LIKE pattern, so that
            // special characters in a block name are matched as themselves.
            name = name.EscapeForLikeQuery();


            string sqmName = name.ToUpperInvariant() + versionGuid.ToString().ToUpperInvariant();

            string libElementQueryString;
            ICoreObject result;

            // Code blocks are searched for None and for any class that is neither ConvenienceType
            // nor reported by PlcLibUtils.IsDatatype as a data type. The later queries cover the
            // remaining classes.
            if (BlockClass.None == type
                || (BlockClass.ConvenienceType != type && !PlcLibUtils.IsDatatype(type)))
            {
                libElementQueryString =
                    "USING Siemens.Automation.ObjectFrame  " +
                    "USING Siemens.Simatic.Lang.Model.Blocks " +
                    "USING Siemens.Simatic.Lang.Model.Idents " +
                    "USING Siemens.Simatic.Lang.Model.Structures " +
                    "USING Siemens.Simatic.Lang.Model.OOP " +
                    "USING Siemens.Automation.DomainModel " +
                    "SELECT iecplObject.OBJECTS " +

                    "FROM CodeBlockData iecplObject " +
                    "WHERE " + string.Format("LIKE(iecplObject.ICoreAttributes.Name, '{0}', false)", name);

                // A name match alone is not enough. GetLibObjectFromColl also requires the version
                // GUID on the owning type object or on one of its deprecated versions.
                result = GetLibObjectFromColl(libraryCoreContext, libElementQueryString, versionGuid);
                if (result != null)
                {
                    return result;
                }
            }

            // User data types are tried next, for None or Datatype, only if no code block matched.
            if (BlockClass.None == type
                || BlockClass.Datatype == type)
            {
                libElementQueryString =
                    "USING Siemens.Automation.ObjectFrame  " +
                    "USING Siemens.Simatic.Lang.Model.Blocks " +
                    "USING Siemens.Simatic.Lang.Model.Idents " +
                    "USING Siemens.Simatic.Lang.Model.Structures " +
                    "USING Siemens.Simatic.Lang.Model.OOP " +
                    "USING Siemens.Automation.DomainModel " +
                    "SELECT iecplObject.OBJECTS " +

                    "FROM UserTypeData iecplObject " +
                    "WHERE " + string.Format("LIKE(iecplObject.ICoreAttributes.Name, '{0}', false)", name);

                result = GetLibObjectFromColl(libraryCoreContext, libElementQueryString, versionGuid);

                if (result != null)
                {

                    return result;
                }
            }

            // Data blocks answer the ConvenienceType class, and for None they are tried after code
            // blocks and user types.
            if (BlockClass.None == type || BlockClass.ConvenienceType == type)
            {
                libElementQueryString =
                    "USING Siemens.Automation.ObjectFrame  " +
                    "USING Siemens.Simatic.Lang.Model.Blocks " +
                    "USING Siemens.Simatic.Lang.Model.Idents " +
                    "USING Siemens.Simatic.Lang.Model.Structures " +
                    "USING Siemens.Simatic.Lang.Model.OOP " +
                    "USING Siemens.Automation.DomainModel " +
                    "SELECT iecplObject.OBJECTS " +

                    "FROM DataBlockData iecplObject " +
                    "WHERE " + string.Format("LIKE(iecplObject.ICoreAttributes.Name, '{0}', false)", name);

                result = GetLibObjectFromColl(libraryCoreContext, libElementQueryString, versionGuid);

                if (result != null)
                {

                    return result;
                }
            }

            // System data types are searched for None or DatatypeElemental.
            if (BlockClass.None == type || BlockClass.DatatypeElemental == type)
            {
                libElementQueryString =
                    "USING Siemens.Automation.ObjectFrame  " +
                    "USING Siemens.Simatic.Lang.Model.Blocks " +
                    "USING Siemens.Simatic.Lang.Model.Idents " +
                    "USING Siemens.Simatic.Lang.Model.Structures " +
                    "USING Siemens.Simatic.Lang.Model.OOP " +
                    "USING Siemens.Automation.DomainModel " +
                    "SELECT iecplObject.OBJECTS " +

                    "FROM SystemDatatypeData iecplObject " +
                    "WHERE " + string.Format("LIKE(iecplObject.ICoreAttributes.Name, '{0}', false)", name);

                result = GetLibObjectFromColl(libraryCoreContext, libElementQueryString, versionGuid);

                if (result != null)
                {

                    return result;
                }
            }

            // Function block templates come last. They are searched for None or FB, and an FB can
            // also match in the code block query above.
            if (BlockClass.None == type || BlockClass.FB == type)
            {
                libElementQueryString =
                   "USING Siemens.Automation.ObjectFrame  " +
                   "USING Siemens.Simatic.Lang.Model.Blocks " +
                   "USING Siemens.Simatic.Lang.Model.Idents " +
                   "USING Siemens.Simatic.Lang.Model.Structures " +
                   "USING Siemens.Simatic.Lang.Model.OOP " +
                   "USING Siemens.Automation.DomainModel " +
                   "SELECT iecplObject.OBJECTS " +

                   "FROM FunctionBlockTemplateData iecplObject " +
                   "WHERE " + string.Format("LIKE(iecplObject.ICoreAttributes.Name, '{0}', false)", name);

                result = GetLibObjectFromColl(libraryCoreContext, libElementQueryString, versionGuid);

                if (result != null)
                {

                    return result;
                }
            }

            // Null means no category matched both the name and the version GUID.
            return null;
        }

        /// <summary>
        /// Gets the lib object from the collection.
        /// </summary>
        /// <param name="libraryCoreContext">The library core context.</param>
        /// <param name="queryString">The query string.</param>
        /// <param name="versionGuid">The version GUID.</param>
        /// <returns>The ICoreObject of the lib object</returns>
        private static ICoreObject GetLibObjectFromColl(ICoreContext libraryCoreContext, string queryString, Guid versionGuid)
        {
            // Walks each name match up to its parent. Only parents that are library type objects
            // count, and the member object is returned, not the type. The first match by version
            // ends the search.
            ICoreObject result = null;
            IQueryExpression query = libraryCoreContext.Persistence.CreateQuery(queryString);
            using (ICoreObjectCollection collection = libraryCoreContext.GetCoreObjectCollection(query, CollectionFlag.None))
            {
                foreach (ICoreObject memberObject in collection)
                {
                    // These are upcasted memberObjects
                    ICoreObject typeObject = memberObject.GetParent();

                    // Members whose parent is not a library type object are skipped entirely, with
                    // no version check.
                    if (typeObject.IsTypeOf(IECPLLibraryTypeData.FullName))
                    {
                        ICoreTypeObjectAttributes coreTypeAttributes = typeObject.GetAttributeSet<ICoreTypeObjectAttributes>();

                        // If the VersionId matches, we found the object
                        if (coreTypeAttributes.VersionId == versionGuid)
                        {
                            result = memberObject;
                            break;
                        }
                        else
                        {
                            // For deprecated objects we have to lookup them via DependsOnInverse
                            using (ICoreObjectCollection deprecatedObjects = typeObject.GetLinkedObjects(CoreLibraryType.DependsOnInverse, GetLinkedObjectsFlags.SearchAll))
                            {
                                foreach (ICoreObject deprecatedObject in deprecatedObjects)
                                {
                                    ICoreTypeObjectAttributes deprecatedTypeObjectAttributes = deprecatedObject.GetAttributeSet<ICoreTypeObjectAttributes>();
                                    if (deprecatedTypeObjectAttributes.VersionId == versionGuid)
                                    {
                                        result = memberObject;
                                        break;
                                    }
                                }
                                // Leaves the outer foreach once a deprecated version matched. The
                                // inner break only leaves the loop over linked objects.
                                if (result != null)
                                {
                                    break;
                                }
                            }

                        }
                    }
                }
            }
            return result;
        }

        private IList<ISysLibResourceManagerData> FindCorrectPersistence(Guid versionGuid)
        {
            // Asks the service which library project holds the version GUID. An empty or null
            // answer means all libraries are searched.
            var libProjectPath = LCSResourceManagerService.FindLibraryProjectFromVersionGuid(versionGuid);
            if (!libProjectPath.IsNullOrEmpty())
            {
                var sysLibFolderPath = System.IO.Directory.GetParent(libProjectPath).FullName;
                // find fitting syslib where the instruction was found otherwise iterate all
                foreach (var lib in LibPersistenceDatas)
                {
                    // A library matches when the folder two levels above its ProjectPath equals
                    // the parent folder of the project path reported by the service. The string
                    // comparison is ordinal and case-sensitive.
                    var libFolderPath = System.IO.Directory.GetParent(lib.LibPersistence.ProjectPath).Parent.FullName;
                    if (libFolderPath.Equals(sysLibFolderPath))
                    {
                        return new List<ISysLibResourceManagerData>() { lib };
                    }
                }
            }

            // Falls back to all libraries when the service knows no project or no loaded library
            // lives in the reported folder.
            return LibPersistenceDatas;
        }

        /// <summary>
        /// Get type object from the system libraries by version guid
        /// </summary>
        /// <param name="versionGuid">Version guid</param>
        /// <returns>type object</returns>
        internal ICoreObject GetTypeCoreObjectFromLib(QueryOptions queryOption, Guid versionGuid)
        {
            ICoreObject result = null;

            // use special version matching sysLib if versionguid was found inside a specific sysLib (syslibce,syslibucp)
            var sysLibdata = FindCorrectPersistence(versionGuid);

            foreach (var libPersistence in sysLibdata)
            {
                // The cast requires each entry to be a SysLibResourceManagerData, because only
                // that type offers GetQueryFromOption.
                IQueryExpression query = ((SysLibResourceManagerData)libPersistence).GetQueryFromOption(queryOption);

                result = GetTypeCoreObjectFromLib(query, versionGuid, libPersistence.LibCoreContext);
                if (result != null)
                {
                    return result;
                }
            }
            return result;
        }


        ICoreObject ISysLibResourceManagerInternal.LookupLibTypeByVersionId(PlcLibElementVersionId versionId)
        {
            // Looks for an instruction with the version GUID first and for a library type only
            // when no instruction matches.
            ICoreObject result = GetTypeCoreObjectFromLib(QueryOptions.IecplInstructionDataQuery, (Guid)versionId)
                ?? GetTypeCoreObjectFromLib(QueryOptions.IecplLibraryTypeDataQuery, (Guid)versionId);
            return result;
        }

        public ICoreContext DefaultPersistenceContext
        {
            get
            {
                // Null when LoadLib has not run or opened no library. Otherwise it is the context
                // of the first library in load order.
                return LibPersistenceDatas?.FirstOrDefault()?.LibCoreContext;
            }
        }

        public IEnumerable<ICoreContext> GetDocumentSystemLibraryContexts()
        {
            if (!IsSyslibEUCRAEnabled)
            {
                // With the toggle off, exactly one context is returned, even when
                // DefaultPersistenceContext is null. With it on, every opened library contributes
                // its LibraryContext.
                return new ICoreContext[] { DefaultPersistenceContext };
            }
            else
            {
                return LibPersistenceDatas.Select(x => x.LibPersistence.LibraryContext);
            }
        }
        internal static ICoreObject GetTypeCoreObjectFromLib(IQueryExpression query, Guid versionGuid, ICoreContext coreContext)
        {
            if (query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }
            if (coreContext == null)
            {
                throw new ArgumentNullException(nameof(coreContext));
            }
            ICoreObject result = null;
            // Binds the GUID on the passed query object itself, so the shared prepared queries
            // keep the last bound value until the next call.
            query.Parameters["versionGuid"].Value = versionGuid;
            using (ICoreObjectCollection gotonexts = coreContext.GetCoreObjectCollection(query, CollectionFlag.None))
            {
                // No hit returns null, and exactly one hit returns it. More than one hit means the
                // version GUID is not unique, which throws a BlockLogicException.
                if (1 == gotonexts.Count)
                {
                    result = gotonexts[0];
                }
                else if (1 < gotonexts.Count)
                {
                    throw new BlockLogicException("Version-Guid:" + versionGuid.ToString() + " not unique in Library!");
                }
            }

            return result;
        }

        ICoreObject ISysLibResourceManagerInternal.GetOBCoreObjectFromLib(int number, bool classic)
        {
            // Returns null without querying when no libraries are loaded or the number is zero or
            // negative.
            if (LibPersistenceDatas == null || !LibPersistenceDatas.Any() || number <= 0)
            {
                return null;
            }

            string libElementQuery =
                "USING Siemens.Automation.ObjectFrame " +
                "USING Siemens.Automation.DomainModel " +
                "USING Siemens.Simatic.Lang.Model.Blocks " +
                "USING Siemens.Simatic.Lang.Model.Idents " +
                "SELECT block.OBJECTS " +

                "FROM CodeBlockData block " +
                "WHERE block.IGeneralBlockSourceData.Number = $number " +
                "AND block.IGeneralBlockSourceData.BlockType = Enum(BlockType.OB) " +
                "AND block.IGeneralBlockSourceData.TargetGroup = $targetGroup";

            // The OB query is created and prepared lazily per library and stored in the entry.
            // Later calls only rebind the number and target group.
            foreach (var libPersistence in LibPersistenceDatas)
            {
                if (libPersistence.IecplObQuery == null)
                {
                    libPersistence.IecplObQuery = libPersistence.LibPersistence.CreateQuery(libElementQuery);
                    libPersistence.LibCoreContext.PrepareQuery(libPersistence.IecplObQuery);
                }
                libPersistence.IecplObQuery.Parameters["number"].Value = number;
                // classic selects TargetGroup.Classic and otherwise TargetGroup.Ultra, so the same
                // OB number can resolve to different blocks for the two targets.
                libPersistence.IecplObQuery.Parameters["targetGroup"].Value = classic ? TargetGroup.Classic : TargetGroup.Ultra;
                using (ICoreObjectCollection gotonexts = libPersistence.LibCoreContext.GetCoreObjectCollection(libPersistence.IecplObQuery, CollectionFlag.None))
                {
                    // The first library with exactly one matching OB wins. A duplicate within one
                    // library throws instead of searching further.
                    if (1 == gotonexts.Count)
                    {
                        return gotonexts[0];
                    }
                    else if (1 < gotonexts.Count)
                    {
                        throw new BlockLogicException("OB-Nr. " + number + " not unique in Library in targetContext " + (classic ? "classic" : "plus") + "!");
                    }
                }
            }
            return null;
        }

        ICoreObject[] ISysLibResourceManagerInternal.GetTypeCoreObjectCollFromLib(PlcLibraryPartInformation pi)
        {
            // Both, interfaceModifiedId and extFamily, extProducer, extName, and extVersion will be empty strings if the
            // version GUIDs of a part match the one that FindLibPart is trying to locate. Only in case of renamed library
            // parts, that is, if the version GUID of a library parts matches, but it carries different names as the
            // version GUID path in the TypeStoreInterfaceTable suggests, then the names will be used for the search in
            // the Esign library.

            IQueryExpression result;
            string libElementQuery = "USING Siemens.Automation.ObjectFrame " +
                "USING Siemens.Automation.DomainModel " +
                "USING Siemens.Simatic.Lang.Model.Blocks " +
                "SELECT block.OBJECTS " +
                "FROM TYPES(CodeBlockData,UserTypeData) block " +
                "WHERE block.IGeneralBlockSourceData.InterfaceModifiedId = $interfaceModified " +
                "AND block.VelvoTroHeaderData.HeaderFamily = $extFamily " +
                "AND block.VelvoTroHeaderData.HeaderAuthor = $extProducer " +
                "AND block.VelvoTroHeaderData.HeaderName = $extName " +
                "AND block.VelvoTroHeaderData.HeaderVersion = $extVersion";

            // The fallback query puts InterfaceModifiedId straight into the text and adds a header
            // condition only for each ext field that is not null. A field left null is therefore
            // not filtered at all.
            StringBuilder existingPropertiesQueryStr = new StringBuilder("USING Siemens.Automation.ObjectFrame " +
                "USING Siemens.Automation.DomainModel " +
                "USING Siemens.Simatic.Lang.Model.Blocks " +
                "SELECT block.OBJECTS " +
                "FROM TYPES(CodeBlockData,UserTypeData) block " +
                "WHERE block.IGeneralBlockSourceData.InterfaceModifiedId = " + pi.InterfaceModifiedId);
            if (pi.ExtFamily != null)
            {
                existingPropertiesQueryStr.Append(" AND block.VelvoTroHeaderData.HeaderFamily = $extFamily");
            }
            if (pi.ExtProducer != null)
            {
                existingPropertiesQueryStr.Append(" AND block.VelvoTroHeaderData.HeaderAuthor = $extProducer");
            }
            if (pi.ExtName != null)
            {
                existingPropertiesQueryStr.Append(" AND block.VelvoTroHeaderData.HeaderName = $extName");
            }
            if (pi.ExtVersion != null)
            {
                existingPropertiesQueryStr.Append(" AND block.VelvoTroHeaderData.HeaderVersion = $extVersion");
            }

            foreach (var libPersistence in LibPersistenceDatas)
            {
                bool callWithProperties = true;

                // The cached and prepared path is used only when all four ext fields are set. Any
                // null field leads to the per-call query built above, whose results are never
                // cached.
                if (pi.ExtFamily != null && pi.ExtProducer != null && pi.ExtName != null && pi.ExtVersion != null)
                {
                    // Name, producer and family all empty returns no parts at once, without
                    // consulting any library. ExtVersion is not part of this check.
                    if (pi.ExtName.IsNullOrEmpty() && pi.ExtProducer.IsNullOrEmpty() && pi.ExtFamily.IsNullOrEmpty())
                    {
                        return new ICoreObject[0];
                    }

                    ICoreObject[] syslibResult;
                    // The cache is keyed by the part information object itself. A new cache starts
                    // empty, so it is not searched on that first call.
                    if (libPersistence.BlockDataCache == null)
                    {
                        libPersistence.BlockDataCache = new Siemens.Automation.Basics.Collections.Generic.PEDictionary<Siemens.Welrator.PlcLanguages.PLInternal.PlcLibraryPartInformation, ICoreObject[]>();
                    }
                    else if (libPersistence.BlockDataCache.TryGetValue(pi, out syslibResult))
                    {
                        return syslibResult;
                    }

                    if (libPersistence.IecplBlockDataQuery == null)
                    {
                        libPersistence.IecplBlockDataQuery = libPersistence.LibPersistence.CreateQuery(libElementQuery);
                        libPersistence.LibCoreContext.PrepareQuery(libPersistence.IecplBlockDataQuery);
                    }
                    // The prepared full query is shared per library. Its five parameters are
                    // rebound on each call, so results depend only on the current pi.
                    result = libPersistence.IecplBlockDataQuery;
                    result.Parameters["interfaceModified"].Value = pi.InterfaceModifiedId;
                    result.Parameters["extFamily"].Value = pi.ExtFamily;
                    result.Parameters["extProducer"].Value = pi.ExtProducer;
                    result.Parameters["extName"].Value = pi.ExtName;
                    result.Parameters["extVersion"].Value = pi.ExtVersion;
                }
                else
                {
                    // This query is created and prepared again for every library on every call,
                    // because its text varies with which ext fields are null.
                    result = libPersistence.LibPersistence.CreateQuery(existingPropertiesQueryStr.ToString());
                    libPersistence.LibCoreContext.PrepareQuery(result);
                    if (pi.ExtFamily != null)
                    {
                        result.Parameters["extFamily"].Value = pi.ExtFamily;
                    }
                    if (pi.ExtProducer != null)
                    {
                        result.Parameters["extProducer"].Value = pi.ExtProducer;
                    }
                    if (pi.ExtName != null)
                    {
                        result.Parameters["extName"].Value = pi.ExtName;
                    }
                    if (pi.ExtVersion != null)
                    {
                        result.Parameters["extVersion"].Value = pi.ExtVersion;
                    }
                    callWithProperties = false;
                }

                using (var codeBlocks = (libPersistence.LibCoreContext as IQuerySerializerExceptionControlProvider).GetCoreObjectCollectionWithoutQuerySerializerException(result, CollectionFlag.None))
                {
                    // The first library with any hits returns them, and later libraries are not
                    // searched. Empty results are not cached, so a miss is queried again next
                    // time.
                    if (codeBlocks.Count > 0)
                    {
                        ICoreObject[] arrayResult = codeBlocks.ToArray();
                        if (callWithProperties)
                        {
                            // Only results of the full-property query are cached. The other path's
                            // query text depends on the null fields, so its results are not stored
                            // under pi.
                            libPersistence.BlockDataCache[pi] = arrayResult;
                        }
                        return arrayResult;
                    }
                }
            }
            // Reached when no library is loaded or none has a matching part. An empty array is
            // returned, never null.
            return Array.Empty<ICoreObject>();
        }
    }
}
