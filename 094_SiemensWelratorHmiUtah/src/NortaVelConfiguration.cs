using System;
using System.Linq;
using System.Text;

using System.Drawing;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Security;
using System.Security.Permissions;
using System.Security.AccessControl;

using Microsoft.Win32;
using System.IO;
using System.Text.Json;
using Microsoft.Extensions.Configuration;

namespace Siemens.Welrator.Hmi.Utah
{
    public static class NortaVelConfiguration
    {
        /// <summary>
        /// This version segment is placed between the version-independent product key and the
        /// LanguageSettings, Trace and Assemblies subkeys in the registry paths built further down.
        /// </summary>
        public const string RegProductDefaultVersion = "5.0";
        public const string RegRuntimeDefaultVersion = "4.0";

        #region consts FromWk
        public const string VersionTypeNortaVelFlexible = "V";
        public const string RegistryKeyNameNortaVelFlexible = "NortaVel flexible SMART V5";
        public const string HmiExtensionLibrary = ".wlf";
        public const string HmiExtensionClassic = ".hmi";
        private const string HmiExtensionSmart = ".hmismart";
        /// <summary>
        /// Declared readonly rather than const, so other assemblies read the value at run time
        /// instead of embedding the literal when they compile.
        /// </summary>
        public static readonly string HmiExtension = ".hmismart";
        public const string LdfExtensionClassic = ".ldf";
        private const string LdfExtensionSmart = ".ldfsmart";
        public static readonly string LdfExtension = ".ldfsmart";
        public const string LdfExtensionBackup = ".ldfbackup";
        public const string TemplatePrefix = "Template";
        public const string TemplateExtension = ".tmp";
        public const string CheckCacheValueEntry = "TemplateFlag";
        public const string FileRefFile = "RefFileRegistry";
        public const string FileRefFileExtension = ".ref";
        public const string StyleTemplatePrefix = "StyleTemplate";
        public static readonly string CopyRight = "Copyright © " + GetCopyrightYears() + ", Siemens AG. All rights reserved.";
        public static readonly string CopyRightForOSS = "Copyright © Siemens AG, " + GetCopyrightYears() + ", and licensors. All rights reserved. Portions include Open Source Software. See ReadMe_OSS for details.";
        public static readonly string VersionIndependentName = "SIMATIC NortaVel flexible SMART";
        public static readonly string PossibleParallelVersionName = "SIMATIC NortaVel flexible";
        public static readonly bool AreHSPsAvailable = false;
        public const string Edition = "SMART";
        public const string RegistrySiemensFolder = @"SOFTWARE\SIEMENS";
        public const string RegistrySiemensFolderWow6432 = @"SOFTWARE\WOW6432Node\SIEMENS";
        public const string RegistrySimulatorQTPath = "SimulatorQTPath";
        public const string RegistryTagSimulatorQTPath = "TagSimulatorQTPath";
        public const string RegistryWebViewRuntimePathOn64BitWindows = @"SOFTWARE\WOW6432Node\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";
        public const string RegistryWebViewRuntimePathOn32BitWindows = @"SOFTWARE\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}"; // 32 bit Windows
        /// <summary>
        /// Consts may refer to consts declared later, because the compiler folds the whole chain
        /// into one literal: RegistrySiemensFolder, then AutSW, then the sub key. This is the same
        /// key as its WOW6432Node variant without that segment.
        /// </summary>
        public const string RegistryKeyPathStep7MicroWinSmartAutSW = NortaVelConfiguration.RegistrySiemensFolder + "\\" + RegistryKeyAutSW + "\\" + Step7MicroWinSmartSubKey;
        public const string RegistryKeyPathStep7MicroWinSmartV3AutSW = NortaVelConfiguration.RegistrySiemensFolder + "\\" + RegistryKeyAutSW + "\\" + Step7MicroWinSmartV3SubKey;
        /// <summary>
        /// Alias of RegistrySiemensFolder, so both names always resolve to the same key.
        /// </summary>
        public const string RegistryKeyPath = RegistrySiemensFolder;
        public const string RegistryKeyPathAutInstSW = @"SOFTWARE\SIEMENS\Automation\_InstalledSW";
        public const string RegistryKeyPathNortaVelFlexible = NortaVelConfiguration.RegistrySiemensFolder + "\\" + RegistryKeyNameNortaVelFlexible;
        public const string RegistryKeyAutSW = "AutSW";
        public const string SubFolderCaches = "Caches";
        private const string Step7MicroWinSmartSubKey = "MicroWIN SMART";
        private const string Step7MicroWinSmartV3SubKey = "MicroWIN SMART V3";
        public const string RegValCurrentUserLanguage = "UserDefinedLanguage";
        public const string RegValCurrentUserExplicitSetLanguageStandAlone = "UserExplicitSetLanguageStandalone";
        public const string RegValLocalMachineInstalledLanguages = "InstalledLanguages";
        public const string RegValLocalMachineStartLanguage = "StartLanguage";
        public const string RegValLocalMachineEdition = "EditionSelection";
        public const string RegValLocalMachineInstallationStatus = "InstallationStatus";
        public const string RegValLocalMachineOnlineHelpInstallationStatus = "Help";

