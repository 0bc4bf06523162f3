using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Siemens.Welrator.Hmi.Utah;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// LanguageController is responsible for loading etc. all localizeable resources of Utah and also
	/// takes care for the correct priorities if the hard coded default in the root is to low.
	/// </summary>
	/// <remarks>No further references should be established to this class. It is
	/// used once upon start up and all further handling of this topic must 
	/// go through the System.Threading.Thread.CurrentThread.CurrentUICulture
	/// </remarks>
	public class LanguageController
	{
		/// <summary>
		/// UI culture set explicitly by user. <c>null</c> is possible.
		/// </summary>
		/// <remarks>applying same value as the last time needs no setting because this will not incur notification events</remarks>
		private const string customizedLastLanguageSwitch = "CustomizedLastLanguageSwitch"; //don't change, should be reused in IxsaLor
		/// <summary>
		/// Built lazily on first read and then kept for the process; the order is the display order
		/// of the language selection dialog.
		/// </summary>
		private static CultureInfo[] sortedUtahCultures;
		/// <summary>
		/// Lazily filled lookup of every culture name known to .NET, used to test folder names
		/// without throwing.
		/// </summary>
		private static Hashtable allDotNetCultureNames = null;
		/// <summary>
		/// caches (only once) all culture infos from installed UI languages
		/// </summary>
		private CultureInfo[] allInstalledWin32Cultures;
		/// <summary>
		/// UI language choosen during Utah setup
		/// </summary>
		private CultureInfo setupCulture;
		/// <summary>
		/// caches (only once during application) the available Utah languages in the application and operating system (via registry)
		/// </summary>
		private CultureInfo[] allExistingCulturesFromSatellites;
		/// <summary>
		/// caching context variable
		/// </summary>
		private IContext context;
		/// <summary>
		/// Encapsulates all UI language business logic
		/// </summary>
		/// <param name="context">needed to look up config file storing user set language
		/// independent of the settings in the registry. used for runtime languages</param>
		public LanguageController(IContext context)
		{
			// Collects trace text only; none of the calls in this constructor write it to the log
			// file.
			StringBuilder csvLog = new StringBuilder("LanguageController - Initialize: ");
			this.context = context;
			IConfiguration config = (IConfiguration)this.context.GetService(typeof(IConfiguration));
			// The setup culture may be null when the key, the value or the culture name is missing
			// or unreadable.
			this.setupCulture = LanguageController.ReadSetupLanguageFromRegistry();
			this.allInstalledWin32Cultures = CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures);
			// Read before the satellite scan; both lists are fixed for the lifetime of this
			// instance.
			this.InstalledUtahCultures = LanguageController.ReadInstalledLanguagesFromRegistry();
			csvLog.Append(this.WriteLogFileInfo("setup culture from registry", new CultureInfo[]{this.setupCulture}, false));
			csvLog.Append(this.WriteLogFileInfo("installed Utah cultures from registry", this.InstalledUtahCultures, false));
			// Scans the application base directory once; later changes on disk are not seen by
			// this instance.
			this.allExistingCulturesFromSatellites = LanguageController.ReadCulturesFromSatelliteAssemblies(config.BaseDirectory);
		} // LanguageController

		/// <summary>
		/// returns all Utah supported UI cultures sorted as specified by customer for the language selection dialog
		/// </summary>
		public static CultureInfo[] SortedUtahCultures
		{
			get
			{
				// Not locked, so two threads reading at once may each build the array; both
				// results hold the same cultures.
				if (null == LanguageController.sortedUtahCultures)
				{
					LanguageController.sortedUtahCultures = new CultureInfo[] {new CultureInfo("en-US"), new CultureInfo("de-DE"), new CultureInfo("fr-FR"),
						new CultureInfo("it-IT"), new CultureInfo("es-ES"), new CultureInfo("ja-JP"), new CultureInfo("zh-TW"), new CultureInfo("ko-KR"), new CultureInfo("zh-CN")};
				}
				return LanguageController.sortedUtahCultures;
			} // get SortedUtahCultures
		} // SortedUtahCultures

		/// <returns><c>CultureInfo</c> for China</returns>
		public static CultureInfo ChinaCulture
		{
			// A new instance on every read, so compare by name rather than by reference.
			get { return new CultureInfo("zh-CN"); }
		} // ChinaCulture

		/// <returns><c>CultureInfo</c> for en-US</returns>
		public static CultureInfo DefaultCulture
		{
			// English (United States) is the last fallback of NextUICulture, which therefore never
			// returns null.
			get { return new CultureInfo("en-US"); }
		} // DefaultCulture

		/// <summary>
		/// returns the next best choosable UI culture from the currently installed ones
		/// </summary>
		public CultureInfo NextUICulture
		{
			get
			{
				StringBuilder csvLog = new StringBuilder("LanguageController - Calculate next Utah UI culture: ");

				CultureInfo nextToSetCulture = null;
				CultureInfo bestFitFoundCulture = null;
				// The stored user choice may be null; it is read again on every call, not cached.
				CultureInfo currentUserCulture = LanguageController.ReadCurrentUserLanguageFromRegistry();
				csvLog.Append(this.WriteLogFileInfo("currentUser culture", new CultureInfo[]{currentUserCulture}, false));
				nextToSetCulture = currentUserCulture;
				bool isCurrentUserCultureExplicitSetLanguageStandAlone = LanguageController.ReadCurrentUserExplicitSetLanguageStandAloneFromRegistry();
				// Only when the user has not explicitly chosen a language may the setup language
				// override the stored one.
				if (!isCurrentUserCultureExplicitSetLanguageStandAlone)
				{
					//check if setp language can be applied
					if( null != this.setupCulture && this.setupCulture != currentUserCulture 
						&& CultureSwitchResults.CompleteSwitchOrUnknownState == this.CanSwitch(this.setupCulture) )
					{
						// CanSwitch always reports a complete switch for a non-null culture, so
						// any setup culture that differs from the stored one wins here.
						nextToSetCulture = this.setupCulture;
					}
				}
				csvLog.Append(this.WriteLogFileInfo("best next UI culture", new CultureInfo[]{nextToSetCulture}, false));

				//determine most fitting culture out of existing ones
				CultureInfo[] disjunctExistingCultures = this.allExistingCulturesFromSatellites;
				// Keeps only satellite cultures that Windows also has installed, e.g. satellites
				// {de-DE, fr-FR} and installed {de-DE} give {de-DE}; the order comes out reversed.
				disjunctExistingCultures = LanguageController.DisjunctCultures(this.allExistingCulturesFromSatellites, this.allInstalledWin32Cultures);
				if( null != disjunctExistingCultures )
				{
					// CheckCultureInList accepts a null culture and then only matches a null
					// entry, so a null candidate falls through.
					if( CheckCultureInList(nextToSetCulture, disjunctExistingCultures) )
					{
						// The preferred candidate, setup or stored, is taken first; the stored
						// choice is the second option.
						bestFitFoundCulture = nextToSetCulture;
					}
					else if( CheckCultureInList(currentUserCulture, disjunctExistingCultures) )
					{
						bestFitFoundCulture = currentUserCulture;
					}
				}
				// fall back if there is no fitting culture, so we get the default English
				if (null == bestFitFoundCulture)
				{
					// Reached when neither candidate has both satellites and an installed Windows
					// culture, or when a list is missing.
					bestFitFoundCulture = LanguageController.DefaultCulture;
				}

				return bestFitFoundCulture;
			} //get NextUICulture
		} // NextUICulture

		/// <summary>
		/// returns the possible UI cultures in current NortaVel Flexible Runtime
		/// </summary>
		public CultureInfo[] PossibleCultures
		{
			get
			{
				StringBuilder csvLog = new StringBuilder("LanguageController - Calculate currently possible Utah UI culture: ");
				IConfiguration config = (IConfiguration)this.context.GetService(typeof(IConfiguration));
				// Only satellite folders are considered; installed Windows cultures and registry
				// languages are not filtered in.
				return this.allExistingCulturesFromSatellites;
			} // PossibleCultures
		} // PossibleCultures

		/// <summary>
		/// returns the explicit language choice application is looking for language dlls
		/// </summary>
		public CultureInfo[] LanguageChoice
		{
			get { return this.allExistingCulturesFromSatellites; }
		} // LanguageChoice

		/// <returns>all Utah cultures that setup could not uninstall</returns>
		public CultureInfo[] InstalledUtahCultures
		{
			get;
		} // InstalledUtahCultures

		#region static language read/save methods
		/// <summary>
		/// stores explicitly chosen user language in registry 
		/// </summary>
		/// <param name="language">culture name as provided standard CultureInfo class in .NET</param>
		public static void SaveCurrentUserLanguageToRegistry(string language)
		{
			// CreateSubKey creates the per-user key when absent, so the first save works on a
			// fresh profile.
			using (RegistryKey userLangKey = Registry.CurrentUser.CreateSubKey(NortaVelConfiguration.RegKeyCurrentUserLanguageSettings))
			{
				if (userLangKey != null)
				{
					try
					{
						userLangKey.SetValue("UserDefinedLanguage", language);
					}
					catch (Exception e)  when(e is ArgumentException || e is System.Security.SecurityException || e is ObjectDisposedException || e is IOException || e is UnauthorizedAccessException)
					{
						// A failed write is logged and swallowed; the previous stored value stays
						// in place.
						ErrorService.AddMessageToLogFile(null, e);
					}
				} // if
			} // using
		} // SaveCurrentUserLanguageToRegistry

		/// <summary>
		/// stores explicit user language set flag in registry 
		/// </summary>
		/// <param name="hasUserSetExplicit">if language set explicitly by user, to set only choice for...</param>
		public static void SaveCurrentUserExplicitSetLanguageStandAloneToRegistry(bool hasUserSetExplicit)
		{
			using (RegistryKey userLangKey = Registry.CurrentUser.CreateSubKey(NortaVelConfiguration.RegKeyCurrentUserLanguageSettings))
			{
				if (userLangKey != null)
				{
					try
					{
						// Stored as the text of the boolean ("True"/"False"); the reader compares
						// case-insensitively.
						userLangKey.SetValue("UserExplicitSetLanguageStandalone", hasUserSetExplicit.ToString());
					}
					catch (Exception e)  when(e is ArgumentException || e is System.Security.SecurityException || e is ObjectDisposedException || e is IOException || e is UnauthorizedAccessException)
					{
						ErrorService.AddMessageToLogFile(null, e);
					}
				} // if
			} // using
		} // SaveCurrentUserExplicitSetLanguageStandAloneToRegistry

		/// <summary>
		/// reads explicitly chosen user language from registry
		/// </summary>
		/// <returns>read culture not verified for its existence on system and language resources, <c>null</c> if error</returns>
		public static CultureInfo ReadCurrentUserLanguageFromRegistry()
		{
			CultureInfo readCulture = null;
			// Even this read uses CreateSubKey, so reading may create the empty per-user key.
			using (RegistryKey userLangKey = Registry.CurrentUser.CreateSubKey(NortaVelConfiguration.RegKeyCurrentUserLanguageSettings))
			{
				if (userLangKey != null)
				{
					string readCultureName = string.Empty;
					try
					{
						readCultureName = userLangKey.GetValue("UserDefinedLanguage") as string;
					}
					catch (Exception e)  when(e is System.Security.SecurityException || e is ObjectDisposedException || e is IOException || e is UnauthorizedAccessException)
					{
						ErrorService.AddMessageToLogFile(null, e);
					}
					// A missing, non-string or empty value leaves the result null.
					if (readCultureName != null && readCultureName != string.Empty)
					{
						try
						{
							// Unknown culture names throw ArgumentException, which is ignored so
							// the result stays null.
							readCulture = CultureInfo.GetCultureInfo(readCultureName);
						}
						catch (ArgumentException)
						{
						}
					} // if
				} // if
			} // using
			return readCulture;
		} // ReadCurrentUserLanguageFromRegistry

		/// <summary>
		/// reads state of current user language if explicitly set in dev studio, only choice for runtime
		/// </summary>
		/// <returns>read flag, default <c>false</c> if error</returns>
		public static bool ReadCurrentUserExplicitSetLanguageStandAloneFromRegistry()
		{
			// Absent, unreadable or any value other than "true" in any casing yields false.
			Boolean readUserLanguageStandAlone = false;
			using (RegistryKey userLangKey = Registry.CurrentUser.CreateSubKey(NortaVelConfiguration.RegKeyCurrentUserLanguageSettings))
			{
				if (userLangKey != null)
				{
					string readValue = string.Empty;
					try
					{
						//take care if value exists, too (just be initialized)
						readValue = userLangKey.GetValue("UserExplicitSetLanguageStandalone") as string;
						if (readValue != null)
						{
							readValue = readValue.ToLower();
							if ("true" == readValue)
							{
								readUserLanguageStandAlone = true;
							}
						}
					}
					catch (Exception e)  when(e is System.Security.SecurityException || e is ObjectDisposedException || e is IOException || e is UnauthorizedAccessException)
					{
						ErrorService.AddMessageToLogFile(null, e);
					}
				} // if
			} // using
			return readUserLanguageStandAlone;
		} // ReadCurrentUserExplicitSetLanguageStandAloneFromRegistry

		/// <summary>
		/// read all installed UI languages (all languages of installation package) from registry
		/// </summary>
		/// <returns>run-time available UI CultureInfos</returns>
		public static CultureInfo[] ReadInstalledLanguagesFromRegistry()
		{
			ArrayList readRuntimeLanguages = new ArrayList(10);
			// Opened read-only under the local machine; a missing key yields an empty array, never
			// null.
			using (RegistryKey runtimeLanguageKey = Registry.LocalMachine.OpenSubKey(NortaVelConfiguration.RegistryKeyPathNortaVelFlexibleAutSW, false))
			{
				if (runtimeLanguageKey != null)
				{
					string specifiedLanguagesString = null;
					try
					{
						specifiedLanguagesString = runtimeLanguageKey.GetValue("InstalledLanguages") as string;
					}
					catch (Exception e)  when(e is System.Security.SecurityException || e is ObjectDisposedException || e is IOException || e is UnauthorizedAccessException)
					{
						ErrorService.AddMessageToLogFile(null, e);
					}
					if (specifiedLanguagesString != null)
					{
						// Accepts both ';' and ',' separators and skips empty items, e.g.
						// "de-DE;;fr-FR" gives two cultures.
						foreach (string name in specifiedLanguagesString.Split(new char[]{';', ',' /*backward compatibility*/}, StringSplitOptions.RemoveEmptyEntries))
						{
							try
							{
								// Unknown names are skipped one by one, so a single bad entry does
								// not drop the rest.
								CultureInfo runtimeLanguageCulture = CultureInfo.GetCultureInfo(name);
								if (runtimeLanguageCulture != null)
								{
									readRuntimeLanguages.Add(runtimeLanguageCulture);
								}
							}
							catch (ArgumentException)
							{
							}
						} // foreach
					}
				} // if
			} // using
			return (CultureInfo[])readRuntimeLanguages.ToArray(typeof(CultureInfo));
		} // ReadInstalledLanguagesFromRegistry

		/// <summary>
		/// read UI language set by chosen installation setup
		/// </summary>
		/// <returns>read culture not verified for its existence on system and language resources, <c>null</c> if error</returns>
		public static CultureInfo ReadSetupLanguageFromRegistry()
		{
			CultureInfo readCulture = null;
			// Same local-machine key as the installed languages; returns null when the key or
			// value is missing.
			using (RegistryKey setupLangKey = Registry.LocalMachine.OpenSubKey(NortaVelConfiguration.RegistryKeyPathNortaVelFlexibleAutSW, false))
			{
				if (setupLangKey != null)
				{
					string readVal = null;
					try
					{
						readVal = setupLangKey.GetValue("StartLanguage") as string;
					}
					catch (Exception e)  when(e is System.Security.SecurityException || e is ObjectDisposedException || e is IOException || e is UnauthorizedAccessException)
					{
						ErrorService.AddMessageToLogFile(null, e);
					}
					if (readVal != null)
					{
						try
						{
							readCulture = CultureInfo.GetCultureInfo(readVal);
						}
						catch (ArgumentException)
						{
						}
					} // if
				} // if
			} // using
			return readCulture;
		} // ReadSetupLanguageFromRegistry

		#region satellite language resource detection
		/// <summary>
		/// determines the CultureInfos of .NET languages from BaseDirectory,
		/// looking for culture named subfolders containing satellite assemblies
		/// </summary>
		/// <param name="baseDir">where to look for satellite language assemblies</param>
		/// <returns>read UI CultureInfos that Utah is fully localized for, neutral cultures filtered out</returns>
		public static CultureInfo[] ReadCulturesFromSatelliteAssemblies(String baseDir)
		{
			ArrayList readLanguages = new ArrayList(5);
			// Throws if the base directory does not exist; this is not caught here.
			DirectoryInfo dirInfo = new DirectoryInfo(baseDir);
			foreach (DirectoryInfo di in dirInfo.GetDirectories())
			{
				//just for performance improvement, costly try catch is not used in general
				if (LanguageController.IsDotNetCultureName(di.Name))
				{
					try
					{
						// The name check above means this normally succeeds; the catch covers
						// names that still fail.
						CultureInfo anInfo = CultureInfo.GetCultureInfo(di.Name);
						//takes now only Utah languages with .Net satelite assemblies folder
						if (anInfo != null && ! anInfo.IsNeutralCulture && DirectoryContainsSatelliteAssembly(di))
						{
							readLanguages.Add(anInfo);
						}
					}
					catch (ArgumentException)
					{
					}
				}
			} // foreach
			return (CultureInfo[])readLanguages.ToArray(typeof(CultureInfo));
		} // ReadCulturesFromSatelliteAssemblies

		private static Hashtable AllDotNetCulturesNames
		{
			get
			{
				if (null == LanguageController.allDotNetCultureNames)
				{
					// The capacity is only an initial size; the table grows to hold all cultures.
					LanguageController.allDotNetCultureNames = new Hashtable(226);
					CultureInfo[] readCuls = CultureInfo.GetCultures(CultureTypes.AllCultures);
					for (int i=0; i < readCuls.Length; ++i)
					{
						// Guards against duplicate names in the list; the catch covers the
						// remaining add failures.
						if (! LanguageController.allDotNetCultureNames.ContainsKey(readCuls[i].Name))
						{
							try
							{
								LanguageController.allDotNetCultureNames.Add(readCuls[i].Name, readCuls[i].Name);
							}
							catch (ArgumentException)
							{
							}
						}
					}
				}
				return LanguageController.allDotNetCultureNames;
			} // get AllDotNetCultureNames
		} // AllDotNetCultureNames

		private static bool IsDotNetCultureName(string cultureName)
		{
			Boolean passed = false;
			// Null and empty names are rejected, so the invariant culture's empty name never
			// counts.
			if (null != cultureName && string.Empty != cultureName)
			{
				passed = LanguageController.AllDotNetCulturesNames.ContainsKey(cultureName);
			}
			return passed;
		} // IsDotNetCultureName
		#endregion
		#endregion

		#region logic/common methods
		/// <summary>
		/// helper to see if culture is in list
		/// </summary>
		/// <param name="anyCulture">e.g. desired language</param>
		/// <param name="cultureList">e.g. available languages</param>
		/// <returns><c>true</c> if the culture is contained in the list</returns>
		public static bool CheckCultureInList(CultureInfo anyCulture, CultureInfo[] cultureList)
		{
			if (null == cultureList)
			{
				// A null list is rejected with an exception rather than treated as empty.
				throw new ArgumentException("Invalid argument in CheckCultureInList");
			}
			
			Boolean isAvailable = false;
			int loop = 0;
			if (null != cultureList)
			{
				// Stops at the first match; comparison is by name, ignoring case.
				for (; false == isAvailable && loop < cultureList.Length; ++loop)
				{
					if (LanguageController.AreEqualCultures(anyCulture, cultureList[loop]))
					{
						isAvailable = true;
					}
				} // for
			} // if
			return isAvailable;
		} // CheckCultureInList

		/// <summary>
		/// determines the cultures of the first list that are also contained in the second list
		/// </summary>
		/// <param name="list1">first culture list</param>
		/// <param name="list2">second culture list</param>
		/// <returns>all common CultureInfos, <c>null</c> if a list is missing</returns>
		public static CultureInfo[] DisjunctCultures(CultureInfo[] list1, CultureInfo[] list2)
		{
			if (null == list1 || null == list2)
			{
				return null;
			}
			ArrayList disjunctCultures = new ArrayList(list1.Length);
			// Iterates backwards, so the result lists common cultures in reverse order of list1.
			for (int i= (list1.Length - 1); i >= 0; i--)
			{
				// Throws through CheckCultureInList if list2 is null, but the null check above
				// already returns null for that case.
				if (true == LanguageController.CheckCultureInList(list1[i], list2))
				{
					disjunctCultures.Add(list1[i]);
				}
			} // for
			return (CultureInfo[])disjunctCultures.ToArray(typeof(CultureInfo));
		} // DisjunctCultures

		private CultureInfo CustomizedLastLanguageSwitch
		{
			get
			{
				CultureInfo savedUserCulture = null;
				if(null != this.context)
				{
					// Application-level customization setting, kept separately from the registry
					// values.
					string setting = CachedSettingsHelper.GetSetting(CustomizationTypes.OtherCustomization, LanguageController.customizedLastLanguageSwitch, this.context, false) as string;
					if(false == string.IsNullOrEmpty(setting))
					{
						try
						{
							// A stored name that is no longer a valid culture is ignored and read
							// as null.
							savedUserCulture = new CultureInfo(setting);
						}
						catch (ArgumentException)
						{
						}
					}
				} // if
				return savedUserCulture;
			} // get CustomizedLastLanguageSwitch
			set
			{
				// Null values are never saved, so a previous setting is kept.
				if(null != this.context && null != value)
				{
					CachedSettingsHelper.SaveSetting(CustomizationTypes.OtherCustomization, LanguageController.customizedLastLanguageSwitch, value.Name, this.context);
				}
			} // set CustomizedLastLanguageSwitch
		} // CustomizedLastLanguageSwitch

		/// <summary>
		/// helper, provides standardized output of traces to log file
		/// </summary>
		/// <param name="traceInfo">with explanations which traces are seen</param>
		/// <param name="cultures">to be written</param>
		/// <returns>string of comma separated values for logging purpose</returns>
		private string WriteLogFileInfo(string traceInfo, CultureInfo[] cultures, bool writeToLogFile)
		{
			StringBuilder csvLog = new StringBuilder();
			StackTrace stackTrace = new StackTrace();
			// Frame 1 is the caller of this method; its name prefixes the trace line.
			if (2 < stackTrace.FrameCount)
			{
				MethodBase invoker = stackTrace.GetFrame(1).GetMethod(); // get previous stack frame 
				csvLog.Append(invoker.Name + ": " + traceInfo + " -> ");
			}
			foreach (CultureInfo ci in cultures)
			{
				try
				{
					if (null != ci)
					{
						csvLog.Append(ci.Name + ";");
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
				catch (Exception e)
				{
					ErrorService.AddMessageToLogFile(this, e);
				}
			} // foreach
			// Appended after the loop, so an empty array logs only the prefix and "NO CULTURE".
			if (null == cultures || 0 == cultures.Length)
			{
				csvLog.Append("NO CULTURE");
			}
			if (writeToLogFile)
			{
				ErrorService.AddMessage( this, OutputChannels.LogFile, 0, MessageLevels.Info, csvLog.ToString(), null, null, null, null, null);
			}
			return csvLog.ToString();
		} // WriteLogFileInfo

		private static bool AreEqualCultures(CultureInfo culture1, CultureInfo culture2)
		{
			Boolean equal = false;
			if (null == culture1 && null == culture2)
			{
				equal = true;
			}
			else if (null == culture1 || null == culture2)
			{
				equal = false;
			}
			else
			{
				// Compared by name only, case-insensitive and invariant, e.g. "de-de" equals
				// "de-DE".
				equal = 0 == String.Compare(culture1.Name,culture2.Name, true, CultureInfo.InvariantCulture);
			}
			return equal;
		} // AreEqualCultures

		private static Boolean DirectoryContainsSatelliteAssembly(DirectoryInfo di)
		{
			Boolean contained = false;
			const string specificLangDllPostfix = ".resources.dll";
			foreach (FileInfo fi in di.GetFiles())
			{
				// Only the file name suffix is checked and case-sensitively; the file content is
				// not inspected.
				if (fi.Name.EndsWith(specificLangDllPostfix))
				{
					contained = true;
					break;
				}
			}
			return contained;
		} // DirectoryContainsSatelliteAssembly
		#endregion

		#region setting/switching methods
		/// <summary>
		/// main method through which pass required UI culture changes by user and programmatic
		/// tries to set next best UI culture and provides this culture to enclosed instances
		/// </summary>
		public void SynchronizeLanguageWithStoredOne()
		{
			CultureInfo nextBestCulture = this.NextUICulture;
			// NextUICulture falls back to English, so with the shown code this branch is not
			// reached.
			if (null == nextBestCulture)
			{
				string errorMessage = "China edition without Chinese language. Maybe NortaVel flexible language Chinese is not installed or Chinese is no installed Windows language. NortaVel flexible will be aborted.";
				ErrorService.AddMessage( this, OutputChannels.LogFile, 0, MessageLevels.Fatal, errorMessage, null, null, null, null, null);
				MessageBox.Show(errorMessage);
				// Ends the process immediately, without any further shutdown handling.
				Process.GetCurrentProcess().Kill();
			}
			// if we arrive here a language is installeded and valid!

			CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;

			CultureInfo currentUserCulture = LanguageController.ReadCurrentUserLanguageFromRegistry();

			// Passed to SwitchLanguage; it is cleared only when the culture being applied equals
			// the one stored after the last switch.
			bool preventsFromSwitchStartupUILanguage = true;

			CultureInfo savedUserCulture = CustomizedLastLanguageSwitch; //will be null if setting not set yet
			if (null != savedUserCulture && LanguageController.AreEqualCultures(savedUserCulture, nextBestCulture))
			{
				// no language change since last application start => no need to set it agind => prevent unnecessary notifcations
				preventsFromSwitchStartupUILanguage = false;
			}

			SetLanguageOptions setObj = new SetLanguageOptions();
			setObj.SwitchLanguage(new CultureInfoX(nextBestCulture), preventsFromSwitchStartupUILanguage);

			// Saves what the thread actually shows after the switch, which may differ from the
			// requested culture.
			LanguageController.SaveCurrentUserLanguageToRegistry(Thread.CurrentThread.CurrentUICulture.Name);
			this.CustomizedLastLanguageSwitch = Thread.CurrentThread.CurrentUICulture;
		} // SynchronizeLanguageWithStoredOne

		public void SaveCurrentUserLanguage()
		{
			LanguageController.SaveCurrentUserLanguageToRegistry(Thread.CurrentThread.CurrentUICulture.Name);
			// Marks the choice as explicit, so later starts no longer let the setup language
			// override it.
			LanguageController.SaveCurrentUserExplicitSetLanguageStandAloneToRegistry(true);
			ErrorService.AddMessage( this, OutputChannels.LogFile, 0, MessageLevels.Info, "UI language stand alone set by user: " + Thread.CurrentThread.CurrentUICulture.Name, null, null, null, null, null);
			CustomizedLastLanguageSwitch = Thread.CurrentThread.CurrentUICulture;
		} // SaveCurrentUserLanguage

		/// <summary>
		/// determines if CultureInfo of different language is principly usable
		/// </summary>
		/// <param name="newCulture">e.g. new CultureInfo("zh-CN")</param>
		/// <returns><c>CultureSwitchResults</c></returns>
		public CultureSwitchResults CanSwitch(CultureInfo newCulture)
		{
			if (null == newCulture)
			{
				throw new ArgumentException("Invalid parameter in method LanguageController.CanSwitch");
			}
			// Every non-null culture is reported as switchable.
			return CultureSwitchResults.CompleteSwitchOrUnknownState;
		} // CanSwitch
		#endregion
	} // LanguageController
} // Siemens.Welrator.Hmi.Utah.Framework
