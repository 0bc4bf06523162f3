/*
 * Holds shared run-time configuration for the process: application and loading mode, a base
 * directory with named subdirectories that path lookups resolve against, leftover command-line
 * arguments, the thread synchronizer and the smart-start state. Most setters take the
 * ReaderWriterLock as writer and most getters take it as reader, while a few flags and the feature
 * table are read and written without it. It also builds product and version text from registry
 * entries and derives per-language template file names in the CommonApplicationDataRead
 * subdirectory. It keeps a registry value mirrored into a reference file in that same directory.
 * Path lookups that use BaseDirectory need SetBaseDirectory to have run first.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Implements both the read interface and the setter interface, so one instance serves readers
	/// and the code that fills it at startup.
	/// </summary>
	[UtahSerializable]
    public class ConfigurationService
		: IConfiguration, IConfigurationSetter
	{
		/// <summary>
		/// We expose this const because we need it in ComponentManager to delete this cmd before
		/// dispatching all unknown commands to services
		/// </summary>
		public const string CMD_NUMBER_OF_ATTACH_TRIES = "WAITFORPROJECTCLOSED";

		//
		//  Run time configuration
		//
		private bool						silentMode;
		private ApplicationModes			applicationMode;
		private LoadingModes				loadingMode;
		private string						baseDirectory;
		/// <summary>
		/// Maps a subdirectory id to a path exactly as given, relative or rooted; lookups of
		/// unknown ids fall back to ".".
		/// </summary>
		private Hashtable					subdirectories;
		private IVersionInfo				versionInfo;
		private IDictionary					otherArgs;
		private ISynchronizeInvoke			synchronizeInvoke;
		private bool						templateCreation;
		private Hashtable					supportedFeatures;
		/// <summary>
		/// Empty means not yet built. InstalledMetaVersion fills it on first read, after which it
		/// always has at least two entries, so it is built only once.
		/// </summary>
		private string[]					installedMetaVersion = new string[0];
		private bool						conversionActive;
		/// <summary>
		/// Written in this class only through SetNumberOfAttachTries, which keeps the value
		/// non-negative before the cast.
		/// </summary>
		internal uint						numberOfAttachTries;
        /// <summary>
        /// Guards the mode, directory, argument, synchronizer, version and smart-start fields.
        /// ReaderWriterLock lets a thread that holds the writer lock acquire it again, which
        /// SetSubdirectory with autoCreateDir relies on.
        /// </summary>
        private ReaderWriterLock            syncLock = new ReaderWriterLock();
		private bool						isProjectWizardRunning;
		private bool						isExportImport;
		private ISmartStartState			smartStartState;

#region IConfiguration members ------------------------------------------------------

		public string NortaVelFlexibleVersionIndependent
		{
			get
			{
				return NortaVelConfiguration.VersionIndependentName;
			}
		}

		public string NortaVelFlexibleCurrentVersionName
		{
			get
			{
				return NortaVelConfiguration.NortaVelFlexibleCurrentVersion;
			}
		}
        
        /// <summary>
        /// Only the subdirectory table is created here. Modes keep their default enum values, and
        /// BaseDirectory and OtherArgs stay null until they are set.
        /// </summary>
        public ConfigurationService()
        {
            subdirectories = new Hashtable();
        }

		//
		//  Run time configuration
		//
        public void SetApplicationMode(ApplicationModes applicationMode)
        {
			syncLock.AcquireWriterLock(Timeout.Infinite);
			try {
				this.applicationMode = applicationMode;
			}
			finally {
				syncLock.ReleaseWriterLock();
			}
		}

        public void SetLoadingMode(LoadingModes loadingMode)
		{
			syncLock.AcquireWriterLock(Timeout.Infinite);
			try {
				this.loadingMode = loadingMode;
			}
			finally {
				syncLock.ReleaseWriterLock();
			}
		}

        public void SetBaseDirectory(string baseDirectory)
        {
			syncLock.AcquireWriterLock(Timeout.Infinite);
			try {
				this.baseDirectory = baseDirectory;
			}
			finally {
				syncLock.ReleaseWriterLock();
			}
		}

        public void SetSubdirectory(string id, string path)
        {
			syncLock.AcquireWriterLock(Timeout.Infinite);
			try {
				subdirectories[id] = path;
			}
			finally {
				syncLock.ReleaseWriterLock();
			}
		}

        /// <summary>
        /// Holds the writer lock across storing the path and creating the directory; the nested
        /// overload re-acquires and releases the lock on the same thread. A failure to create the
        /// directory is only logged, the result of CreateDirIfNotExist is dropped, and the mapping
        /// stays stored.
        /// </summary>
        public void SetSubdirectory(string id, string path, bool autoCreateDir)
        {
			syncLock.AcquireWriterLock(Timeout.Infinite);
			try {
				SetSubdirectory(id, path);

				if (autoCreateDir)
				{
					CreateDirIfNotExist(path);
				}
			}
			finally {
				syncLock.ReleaseWriterLock();
			}
		}

		/// <summary>
		/// Negative counts are clamped; for example, -3 is stored as 0, so the cast to uint never
		/// sees a negative number.
		/// </summary>
		public void SetNumberOfAttachTries(int tries)
		{
			syncLock.AcquireWriterLock(Timeout.Infinite);
			try {
				if (tries < 0)
				{
					tries = 0;
				}
				numberOfAttachTries = (uint)tries;
			}
			finally {
				syncLock.ReleaseWriterLock();
			}
		}

        /// <summary>
        /// The given object is wrapped first, and the wrapper, not the argument, is stored and
        /// handed to MainThreadSynchronizer. ManagerThreadSynchronizer is initialized afterwards on
        /// every call.
        /// </summary>
        public void SetSynchronizeInvoke(ISynchronizeInvoke synchronizeInvoke)
        {
			syncLock.AcquireWriterLock(Timeout.Infinite);
			try {
				this.synchronizeInvoke = new ThreadSynchronizer(synchronizeInvoke);
				if (this.synchronizeInvoke != null)
				{
					MainThreadSynchronizer.Initialize(this.synchronizeInvoke);
				}
				ManagerThreadSynchronizer.Initialize();
			}
			finally {
				syncLock.ReleaseWriterLock();
			}
		}

        public void SetOtherArgs(IDictionary otherArgs)
		{
			syncLock.AcquireWriterLock(Timeout.Infinite);
			try {
				this.otherArgs = otherArgs;
			}
			finally {
				syncLock.ReleaseWriterLock();
			}
		}

		/// <summary>
		/// Read without the lock.
		/// </summary>
		public int NumberOfAttachTries
		{
			get
			{
				return (int)numberOfAttachTries;
			}
		}

		public string CmdNumberOfAttachTries
		{
			get
			{
				return CMD_NUMBER_OF_ATTACH_TRIES;
			}
		}

		public bool ConversionActive
		{
			get
			{
				syncLock.AcquireReaderLock(Timeout.Infinite);
				try {
					return conversionActive;
				}
				finally {
					syncLock.ReleaseReaderLock();
				}
			}
			set
			{
				syncLock.AcquireWriterLock(Timeout.Infinite);
				try {
					conversionActive = value;
				}
				finally {
					syncLock.ReleaseWriterLock();
				}
			}
		}

		public bool TemplateCreation
		{
			get
			{
				syncLock.AcquireReaderLock(Timeout.Infinite);
				try {
					return templateCreation;
				}
				finally {
					syncLock.ReleaseReaderLock();
				}
			}
			set
			{
				syncLock.AcquireWriterLock(Timeout.Infinite);
				try {
					templateCreation = value;
				}
				finally {
					syncLock.ReleaseWriterLock();
				}
			}
		}

		/// <summary>
		/// Built lazily and outside the lock. Entry 0 is a fixed edition label, entry 1 is the
		/// product name and internal version from VersionInfo, and entries 2 onward hold one
		/// registry product each. For example, three product subkeys give five entries, and no
		/// product key gives two. The cached array itself is returned, so a caller that changes it
		/// changes the cache.
		/// </summary>
		public string[] InstalledMetaVersion
		{
			get
			{
				if (installedMetaVersion.GetLength(0) == 0)
				{
					//	Read Product and Version information from Registry
					//
					string[] productValues = getProductValues();
					if (productValues != null)
					{
						installedMetaVersion = new string[productValues.Length + 2];
						if (productValues.Length != 0)
						{
							productValues.CopyTo(installedMetaVersion,2);
						}
					}
					else
					{
						installedMetaVersion = new string[2];
					}
					installedMetaVersion[0] = "Edition: SMART";
					if (this.VersionInfo != null)
					{
						installedMetaVersion[1] = this.VersionInfo.ProductName + ": " + this.VersionInfo.VersionStringInternal();
					}
				}
				return installedMetaVersion;
			}
		}

		/// <summary>
		/// Works on a shallow copy so the cached array stays intact. With a non-null ver, entry 1
		/// is replaced by the product name from amountOfVersionsBefore versions back plus ver
		/// formatted by ToString(true, true); otherwise the copy is returned unchanged.
		/// </summary>
		public string[] GetMetaVersionBefore(int amountOfVersionsBefore, UtahVersion ver)
		{
			string[] result = this.InstalledMetaVersion.Clone() as string[];
			if (result.GetLength(0) >= 2 && null != ver)
			{
				result[1] = this.VersionInfo.GetProductNameVersionBefore(amountOfVersionsBefore) + ": " + ver.ToString(true, true);
			}
			return result;
		}

		/// <summary>
		/// Opens the product key and its Products subkey read-only and builds one "name: version"
		/// string per subkey from the ProdName and TechnVersion values. A missing value is replaced
		/// by the subkey name plus " ERROR"; for example, subkey P with ProdName A and no
		/// TechnVersion gives "A: P ERROR". Returns null when either key is absent or Products has
		/// no subkeys, and never returns an empty array.
		/// </summary>
		private string[] getProductValues()
		{
			string intermediate = ": ";
			string defaultval = " ERROR";

			using (RegistryKey hmSubKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\SIEMENS\\NortaVel flexible SMART V5", false))
			{
				if (hmSubKey != null)
				{
					using (RegistryKey prodSubKey = hmSubKey.OpenSubKey("Products", false))
					{
						if (prodSubKey != null)
						{
							string[] archKeys = prodSubKey.GetSubKeyNames();
							if (archKeys.Length != 0)
							{
								string[] productString = new string[archKeys.Length];
								// now we have to read the products, given via keyname and product information.
								for (int index = 0; index < archKeys.Length; index++)
								{
									using (RegistryKey subKey = prodSubKey.OpenSubKey(archKeys[index], false))
									{
										string nameSubstituteform;
										string versionSubstituteform;

										object subKeyObjectname = subKey.GetValue("ProdName");
										object subKeyObjectversion = subKey.GetValue("TechnVersion");

										if (subKeyObjectname == null)
										{
											nameSubstituteform = archKeys[index] + defaultval;
										}
										else
											nameSubstituteform = subKeyObjectname.ToString();

										if (subKeyObjectversion == null)
										{
											versionSubstituteform = archKeys[index] + defaultval;
										}
										else
											versionSubstituteform = subKeyObjectversion.ToString();

										productString[index] = nameSubstituteform + intermediate + versionSubstituteform;
									}
								}
								return productString;
							}
						}
					}
				}
			}
			return null;
		}


		// Returns true if specified by command line argument c:?NOWIZARD
		public bool ProjectWizardDisabled
		{
			// Only the presence of the NOWIZARD key counts; its value is ignored, and a null
			// OtherArgs gives false.
			get
			{
				bool wizardDisabled = false;
				syncLock.AcquireReaderLock(Timeout.Infinite);
				try {
					if (otherArgs != null )
					{
						wizardDisabled = otherArgs.Contains("NOWIZARD");
					}
				}
				finally {
					syncLock.ReleaseReaderLock();
				}
				return wizardDisabled;
			}
		}
		/// <summary>
		/// Plain field access without syncLock; the same holds for IsExportImport and SilentMode.
		/// </summary>
		public bool IsProjectWizardRunning
		{
			get
			{
				return isProjectWizardRunning;
			}
			set
			{
				isProjectWizardRunning = value;
			}
		}

		public bool IsExportImport
		{
			get
			{
				return isExportImport;
			}
			set
			{
				isExportImport = value;
			}
		}

		public ApplicationModes ApplicationMode
		{
			get
			{
				syncLock.AcquireReaderLock(Timeout.Infinite);
				try {
					return applicationMode;
				}
				finally {
					syncLock.ReleaseReaderLock();
				}
			}
		}

		public LoadingModes LoadingMode
		{
			get
			{
				syncLock.AcquireReaderLock(Timeout.Infinite);
				try {
					return loadingMode;
				}
				finally {
					syncLock.ReleaseReaderLock();
				}
			}
		}

		public string BaseDirectory
		{
			get
			{
				syncLock.AcquireReaderLock(Timeout.Infinite);
				try {
					return baseDirectory;
				}
				finally {
					syncLock.ReleaseReaderLock();
				}
			}
		}

		/// <summary>
		/// Unknown ids resolve to ".". A relative path is joined to baseDirectory unless that is
		/// empty, and a rooted path is returned as stored. For example, with base C:\App, an id
		/// mapped to Data gives C:\App\Data, an unknown id gives C:\App\., and an empty base gives
		/// Data. A null base with a relative path reaches Path.Combine, which throws
		/// ArgumentNullException; the finally block still releases the lock.
		/// </summary>
		public string GetSubdirectory(string baseDirectory, string id)
		{
			string subDirectory = ".";
			syncLock.AcquireReaderLock(Timeout.Infinite);
			try {
				if (subdirectories.ContainsKey(id))
				{
					subDirectory = (string)subdirectories[id];
				}
				if((string.Empty != baseDirectory)
					&& !Path.IsPathRooted(subDirectory))
				{
					subDirectory = Path.Combine(baseDirectory, subDirectory);
				}
			}
			finally {
				syncLock.ReleaseReaderLock();
			}
			return subDirectory;
		}

		/// <summary>
		/// Uses the current BaseDirectory, so ids mapped to relative paths need SetBaseDirectory to
		/// have run.
		/// </summary>
		public string GetSubdirectory(string id)
		{
			return GetSubdirectory(BaseDirectory, id);
		}

		public string GetFilename(string baseDirectory, string id, string name)
		{
			string directory = GetSubdirectory(baseDirectory, id);
			if(string.Empty == name)
			{
				return directory;
			}
			return Path.Combine(directory, name);
		}

        public string  GetRegistryKeyNortaVelFlexible()
		{
			return ("SOFTWARE\\SIEMENS\\NortaVel flexible SMART V5");
		}

        public string GetFilename(string id, string name)
		{
			return GetFilename(this.BaseDirectory, id, name);
		}

		/// <summary>
		/// Returns true if the directory already exists or was created. Any exception, for example
		/// from an invalid path or missing rights, is logged and gives false instead of
		/// propagating.
		/// </summary>
		public bool CreateDirIfNotExist(string dir)
        {
            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            catch (Exception ex)
            {
				ErrorService.AddMessageToLogFile(this, ex);
				return false;
			}
			return true;
		}

		public string GetTemplateProject()
		{
			return GetTemplateProjectForLanguage(Thread.CurrentThread.CurrentUICulture);
		}

		/// <summary>
		/// The result is Template_ plus the language plus .tmp inside the CommonApplicationDataRead
		/// subdirectory; for example, de-DE gives Template_de.tmp, while any zh culture contributes
		/// its full IETF tag instead of the two-letter code.
		/// </summary>
		public string GetTemplateProjectForLanguage(System.Globalization.CultureInfo ci)
		{
			string uiCultureTwoLetter = ci.TwoLetterISOLanguageName;

			// Special Workaround for zh language (Chinese). TwoLetterISOLanguageName returns the same for both zh-Hans and zh-Hant
            // Therefore we use TwoletterISOLanguageName + IETFLanguageTag, which returns zh-Hans for Chinese or zh-Hant...
            // Maybe, resource header for Template Project must be changed TO zh-Hans and zh-Hant!
            if (uiCultureTwoLetter == "zh") {uiCultureTwoLetter = ci.IetfLanguageTag;}


            StringBuilder strbuild = BuildTemplateFileNameForLanguage(uiCultureTwoLetter);
			string dir = GetSubdirectory("CommonApplicationDataRead");

			return Path.Combine(dir, strbuild.ToString());
		}

		private StringBuilder BuildTemplateFileNameForLanguage(string language)
        {
            StringBuilder strbuild = new StringBuilder("Template");
			//  append the language between name and extension
			strbuild.Append("_").Append(language);
			//  The extension
            strbuild.Append(".tmp");
			return strbuild;
		}

		public int CountTemplates
		{
			get
			{
				int templates = 0;
				string fileExrension;

				// Counts files by the name pattern only; a missing directory gives 0.
				DirectoryInfo directoryInfo = new DirectoryInfo(GetSubdirectory("CommonApplicationDataRead"));

				if (directoryInfo != null && directoryInfo.Exists)
				{
					fileExrension = "Template*.tmp";
					templates = directoryInfo.GetFiles(fileExrension).Length;
				}

				return templates;
			}
		}

		/// <summary>
		/// Makes sure the registry value exists and copies it into the reference file. If the
		/// registry has no value, the current UTC time as text, in the current culture's format, is
		/// written there and also used for the file. If that registry write fails silently, the
		/// file still gets the new time, and the next call generates another one.
		/// </summary>
		public void UpdateInstallationChangedRefFileValueCache()
		{
			string cacheFileValue = GetInstallationChangedRefFileValueRegistry();

			if (cacheFileValue == null)
			{
				cacheFileValue = DateTime.UtcNow.ToString();
				SetRefValueAtRegistry(cacheFileValue);
			}
			SetRefFileValueInstallationCache(cacheFileValue);
        }

		/// <summary>
		/// Overwrites RefFileRegistry.ref with a single UTF-16 line. Access denial is logged, a
		/// missing directory or unsupported path is ignored, and other I/O exceptions propagate to
		/// the caller.
		/// </summary>
		private void SetRefFileValueInstallationCache(string cacheFileValue)
		{
			string refFilePath = Path.Combine((GetSubdirectory("CommonApplicationDataRead")),
				"RefFileRegistry.ref");

			try
			{
				using (StreamWriter writer = new StreamWriter(refFilePath, false, Encoding.GetEncoding("Unicode")))
				{
					writer.WriteLine(cacheFileValue);
				}
			}
			catch (UnauthorizedAccessException UAException)
			{
				ErrorService.AddMessageToLogFile(this, UAException);
			}
			catch (DirectoryNotFoundException)
			{
				// this is ok
			}
			catch (FileNotFoundException)
			{
				// this is ok
			}
			catch (NotSupportedException)
			{
				// this is ok
			}
		}

		/// <summary>
		/// CreateSubKey opens the key for writing, creating it if absent, and the value is stored
		/// as a string under the name from GetRegistryCheckCacheFlagEntry. Permission failures are
		/// swallowed, so the value may stay missing.
		/// </summary>
		private void SetRefValueAtRegistry(string newValue)
		{
			try
			{
				string subKey = GetRegistryCheckCacheFlagPath();
				string entryToDelete = GetRegistryCheckCacheFlagEntry();

				using (RegistryKey hklm = Registry.LocalMachine.CreateSubKey(subKey))
				{
					if (hklm != null)
					{
						hklm.SetValue(entryToDelete, newValue, RegistryValueKind.String);
					}
				}
			}
			catch (ObjectDisposedException)
			{
				//HKLM key has already been closed. Handling of exception is no needed any longer.
			}
			catch (System.Security.SecurityException)
			{
				//Necessary permissions were not granted to use the key. Consequences need to be checked further
			}
			catch (UnauthorizedAccessException)
			{
				//This user was not granted permissions to open that key. Consequences need to be checked further
			}
		}

		/// <summary>
		/// Returns the first line of the reference file, read as UTF-16 to match the writer. An
		/// absent file or one of the listed exceptions gives string.Empty, while an empty file
		/// gives null from ReadLine; the registry getter reports a missing value as null.
		/// </summary>
		public string GetInstallationChangedRefFileValueCache()
		{
			string installationFile = Path.Combine((GetSubdirectory("CommonApplicationDataRead")),
				"RefFileRegistry.ref");

			if (File.Exists(installationFile))
			{
				try
				{
					using (StreamReader reader = new StreamReader(
						installationFile, Encoding.GetEncoding("Unicode")))
					{
						return reader.ReadLine();
					}
				}
				catch (DirectoryNotFoundException)
				{
					//this is ok
				}
				catch (FileNotFoundException)
				{
					//this is ok
				}
				catch (NotSupportedException)
				{
					//this is ok
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Returns null when the key or value is missing, when the value is not a string, or on any
		/// exception other than OutOfMemoryException and StackOverflowException, which are
		/// rethrown.
		/// </summary>
		public string GetInstallationChangedRefFileValueRegistry()
		{
			try
			{
				using (RegistryKey refFileKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(GetRegistryCheckCacheFlagPath(), false))
				{
					if (refFileKey != null )
					{
						return refFileKey.GetValue(GetRegistryCheckCacheFlagEntry()) as string;
					}
				}
			}
			catch (OutOfMemoryException)
			{
				throw;
			}
			catch (StackOverflowException)
			{
				throw;
			}
			catch (Exception)
			{
				//this failed, because the environment is faulty. It will not help to wait and continue
				//return null 
			}
			return null;
		}

		/// <summary>
		/// Created on first read. The reader lock is upgraded to a writer lock only for the
		/// creation and downgraded afterwards, so the outer finally always releases a reader lock
		/// as acquired.
		/// </summary>
		public IVersionInfo VersionInfo
        {
            get
            {
				syncLock.AcquireReaderLock(Timeout.Infinite);
                try {
					if (versionInfo == null)
					{
						LockCookie lockCookie = syncLock.UpgradeToWriterLock(Timeout.Infinite);
						try
						{
							versionInfo = new VersionInfo();
						}
						finally {
							syncLock.DowngradeFromWriterLock(ref lockCookie);
						}
					}
					return versionInfo;
                }
                finally {
                    syncLock.ReleaseReaderLock();
                }
			}
		}

		public ISmartStartState SmartStartState
		{
			get
			{
				syncLock.AcquireReaderLock(Timeout.Infinite);
                try {
                	return smartStartState;					
                }
                finally {
                    syncLock.ReleaseReaderLock();
                }                
			}
			// Detaches the previous state before storing the new one and attaches the new one
			// after, all under the writer lock. Null only detaches, and assigning the current
			// instance detaches and then reattaches it.
			set
			{
				syncLock.AcquireWriterLock(Timeout.Infinite);
				try {
				
					if( smartStartState != null )
					{
						smartStartState.DetachFromConfigService();
					}				
				
					smartStartState = value;
					
					if( smartStartState != null )
					{
						smartStartState.AttachToConfigService(this);
					}
				}
				finally {
					syncLock.ReleaseWriterLock();
				}
			}
		}


		// Returns whether a feature is supported by the current product.
		public bool IsFeatureSupported(string feature)
		{
			// False until AddFeatureSupport adds the name; the table is used without syncLock.
			bool fIsSupported = false;
			if (supportedFeatures != null)
			{
				fIsSupported = supportedFeatures.Contains(feature);
			}

			return fIsSupported;
		}

		internal void AddFeatureSupport(string feature)
		{
			// Creates the table on first use and ignores names already present, so adding a name
			// twice keeps one entry.
			if (supportedFeatures == null)
			{
				supportedFeatures = new Hashtable();
			}

			if (supportedFeatures != null && !supportedFeatures.Contains(feature))
			{
				supportedFeatures.Add(feature, true);
			}
		}

		internal void RemoveFeatureSupport(string feature)
		{
			if (supportedFeatures != null && supportedFeatures.Contains(feature))
			{
				supportedFeatures.Remove(feature);
			}
		}

		//
		//  Runtime configuration
		//

		public bool SilentMode
		{
			get
			{
				return silentMode;
			}

			set
			{
				silentMode = value;
			}
		}

		public bool IsRestrictedExecutionMode
		{
			get
			{
				//	process launched by CBA?
				string cbaExecutionMode = Thread.GetData(Thread.GetNamedDataSlot("ExecutionMode")) as string;
				if (cbaExecutionMode != null)
				{
					if (cbaExecutionMode == "CBA") 
						return true;
				}

				//	excluded services set? (e.g. started from SetPG/OP)
				string excludedServices = ConfigurationManager.AppSettings.Get("ExcludedServices");
				if (excludedServices != null && excludedServices.Trim().Length > 0)
					return true;

				return false;
			}
		}

		/// <summary>
		/// The lock covers only reading and swapping the dictionary reference; the returned
		/// dictionary itself is shared and unguarded.
		/// </summary>
		public IDictionary OtherArgs
        {
            get
            {
				syncLock.AcquireReaderLock(Timeout.Infinite);
				try {
					return otherArgs;
				}
				finally {
					syncLock.ReleaseReaderLock();
				}
			}
			set
			{
				syncLock.AcquireWriterLock(Timeout.Infinite);
				try {
					otherArgs = value;
				}
				finally {
					syncLock.ReleaseWriterLock();
				}
			}
		}

		/// <summary>
		/// Returns the wrapper created in SetSynchronizeInvoke, not the object passed to it, and is
		/// null until that call.
		/// </summary>
		public ISynchronizeInvoke SynchronizeInvoke
		{
			get
			{
				syncLock.AcquireReaderLock(Timeout.Infinite);
				try {
					return synchronizeInvoke;
				}
				finally {
					syncLock.ReleaseReaderLock();
				}
			}
		}

		public int MaxFileNameLength
		{
			get
			{
				return 101;
			}
		}

		public int MaxPathLength
		{
			get
			{
				return 207;
			}
		}

		//HKLM: this is a very general entry. It makes no sense to get this constant via ProjectTemplate interface.
		public string GetRegistryCheckCacheFlagPath()
		{
			return ("SOFTWARE\\SIEMENS\\NortaVel flexible SMART V5");
		}

		public string GetRegistryCheckCacheFlagEntry()
		{
			return "TemplateFlag";
		}

		/// <summary>
		/// Resolved against the executable's startup folder through Application.StartupPath,
		/// independent of BaseDirectory and the subdirectory table.
		/// </summary>
		public string GetTemplateInstallPath()
		{
			return Path.Combine(Application.StartupPath, "Templates");
		}
		#endregion
	}
}