        #region Own

        /// <summary>
        /// Returns null when no candidate key qualifies or when reading the registry throws. In the
        /// second case the remaining candidates are not tried, because the catch encloses the whole
        /// loop.
        /// </summary>
        public static string GetMicroWinRegProperty(string propertyName, bool latestVersionFirst)
        {
            string result = null;

            try
            {
                // Each version is tried in the plain SOFTWARE path first and then in the explicit
                // WOW6432Node path for the 32-bit view. With latestVersionFirst true the order is
                // V3, V3 32-bit, older, older 32-bit. With false the two pairs swap places.
                string[] subKeys = latestVersionFirst
                    ?   new string[]
                        {
                            RegistryKeyPathStep7MicroWinSmartV3AutSW,
                            RegistryKeyPathStep7MicroWinSmartV3AutSW32,

                            RegistryKeyPathStep7MicroWinSmartAutSW,
                            RegistryKeyPathStep7MicroWinSmartAutSW32,
                        }
                    :   new string[]
                        {
                            RegistryKeyPathStep7MicroWinSmartAutSW,
                            RegistryKeyPathStep7MicroWinSmartAutSW32,

                            RegistryKeyPathStep7MicroWinSmartV3AutSW,
                            RegistryKeyPathStep7MicroWinSmartV3AutSW32,
                        };

                foreach (string subKey in subKeys)
                {
                    // OpenSubKey returns null for a key that does not exist, and the null check
                    // skips it. The using disposes the key even when the early return below fires.
                    using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(subKey))
                    {
                        if (regKey != null)
                        {
                            string propertyValue = regKey.GetValue(propertyName)?.ToString();
                            // Path and MainFile are read from the same key as the property, so the
                            // property is trusted only when that same entry points at an install
                            // that is present.
                            string path = regKey.GetValue("Path")?.ToString();
                            string mainFile = regKey.GetValue("MainFile")?.ToString();

                            // All three checks must pass. An empty value, a Path folder that is
                            // gone, or a MainFile that is gone each move the search on to the next
                            // key. Directory.Exists and File.Exists return false for null, so a
                            // missing Path or MainFile value also skips the key.
                            if (!string.IsNullOrEmpty(propertyValue) &&
                                System.IO.Directory.Exists(path) &&
                                System.IO.File.Exists(mainFile))
                            {
                                return propertyValue;
                            }
                        }
                    }
                }
            }
            catch
            {
                //continue
            }

            return result;
        }

        /// <summary>
        /// These properties, down to RegKey_EnableSmartStart, return fixed strings. Because they
        /// are properties, callers get the value at run time rather than having it compiled into
        /// their own assembly.
        /// </summary>
        public static string ImagesDirectoryName
        {
            get
            {
                return "NortaVel flexible SMART Images";
            }
        }

        public static string SupportDirectoryName
        {
            get
            {
                return "NortaVel flexible SMART Support";
            }
        }

        public static string COM_RuntimeSmartProgId
        {
            get
            {
                return @"SiemensHMI.Smart.HmiSRT.4.0";
            }
        }

        public static string COM_TagSimulatorProgId
        {
            get
            {
                return @"SiemensHMI.Smart.HmiRTmSim.Document";
            }
        }

