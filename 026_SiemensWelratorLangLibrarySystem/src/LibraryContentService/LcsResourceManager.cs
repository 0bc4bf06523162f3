/*
 * Builds and holds an in-memory index of system library content by reading image resource XML,
 * private compiler XML and content.xml files into many lookup dictionaries keyed by library,
 * version, PLC and type identifiers, and passes block lookups on to a separately loaded system
 * library resource manager. Every construction path sets the working context first, because that
 * setter derives the scope, environment and application id which the version logic then reads.
 * PostAttach starts the XML read on a background task and records the calling thread, and
 * WaitForReadFinished joins that task only from that same thread. A project version change resets
 * the dictionaries, reads them again and notifies subscribers with the new version. A reset either
 * nulls the content dictionaries at shutdown or allocates empty ones before a reload.
 */
namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Xml;

	using Siemens.Automation.Basics;
	using Siemens.Automation.Basics.Collections.Generic;
	using Siemens.Automation.CommonServices.ReleaseManagement;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.Hwcn;
	using Siemens.Welrator.Lang.Block.Compiler.Internal;
	using Siemens.Welrator.Lang.Library.SystemLibrary.Impl;
	using Siemens.Welrator.Lang.Library.SystemLibrary.Interfaces;
	using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
	using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
	using Siemens.Welrator.Lang.SharedServices;
	using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.BlockLogic.Interfaces;
	using Siemens.Welrator.PlcLanguages.PLInternal;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
	using FeatureToggles = Siemens.Welrator.Lang.SharedServices.FeatureToggles;



	internal sealed partial class LcsResourceManager : ILCSResourceManagerPrivate, ILCSResourceManagerInternal, IDlc {
		#region Private Members

		/// <summary>
		/// Event that is fired when the client needs to reload the context.
		/// </summary>
		public event EventHandler<LcsProjectVersionChangedEventArgs> ProjectVersionChanged;

		/// <summary>
		/// Fires the ProjectVersionChangedEvent.
		/// </summary>
		/// <param name="currentVersion"></param>
		private void FireProjectVersionChanged(Version currentVersion) {
			// If there are no subscribers, firing does nothing, so a version change can still
			// reload content without a listener.
			if(ProjectVersionChanged != null) {
				ProjectVersionChanged(this, new LcsProjectVersionChangedEventArgs(currentVersion));
			}
		}

		/// <summary>
		/// Is fired when the version of the distributed state machine changes.
		/// </summary>
		/// <param name="sender">Is the source of the event.</param>
		/// <param name="e">Is a <see cref="ProjectVersionChangedEventArgs"/> that contains the event data.</param>
		private void OnProjectVersionChanged(object sender, ProjectVersionChangedEventArgs e) {
			// compare the version
			if(e.CurrentProjectVersion.Major != m_EsMajorVersion || e.CurrentProjectVersion.Minor != m_EsMinorVersion || e.CurrentProjectVersion.Build != m_EsSpVersion) {
				// save the version
				m_EsMajorVersion = e.CurrentProjectVersion.Major;
				m_EsMinorVersion = e.CurrentProjectVersion.Minor;
				// The Build component is stored as the service pack number, and Revision is never
				// compared, so a change in Revision alone does not trigger a reload.
				m_EsSpVersion = e.CurrentProjectVersion.Build;

				// reload the syslib
				ReloadLibraryContent(null);

				// notify the lcs client that something changed
				FireProjectVersionChanged(e.CurrentProjectVersion);
			}
		}

		/// <summary>
		/// Get the engineering version via ProjectVersionConstants.Current or set it to a static value when a LifeList or CardReader environment is used,
		/// and register for project version changes.
		/// </summary>
		private void RetrieveEsVersionAndRegisterForChanges() {
			// This reads the cached m_WorkingApplicationId, so the WorkingContext setter must have
			// run before this method is called.
			var scope = WorkingContext.Scope;
			// For these three scopes, and for the application id "MergeSysLib", all three
			// components are set to int.MaxValue and no change subscription is made, so
			// OnProjectVersionChanged is never wired up in these environments.
			if("LifeList".Equals(scope) || "CardReader".Equals(scope) || "OnlineProject".Equals(scope) || "MergeSysLib".Equals(m_WorkingApplicationId)) {
				m_EsMajorVersion = int.MaxValue;
				m_EsMinorVersion = int.MaxValue;
				m_EsSpVersion = int.MaxValue;
			} else {
				// The Build component of the current engineering version is stored as the service
				// pack number, matching the comparison in OnProjectVersionChanged.
				var engineeringVersion = ProjectVersionConstants.Current;

				m_EsMajorVersion = engineeringVersion.Major;
				m_EsMinorVersion = engineeringVersion.Minor;
				m_EsSpVersion = engineeringVersion.Build;

				// register to changes
				if(m_ServicePackProjectCompatibilityServiceEvents == null) {
					// This method is reached from both constructors and from PostAttach, and the
					// null check above keeps it from loading the service and subscribing the
					// handler a second time. The cast throws if the loaded object does not
					// implement IProjectCompatibilityServiceEvents.
					m_ServicePackProjectCompatibilityServiceEvents = (IProjectCompatibilityServiceEvents)WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.ReleaseManagement.ServicePackProjectCompatibilityService", true);
					m_ServicePackProjectCompatibilityServiceEvents.ProjectVersionChanged += OnProjectVersionChanged;
				}
			}
		}

		/// <summary>
		/// The order matters: the context must be set before the version lookup reads the scope.
		/// The XML is then read synchronously on the calling thread, and a null file means every
		/// content directory is read.
		/// </summary>
		private void Initialize(IWorkingContext workingContext) {
			WorkingContext = workingContext;
			RetrieveEsVersionAndRegisterForChanges();
			ReadXml(null);
		}

		/// <summary>
		/// This is the only place where the readonly m_Unprofiled is set. Unlike the other context
		/// constructor it does no null check, so a null context fails with a NullReferenceException
		/// inside the WorkingContext setter.
		/// </summary>
		public LcsResourceManager(IWorkingContext workingContext, bool unprofiled) {
			m_Unprofiled = unprofiled;
			Initialize(workingContext);
		}

		#endregion Private Members

		#region Constructing

		/// <summary>
		/// Constructs the instance.
		/// </summary>
		/// <param name="workingContext">Provides the working context.</param>
		public LcsResourceManager(IWorkingContext workingContext) {
			// This check must come before the setter runs, because the setter dereferences
			// value.Scope.
			if (workingContext == null) {
				throw new ArgumentNullException("workingContext");
			}

			WorkingContext = workingContext;
			// Construction throws unless the scope is "Library" or the application id is
			// "NUnitTest". Unlike the unprofiled constructor, this path does not read any XML.
			if(!IsLibraryScope && "NUnitTest" != m_WorkingApplicationId) {
				throw new BlockLogicException("WorkingContext.Scope: '" + workingContext.Scope + "' is not 'Library'. This method is only allowed while library creation!");
			}

			// NOTE: this call was added to set the private engineering version member variable that can not be set 
			//       in WorkingContext setter because IDlcManager not ready (initializing at that time).
			RetrieveEsVersionAndRegisterForChanges();
		}

		#endregion

		#region Standard Constructor

		/// <summary>
		/// This leaves the working context null, so IDlc.Attach must supply it before
		/// IDlc.PostAttach, which dereferences WorkingContext.
		/// </summary>
		public LcsResourceManager() {
		}

		#endregion

		#region Internal Properties

		/// <summary>
		/// Gets a value indicating whether the lcs resource manager is used in 'library scope' or not.
		/// </summary>
		internal bool IsLibraryScope {
			[DebuggerStepThrough]
			private get {
				return m_IsLibraryScope;
			}
			// The setter lets internal callers override the value derived from the scope, but
			// every later assignment of WorkingContext overwrites it again.
			set {
				m_IsLibraryScope = value;
			}
		}

		/// <summary>
		/// Gets or sets the working context.
		/// </summary>
		/// <value>
		/// The working context.
		/// </value>
		internal IWorkingContext WorkingContext {
			[DebuggerStepThrough]
			private get {
				return m_WorkingContext;
			}
			// Each assignment refreshes the scope flag, the environment and the application id
			// together. The string cast throws if ApplicationId is not a string, while a null id
			// is accepted.
			set {
				m_WorkingContext = value;
				// We have to use the scope string directly, because else we have a sourcedependency
				IsLibraryScope = value.Scope == "Library";
				m_WorkingEnvironment = value.WorkingContextEnvironment;
				m_WorkingApplicationId = (string)value.ApplicationId;
			}
		}

		#endregion

		#region Implementation of IDlc

		/// <summary>
		/// Attaches the working context.
		/// </summary>
		/// <param name="workingContext">The containing working context.</param>
		/// <returns>
		/// If the attaching is successful it returns true.
		/// </returns>
		bool IDlc.Attach(IWorkingContext workingContext) {
			// Attach only stores the context, and all loading and reading is left to PostAttach.
			WorkingContext = workingContext;
			return true;
		}

		/// <summary>
		/// Post attach message.
		/// </summary>
		void IDlc.PostAttach() {
			// Retrieve the engineering version and register for changes.
			RetrieveEsVersionAndRegisterForChanges();

			//load the DLC
			this.m_InstructionProfileService = WorkingContext.LoadDlc<IInstructionProfileService>("Siemens.Welrator.PlcLanguages.BlockLogic.InstructionProfileService");
			// A null from the profile service is replaced by the shared fallback object. The field
			// is cleared again once the background read has been joined, so this cache only lives
			// while that read is pending.
			this.m_ActiveInstructionProfiles = this.m_InstructionProfileService.GetActiveInstructionProfiles() ?? s_ActiveInstructionProfilesNullObject;

			//start parallel thread
			m_MainThread = Thread.CurrentThread.ManagedThreadId;
			// The thread id is recorded just before this line so that WaitForReadFinished joins
			// only from the attaching thread. The read then runs on the thread pool while the
			// resource manager below is loading.
			this.m_BackgroundTaskToReadXml = System.Threading.Tasks.Task.Run(() => this.ReadXml(null));

			// This is the only assignment of m_SysLibResourceManager, so the GetBlock delegates
			// work only after PostAttach.
			m_SysLibResourceManager = WorkingContext.LoadDlc<ISysLibResourceManagerPrivate>("Siemens.Welrator.PlcLanguages.BlockLogic.SysLibResourceManager");

			// wait only during library generation
			if(ApplicationContext<PlcLibraryGeneration>.IsRunning) {
				// During library generation the read is joined at once, so PostAttach returns with
				// all content loaded.
				this.WaitForReadFinished();
			}
		}

		/// <summary>
		/// After a join it clears the task, the thread id and the profile cache, so later calls
		/// return at the first check. If Wait rethrows a failure from ReadXml as an
		/// AggregateException, those fields stay set and the next call from the same thread
		/// rethrows it again.
		/// </summary>
		private void WaitForReadFinished() {

			//      abort when no more required or required by wrong thread
			if(m_BackgroundTaskToReadXml == null) { return; }
			// A call from any other thread returns without joining the pending read.
			if(m_MainThread != Thread.CurrentThread.ManagedThreadId) { return; }

			m_BackgroundTaskToReadXml.Wait();
			m_BackgroundTaskToReadXml = null;
			m_MainThread = 0;
			this.m_ActiveInstructionProfiles = null;
		}

		/// <summary>
		/// Pre detach message.
		/// </summary>
		void IDlc.PreDetach() {
		}

		/// <summary>
		/// Detaches this instance.
		/// </summary>
		void IDlc.Detach() {
			// clean up ressources
			this.Unload();
		}

		/// <summary>
		/// Clones the instance.
		/// </summary>
		/// <param name="workingContext"></param>
		/// <returns></returns>
		IDlc IDlc.Clone(IWorkingContext workingContext) {
			// Not needed
			return null;
		}

		/// <summary>
		/// Gets a value indicating whether [can detach the instance].
		/// </summary>
		/// <value>
		/// <c>true</c> if [can detach the instance]; otherwise, <c>false</c>.
		/// </value>
		PreDetachResults IDlc.CanUnload {
			get {
				// The answer is always Ok, so this instance never objects to being unloaded.
				return PreDetachResults.Ok;
			}
		}

		/// <summary>
		/// Gets this instances class name.
		/// </summary>
		/// <value>
		/// The name of the class.
		/// </value>
		string IDlc.ClassName {
			get {
				// This is the full name of the runtime type, namespace included.
				return this.GetType().FullName;
			}
		}

		/// <summary>
		/// Gets the working context.
		/// </summary>
		/// <value>
		/// The working context.
		/// </value>
		IWorkingContext IDlc.WorkingContext {
			get {
				// The field is read directly, because the WorkingContext property getter is
				// private.
				return this.m_WorkingContext;
			}
		}

		#endregion

		#region XML-Reading

		/// <summary>
		/// The first line drops the last five characters of MetaDirectory. Image resource and
		/// private compiler XML are read on every call, then one given file or all content
		/// directories, and finally HashVersions processes the version table filled by those reads.
		/// </summary>
		private void ReadXml(string file) {
			var metaDir = PlatformEnvironment.MetaDirectory.Substring(0, PlatformEnvironment.MetaDirectory.Length - 5);
			this.Read_ImageResource_XML();
			this.ReadPrivateCompilerXML();

			// This nested table, with library Guid, then two int levels, then a string and a long,
			// is shared across every content file read below and is consumed only by HashVersions
			// after all of them.
			var libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt = new PEDictionary<Guid, IDictionary<int, IDictionary<int, IDictionary<string, long>>>>();
			if(file != null) {
				// A single given file is never passed to CacheSysLibProjectsPathToLibraryGuid,
				// even when the feature toggle is on.
				this.Read_Content_XML(file, libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt);
			} else {
				string[] xmlFiles;
				// There are three cases: with the toggle off, only metaDir plus "Lib\\Combining"
				// is read; with it on outside library generation, a fixed list under RootDirectory
				// is merged with the configured paths; with it on during generation, only the
				// configured paths are read.
				if(!IsSyslibEUCRAEnabled) {
					xmlFiles = new[] { metaDir + "Lib\\Combining" };
				} else if(!ApplicationContext<PlcLibraryGeneration>.IsRunning) {
					// when using SERC we need to add local systemlibrary Internal xml because it's not directly compiled into temp syslib
					var commonPath = Path.Combine(PlatformEnvironment.RootDirectory, "Lib\\");
					var currentXmlFiles = PLCLibraryUtilities.GetSystemLibraryProjectsPath();
					List<string> files = new List<string>();

					// The "Internal\\Combining" directory is added only when the configured paths
					// already contain it, while the four directories added below are always
					// included.
					if(currentXmlFiles.Contains(commonPath + "Internal\\Combining")) {
						files.Add(commonPath + "Internal\\Combining");
					}
					files.AddRange(new[] { commonPath + "Base\\Combining", commonPath + "Safety\\Combining", commonPath + "Technology\\Combining", commonPath + "External\\Combining" });

					// Union keeps the order and drops duplicates using ordinary string equality.
					// For example, configured [Internal, X] with the fixed list gives [Internal,
					// Base, Safety, Technology, External, X], and a path that differs only in case
					// or in a trailing separator counts as distinct.
					xmlFiles = files.Union(currentXmlFiles).ToArray();
				} else {
					xmlFiles = PLCLibraryUtilities.GetSystemLibraryProjectsPath();

				}
				foreach(string xmlDirectory in xmlFiles) {
					var directoryInfo = new DirectoryInfo(xmlDirectory);
					// A directory that does not exist is skipped without any error.
					if(directoryInfo.Exists) {
						// Only the top level of each directory is searched for content.xml.
						var filesInDirectory = Directory.GetFiles(xmlDirectory, "content.xml");
						foreach(string filename in filesInDirectory) {
							this.Read_Content_XML(filename, libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt);
							if(IsSyslibEUCRAEnabled) {
								// The whole shared table is passed after each file, so each Guid
								// keeps the path of the first file after which it appeared.
								CacheSysLibProjectsPathToLibraryGuid(libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt, filename);
							}
						}
					}
				}
			}
			// Versions are processed once, over everything collected from all the files.
			this.HashVersions(libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt);

			if(file == null) {
				// Repacking happens only after a full read, not for a single-file reload.
				this.OptimizeMemoryPacking();
			}
		}
		/// <summary>
		/// Cache the values of the internal data structure into a class private dictionary which maps the library guids to the projectpaths
		/// </summary>
		/// <param name="libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt"></param>
		/// <param name="filename"></param>
		private void CacheSysLibProjectsPathToLibraryGuid(PEDictionary<Guid, IDictionary<int, IDictionary<int, IDictionary<string, long>>>> libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt,
			string filename) {

			// The first path wins: if file A yields G1 and then file B adds G2, the result is G1
			// mapped to A and G2 mapped to B.
			foreach(var libGuid in libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt.Keys) {
				if(!m_ProjectPathToConsistingLibraryGuidsDictionary.ContainsKey(libGuid)) {
					m_ProjectPathToConsistingLibraryGuidsDictionary.Add(libGuid, filename);
				}
			}
		}

		private void OptimizeMemoryPacking() {
			// The keys are copied into an array first, so the loop does not enumerate the key
			// collection while it replaces entries.
			var plcs = m_PlcContainer.Keys.ToArray();
			foreach(var plc in plcs) {
				m_PlcContainer[plc] = new PlcInfoContainer(m_PlcContainer[plc]);
			}
		}

		/// <summary>
		/// This writes one element whose text holds the keys separated by spaces, with "." and the
		/// value appended when the value parses to a positive integer. For example,
		/// {"A":"2","B":"0"} gives "A.2 B". A null dictionary writes nothing. An empty one writes
		/// the start element and then throws. A value that is not numeric makes int.Parse throw a
		/// FormatException.
		/// </summary>
		private static void WriteContentElementDict(XmlTextWriter writer,
			String startElement, Dictionary<string, string> stringDict) {

			StringBuilder workBuilder = null;
			if(stringDict != null) {
				writer.WriteStartElement(startElement);
				foreach(KeyValuePair<string, string> kvP in stringDict) {
					string key = kvP.Key;
					// Attach to key versionnumber
					if(int.Parse(kvP.Value) > 0) {
						key = key + "." + kvP.Value;
					}

					if(workBuilder == null) {
						workBuilder = new StringBuilder();
						workBuilder.Append(key);
					} else {
						workBuilder.Append(" ");
						workBuilder.Append(key);
					}
				}
				if(workBuilder == null) {
					throw new BlockLogicException("Error occured building the string!");
				}
				writer.WriteString(workBuilder.ToString());
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// This works like WriteContentElementDict but adds no version suffix, so ["X","Y"] gives
		/// "X Y". A null array writes nothing, and an empty array throws after the start element
		/// has been written.
		/// </summary>
		private static void WriteContentElementList(XmlTextWriter writer, String startElement, string[] stringList) {
			StringBuilder workBuilder = null;
			if(stringList != null) {
				writer.WriteStartElement(startElement);
				foreach(string key in stringList) {

					if(workBuilder == null) {
						workBuilder = new StringBuilder();
						workBuilder.Append(key);
					} else {
						workBuilder.Append(" ");
						workBuilder.Append(key);
					}
				}
				if(workBuilder == null) {
					throw new BlockLogicException("Error occured building the string!");
				}
				writer.WriteString(workBuilder.ToString());
				writer.WriteEndElement();
			}
		}

		#endregion XML-Reading

		#region Reset & Reload Data Structures

		/// <summary>
		/// It first joins any pending background read started on this thread. With shutdown set the
		/// content collections are nulled; otherwise each is replaced by a new empty instance.
		/// m_PaletteNames and m_PrivateCompilerDict are left untouched in both cases.
		/// </summary>
		private void ResetLibraryContent(bool shutdown) {
			//wait for intitialization wait for readfinish
			WaitForReadFinished();

			if(shutdown) {
				// Clear all data structures
				m_PlcContainer = null;
				m_InternalPaletteNodeList = null;
				m_ImageResourceDict = null;
				m_PlcDefaultNsNameHtTypeGuidHt = null;
				m_PlcFailsafeNsNameHtTypeGuidHt = null;
				m_PlcDefaultNsClassicNameHtTypeGuidHt = null;
				m_PlcFailsafeNsClassicNameHtTypeGuidHt = null;
				m_PlcDefaultNsDuplicateClassicNameHtTypeGuidHt = null;
				m_PlcFailsafeNsDuplicateClassicNameHtTypeGuidHt = null;
				m_VersionGuidCommonLibInfoS7CodeBlockNameHtInternalElementPartHt = null;
				m_VersionGuidCommonLibInfoPLCFamilyHtInternalElementPLCSpezificaHt = null;
				m_VersionGuidCommonLibInfoInternalElementNodeHt = null;
				m_VersionGuidDerivesToVersionTypeGuidHt = null;
				m_PLangNameHtVersionGuidHt = null;
				m_TypeGuidPlcHtTypeInfoHt = null;
				m_LibGuidLatestDisplayVersionHt = null;
				m_LibGuidHtMajorVersionMinorVersionHt = null;
				m_LibGuidPlcHtLanguageLevelLatestDisplayVersionHt = null;
				m_LibGuidSwitchMinorHt = null;
				m_ProjectPathToConsistingLibraryGuidsDictionary = null;
				m_VersionGuidExternalInternalElementNodeListHt = null;
			} else {
				// Clear the main dictionary
				m_PlcContainer = new PEDictionary<string, PlcInfoContainer>();
				m_InternalPaletteNodeList = new List<InternalNode>();
				m_ImageResourceDict = new PEDictionary<String, LCSImageResource>();
				m_PlcDefaultNsNameHtTypeGuidHt = new PEDictionary<string, IDictionary<string, Guid>>();
				m_PlcFailsafeNsNameHtTypeGuidHt = new PEDictionary<string, IDictionary<string, Guid>>();
				m_PlcDefaultNsClassicNameHtTypeGuidHt = new PEDictionary<string, IDictionary<string, Guid>>();
				m_PlcFailsafeNsClassicNameHtTypeGuidHt = new PEDictionary<string, IDictionary<string, Guid>>();
				m_PlcDefaultNsDuplicateClassicNameHtTypeGuidHt = new PEDictionary<string, IDictionary<string, List<Guid>>>();
				m_PlcFailsafeNsDuplicateClassicNameHtTypeGuidHt = new PEDictionary<string, IDictionary<string, List<Guid>>>();
				m_VersionGuidCommonLibInfoS7CodeBlockNameHtInternalElementPartHt = new PEDictionary<Guid, IDictionary<string, InternalElementPart>>();
				m_VersionGuidCommonLibInfoPLCFamilyHtInternalElementPLCSpezificaHt = new PEDictionary<Guid, IDictionary<string, InternalElementPLCSpezifica>>();
				m_VersionGuidCommonLibInfoInternalElementNodeHt = new PEDictionary<Guid, InternalElementNode>();
				m_VersionGuidDerivesToVersionTypeGuidHt = new PEDictionary<PlcLibElementVersionId, List<InternalElementNode>>();
				m_PLangNameHtVersionGuidHt = new PEDictionary<string, IDictionary<string, Guid>>();
				m_TypeGuidPlcHtTypeInfoHt = new PEDictionary<Guid, IDictionary<string, LcsResourceManager.TypeInfoContainer>>();
				m_LibGuidLatestDisplayVersionHt = new PEDictionary<Guid, string>();
				m_LibGuidHtMajorVersionMinorVersionHt = new PEDictionary<Guid, IDictionary<int, List<LcsResourceManager.LibVersionInfoContainer>>>();
				m_LibGuidPlcHtLanguageLevelLatestDisplayVersionHt = new PEDictionary<Guid, IDictionary<string, IDictionary<long, LcsResourceManager.LibMajorMinorVersion>>>();
				m_LibGuidSwitchMinorHt = new PEDictionary<Guid, bool>();

				m_ProjectPathToConsistingLibraryGuidsDictionary = new PEDictionary<Guid, string>();
				m_VersionGuidExternalInternalElementNodeListHt = new PEDictionary<PlcLibElementVersionId, List<InternalElementNode>>();

			}
			// In both branches these two fields end up null and are not allocated here.
			m_LibGuidHtMajorVersionMinorVersion = null;
			m_DefaultResourceID = null;
		}

		/// <summary>
		/// The reset and the reread run synchronously on the calling thread. A null file rereads
		/// every directory and repacks, while a path reads only that content file besides the image
		/// and compiler XML.
		/// </summary>
		internal void ReloadLibraryContent(string file) {
			ResetLibraryContent(false);
			ReadXml(file);
		}

		#endregion Reset & Reload Data Structures

		#region GetBlock-Implementations

		public ICoreObject GetOBCoreObjectFromLib(int number, bool classic) {
			// m_SysLibResourceManager is set only in PostAttach, so without that step both
			// delegates fail with a NullReferenceException.
			return m_SysLibResourceManager.GetOBCoreObjectFromLib(number, classic);
		}

		public ICoreObject[] GetTypeCoreObjectCollFromLib(PlcLibraryPartInformation partInfo) {
			return m_SysLibResourceManager.GetTypeCoreObjectCollFromLib(partInfo);
		}

		#endregion GetBlock-Implementations

		#region Private Members

		private readonly bool m_Unprofiled;
		const string ExternalsTreeType = "externals";
		/// <summary>
		/// ResetLibraryContent does not reset this list.
		/// </summary>
		private List<string> m_PaletteNames = new List<string>();
		private List<InternalNode> m_InternalPaletteNodeList = new List<InternalNode>();
		private IDictionary<string, LCSImageResource> m_ImageResourceDict = new PEDictionary<string, LCSImageResource>();
		/// <summary>
		/// OptimizeMemoryPacking replaces the values of this map after a full read.
		/// </summary>
		private PEDictionary<string, PlcInfoContainer> m_PlcContainer = new PEDictionary<string, PlcInfoContainer>();
		private IDictionary<string, IDictionary<string, Guid>> m_PlcDefaultNsNameHtTypeGuidHt = new PEDictionary<string, IDictionary<string, Guid>>();
		private IDictionary<string, IDictionary<string, Guid>> m_PlcFailsafeNsNameHtTypeGuidHt = new PEDictionary<string, IDictionary<string, Guid>>();
		private IDictionary<string, IDictionary<string, Guid>> m_PlcDefaultNsClassicNameHtTypeGuidHt = new PEDictionary<string, IDictionary<string, Guid>>();
		private IDictionary<string, IDictionary<string, Guid>> m_PlcFailsafeNsClassicNameHtTypeGuidHt = new PEDictionary<string, IDictionary<string, Guid>>();
		private IDictionary<string, IDictionary<string, List<Guid>>> m_PlcDefaultNsDuplicateClassicNameHtTypeGuidHt =
			new PEDictionary<string, IDictionary<string, List<Guid>>>();
		private IDictionary<string, IDictionary<string, List<Guid>>> m_PlcFailsafeNsDuplicateClassicNameHtTypeGuidHt =
			new PEDictionary<string, IDictionary<string, List<Guid>>>();
		private IDictionary<Guid, IDictionary<string, InternalElementPart>> m_VersionGuidCommonLibInfoS7CodeBlockNameHtInternalElementPartHt =
			new PEDictionary<Guid, IDictionary<string, InternalElementPart>>();
		private IDictionary<Guid, IDictionary<string, InternalElementPLCSpezifica>> m_VersionGuidCommonLibInfoPLCFamilyHtInternalElementPLCSpezificaHt =
			new PEDictionary<Guid, IDictionary<string, InternalElementPLCSpezifica>>();
		private IDictionary<string, IDictionary<string, Guid>> m_PLangNameHtVersionGuidHt = new PEDictionary<string, IDictionary<string, Guid>>();
		private PEDictionary<Guid, IDictionary<string, TypeInfoContainer>> m_TypeGuidPlcHtTypeInfoHt = new PEDictionary<Guid, IDictionary<string, TypeInfoContainer>>();
		private IDictionary<Guid, string> m_LibGuidLatestDisplayVersionHt = new PEDictionary<Guid, string>();
		private IDictionary<Guid, string> m_ProjectPathToConsistingLibraryGuidsDictionary = new PEDictionary<Guid, string>();
		private IDictionary<Guid, bool> m_LibGuidSwitchMinorHt = new PEDictionary<Guid, bool>();
		private IDictionary<Guid, IDictionary<string, IDictionary<long, LibMajorMinorVersion>>> m_LibGuidPlcHtLanguageLevelLatestDisplayVersionHt =
			new PEDictionary<Guid, IDictionary<string, IDictionary<long, LibMajorMinorVersion>>>();
		private IDictionary<Guid, IDictionary<int, List<LibVersionInfoContainer>>> m_LibGuidHtMajorVersionMinorVersionHt =
			new PEDictionary<Guid, IDictionary<int, List<LibVersionInfoContainer>>>();
		/// <summary>
		/// This field has no initializer, and ResetLibraryContent sets it back to null.
		/// </summary>
		private PEDictionary<Guid, IDictionary<int, List<int>>> m_LibGuidHtMajorVersionMinorVersion;
		private PEDictionary<Guid, InternalElementNode> m_VersionGuidCommonLibInfoInternalElementNodeHt =
			new PEDictionary<Guid, InternalElementNode>();
		private PEDictionary<PlcLibElementVersionId, List<InternalElementNode>> m_VersionGuidExternalInternalElementNodeListHt =
			new PEDictionary<PlcLibElementVersionId, List<InternalElementNode>>();
		private PEDictionary<PlcLibElementVersionId, List<InternalElementNode>> m_VersionGuidDerivesToVersionTypeGuidHt =
			new PEDictionary<PlcLibElementVersionId, List<InternalElementNode>>();

		#endregion Private Members
		#region Private Fields

		/// <summary>
		/// These three components are compared against every project version change, and they are
		/// set to int.MaxValue in the special scopes.
		/// </summary>
		private int m_EsMajorVersion;
		private int m_EsMinorVersion;
		private int m_EsSpVersion;

		private IWorkingContext m_WorkingContext;
		private bool m_IsLibraryScope;
		private WorkingContextEnvironment m_WorkingEnvironment;
		private string m_WorkingApplicationId;
		private string m_DefaultResourceID;
		private IDictionary<string, string> m_PrivateCompilerDict;

		private ISysLibResourceManagerPrivate m_SysLibResourceManager;
		private IInstructionProfileService m_InstructionProfileService;

		/// <summary>
		/// cached instruction profiles
		/// </summary>
		IDictionary<string, IInstructionElement> m_ActiveInstructionProfiles;
		/// <summary>
		/// This holds the event source once it is subscribed, and it serves as the guard against
		/// subscribing again.
		/// </summary>
		private IProjectCompatibilityServiceEvents m_ServicePackProjectCompatibilityServiceEvents;

		#endregion Private Fields
		/// <summary>
		/// The task is null when no background read is pending or after it has been joined.
		/// </summary>
		private Task m_BackgroundTaskToReadXml;
		/// <summary>
		/// A value of 0 means no attaching thread is recorded.
		/// </summary>
		private int m_MainThread;

		/// <summary>
		/// Gets a value indicating whether the EUCRA system library feature is enabled.
		/// </summary>
		/// <returns>True/False</returns>
		private bool IsSyslibEUCRAEnabled {
			get {
				// The toggle is evaluated on every access, and ReadXml reads it once to choose its
				// branch and again for each content file.
				return FeatureToggles.FeatureSyslibEUCRA.IsFeatureEnabled();
			}
		}
	}
}