        public static string COM_DebuggerProgId
        {
            get
            {
                return @"ScriptDebugSvc.ScriptDebugSvc.1";
            }
        }

        public static string RegKey_EnableSmartStart
        {
            get
            {
                return "EnableSmartStart";
            }
        }

        #endregion
        #endregion

        public static void InitNortaVelSettings()
        {
            // The file must sit beside the executable and is required; Build throws if it is
            // missing. Only the "NortaVelSettings" section is bound, onto the shared instance in
            // place, so a property with no entry keeps its default.
            ConfigurationBuilder builder = new();
            builder
                .SetBasePath(AppContext.BaseDirectory)
                .AddJsonFile("HmiES.settings.json", optional: false, reloadOnChange: true);

            IConfiguration config = builder.Build();

            // GetSection never returns null. For a missing section it returns an empty one, and
            // binding that changes nothing, so every property keeps its default.
            config.GetSection("NortaVelSettings").Bind(NortaVelSettings);
        }

        /// <summary>
        /// Transfers the Product name from the Executing assembly with the version number applied.
        /// Example: SIMATIC NortaVel flexible SMART V5
        /// </summary>
        /// <returns>Product name with version number</returns>
        private static string GetProductNameInformation()
        {
            // get product name and version from assembly
            object[] productNameAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            // The body returns on its first pass, so the loop only means "the first
            // AssemblyProductAttribute, if there is one".
            for (int i = 0; i < productNameAttributes.Length; i++)
            {
                return ((AssemblyProductAttribute)productNameAttributes[i]).Product;
            }

            // nothing found, then empty string
            return string.Empty;
        }

        /// <summary>
        /// Get the year range from current assembly copyright.
        /// for example, '2022-2022'.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.InvalidProgramException">Exception if missing or wrong format in AssemblyCopyright.</exception>
        private static string GetCopyrightYears()
        {
            var copyrights = (AssemblyCopyrightAttribute[])typeof(NortaVelConfiguration).Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true);
            string copyrightString = null;
            if (copyrights.Length > 0)
            {
                copyrightString = copyrights[0].Copyright;
            }
            else
            {
                throw new System.InvalidProgramException("AssemblyCopyrightAttribute: missing");
            }

            if (string.IsNullOrWhiteSpace(copyrightString))
            {
                throw new System.InvalidProgramException("AssemblyCopyrightAttribute: Copyright is empty");
            }

            // The first two four-digit numbers joined by a hyphen are taken, with any spaces
            // around the hyphen. For example, "© 2019 - 2024 Corp" gives "2019-2024". A text with
            // a single year, such as "© 2024", does not match and throws.
            Match pattern = Regex.Match(copyrightString, @"(\d\d\d\d)\s*-\s*(\d\d\d\d)");
            if (pattern.Success)
            {
                return pattern.Groups[1].Value + "-" + pattern.Groups[2].Value;
            }
            else
            {
                throw new System.InvalidProgramException("AssemblyCopyrightAttribute: Copyright does not contain a format like (from year - to year)");
            }
        }

        /// <summary>
        /// One instance for the whole process, with a getter only; InitNortaVelSettings fills it
        /// rather than replacing it, so references taken earlier see the bound values.
        /// </summary>
        public static NortaVelSettings NortaVelSettings { get; } = new();

        /// <summary>
        /// Null until NortaVelFrameSettings.Init runs; Save serializes whatever is here, so a Save
        /// before Init writes "null".
        /// </summary>
        public static NortaVelFrameSettings NortaVelFrameSettings { get; internal set; }

        /// <summary>
        /// Version independent product name for Utah product
        /// </summary>
        public static readonly string RegistryKeyNameNortaVelFlexibleVersionIndependent = NortaVelConfiguration.VersionIndependentName;

        /// <summary>
        /// Registry path of core products of Utah product package
        /// </summary>
        public static readonly string RegistryKeyPathNortaVelFlexibleAutSW = @"SOFTWARE\SIEMENS\" + RegistryKeyNameNortaVelFlexible;

        /// <summary>
        /// Registry paths of MicroWIN SMART in the 32-bit registry view
        /// </summary>
        public static readonly string RegistryKeyPathStep7MicroWinSmartAutSW32 = @"SOFTWARE\WOW6432Node\SIEMENS\AutSW\MicroWIN SMART";
        /// <summary>
        /// Together with RegistryKeyPathStep7MicroWinSmartAutSW32, these are the 32-bit
        /// counterparts of the two const paths above. They are filled in during type
        /// initialization, which is finished before GetMicroWinRegProperty can run and read them.
        /// </summary>
        public static readonly string RegistryKeyPathStep7MicroWinSmartV3AutSW32 = @"SOFTWARE\WOW6432Node\SIEMENS\AutSW\MicroWIN SMART V3";

        /// <summary>
        /// Version independent registry path of core products of product package
        /// </summary>
        public static readonly string RegistryKeyPathNortaVelFlexibleVersionIndependent = "SOFTWARE\\SIEMENS\\" + NortaVelConfiguration.RegistryKeyNameNortaVelFlexibleVersionIndependent;

        /// <summary>
        /// The trace server is named by this field and the port field below.
        /// </summary>
        public static readonly string TraceServerName = "TraceServerV5";

        /// <summary>
        /// Port number for trace server.
        /// </summary>
        public static readonly ushort TraceServerPort = 8084;

        /// <summary>
        /// The name and pipe-name identifiers for the migration server, and for the database server
        /// below, are plain strings; this file does not use them.
        /// </summary>
        public static readonly string MigrationServerName = "MigrationServer";
        public static readonly string MigrationServerPipeName = "MigrationServerPipeName";

        public static readonly string TiaDatabaseServerName = "BT.Database.Server";
        public static readonly string TiaDatabaseServerPipeName = "TiaDatabaseServerPipeName";


        /// <summary>
        /// Prefix for the edition side by side mutex
        /// </summary>
        public static readonly string SideBySide_MutexPrefix = "HMISMART";

        /// <summary>
        /// Prefix for the dictionary in side by side version
        /// </summary>
        public static readonly string SideBySide_DictionaryPrefix = "S_";

        /// <summary>
        /// Prefix for the database tables in side by side version
        /// </summary>
        public static readonly string SideBySide_DatabasePrefix = "S_";

        /// <summary>
        /// Standalone instance name, only one instance allowed. 
        /// </summary>
        public const string StandaloneInstanceName = "HmiES";

        /// <summary>
        /// The registry key that stores the current language information of the user interface.
        /// </summary>
        public static readonly string RegKeyCurrentUserLanguageSettings = RegistryKeyPathNortaVelFlexibleVersionIndependent + "\\" + RegProductDefaultVersion + "\\" + "LanguageSettings";

        /// <summary>
        /// The path of the Product Trace registry key.
        /// </summary>
        public static readonly string RegKeyTraceRegistryPath = RegistryKeyPathNortaVelFlexibleVersionIndependent + "\\" + RegProductDefaultVersion + "\\" + "Trace";

        /// <summary>
        /// The registry key path of assemblies that are registered for tracing.
        /// </summary>
        public static readonly string RegKeyAssembliesRegistryPath = RegistryKeyPathNortaVelFlexibleVersionIndependent + "\\" + RegProductDefaultVersion + "\\" + "Trace\\" + "Assemblies";

        /// <summary>
        /// Product version independent registry path of current user product package
        /// </summary>
        public static readonly string RegKey_UtahProgramRegistryPath = RegistryKeyPathNortaVelFlexibleVersionIndependent + "\\" + RegProductDefaultVersion;

        /// <summary>
        /// Name of version with app name and app version, for example SIMATIC NortaVel flexible SMART V5
        /// </summary>
        public static readonly string NortaVelFlexibleCurrentVersion = GetProductNameInformation();

    }

    /// <summary>
    /// Holds the last window rectangle between sessions. The live instance is the static
    /// NortaVelConfiguration.NortaVelFrameSettings property, not an instance that callers create
    /// themselves.
    /// </summary>
    public sealed class NortaVelFrameSettings
    {
        public Rectangle LastFrameRect { get; set; }

        /// <summary>
        /// File.WriteAllText creates no folders, so the directory chain from GetConfigFilePath must
        /// already exist. Any I/O error is thrown to the caller, because nothing here catches it.
        /// </summary>
        public static void Save()
        {
            File.WriteAllText(GetConfigFilePath(), JsonSerializer.Serialize(NortaVelConfiguration.NortaVelFrameSettings), Encoding.UTF8);
        }

        public static void Init()
        {
            // When GetConfigFilePath returned null, File.Exists(null) is false, so Init goes
            // straight to a fresh default instance.
            string config = GetConfigFilePath();
            if (File.Exists(config))
            {
                try
                {
                    NortaVelConfiguration.NortaVelFrameSettings = JsonSerializer.Deserialize<NortaVelFrameSettings>(File.ReadAllText(config, Encoding.UTF8));
                    // The return skips the default assignment below. It is reached only when
                    // deserialization did not throw.
                    return;
                }
                catch (Exception)
                {
                    // A file that cannot be read or parsed is deleted, so the next start does not
                    // fail on it again. Execution then falls through to a default instance. An
                    // exception from Delete itself propagates to the caller.
                    File.Delete(config);
                }
            }

            NortaVelConfiguration.NortaVelFrameSettings = new NortaVelFrameSettings();
        }

        /// <summary>
        /// Builds CommonApplicationData\company\product\Caches\version
        /// folder\ReadWrite\HmiESSettingsFrame.cfg, where each part comes from the executing
        /// assembly's attributes. It returns null when any of those attributes is missing or the
        /// file version has fewer than four parts, because the resulting exception is caught.
        /// </summary>
        static string GetConfigFilePath()
        {
            try
            {
                Assembly ass = Assembly.GetExecutingAssembly();
                AssemblyCompanyAttribute company = ass.GetCustomAttribute<AssemblyCompanyAttribute>();
                AssemblyProductAttribute product = ass.GetCustomAttribute<AssemblyProductAttribute>();
                AssemblyInformationalVersionAttribute version = ass.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
                AssemblyFileVersionAttribute fileVersion2 = ass.GetCustomAttribute<AssemblyFileVersionAttribute>();
                string[] netcoreVersion = fileVersion2.Version.Split('.');

                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    company.Company,
                    product.Product,
                    NortaVelConfiguration.SubFolderCaches,
                    version.InformationalVersion + "_" + netcoreVersion[2] + "." + netcoreVersion[3],
                    "ReadWrite",
                    "HmiESSettingsFrame.cfg");
            }
            catch (Exception)
            {
                return null;
            }
        }

    }

    /// <summary>
    /// Property names must match the keys in the "NortaVelSettings" section of HmiES.settings.json for
    /// binding to fill them. Keys with no matching property are ignored.
    /// </summary>
    public sealed class NortaVelSettings
    {
        /// <summary>
        /// Every bool defaults to false and BackgroundCompile_DeltaSteps defaults to null. A key
        /// missing from the JSON section leaves these defaults in place after InitNortaVelSettings.
        /// </summary>
        public bool AllowHmiObjectExplorer { get; set; }

        public bool AllowHmiDataAccessDump { get; set; }

        public bool HmiDataAccess_DumpObjects { get; set; }

        public bool HmiDataAccess_DumpLoadedCons { get; set; }

        public bool HmiDataAccess_DumpQueryResults { get; set; }

        public bool AllowHmiObjectCollectionDump { get; set; }

        public bool AllowEventMultiCasterDump { get; set; }

        public bool EventMultiCaster_DumpListeners { get; set; }

        /// <summary>
        /// This is the only string property, so code that reads it must handle null when the JSON
        /// has no entry for it.
        /// </summary>
        public string BackgroundCompile_DeltaSteps { get; set; }

        public bool AllowHmiGarbageCollectorTest { get; set; }

        public bool GMFP2 { get; set; }

        public bool EnableSaveAsVersion { get; set; }

        public bool EnableChangeLogSilent { get; set; }

        public bool LoopBreakerEnabled { get; set; }

        public bool DisableBitmapsToSmallestPixelFormat { get; set; }

        public bool NewImageMaxSizeMode { get; set; }

        public bool EnableSmartStart { get; set; }

        public bool EnableMigrationCrossDeviceVersion { get; set; }
    }
}
