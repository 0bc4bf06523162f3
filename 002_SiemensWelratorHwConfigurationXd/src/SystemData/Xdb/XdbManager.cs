using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf;
using Siemens.Automation.ObjectFrame.Models;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb
{
    #region XDB Manager
        /// <summary>
        /// XDB Manager
        /// </summary>
    public abstract class XdbManager : IDisposable
    {
        private const string s_SDB = "SDB";
        private const string s_AutomationBaseTargetData = "Siemens.Automation.DomainModel.BaseTargetData";
        private const string s_LoadableHwConfiguration = "LoadableHWConfiguration";
        /// <summary>
        /// Threshold for CompareVersion. It must keep the V&lt;a&gt;.&lt;b&gt;.&lt;c&gt; form, or
        /// no part comparison takes place.
        /// </summary>
        private const string FixedVersion = "V6.2.1";

        // feedback helper from BaseRuleChecker
        internal FeedBackHelper m_FeedBackHelper;
        #region protected Members
        /// <summary>
        /// FileStream
        /// </summary>
        protected FileStream FileStream { get; set; }

        /// <summary>
        /// FeedbackService
        /// </summary>
        protected ISystemDataFeedback FeedBackService { get; private set; }

        /// <summary>
        /// PC station
        /// </summary>
        protected IConfigBase PcStation { get; private set; }

        /// <summary>
        /// Module List
        /// </summary>
        protected IConfigObjectCollection Modules { get; private set; }

        /// <summary>
        /// BinaryStream
        /// </summary>
        protected BinaryWriter BinaryStream { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pcStation">PC station</param>
        /// <param name="relevantModules">relevant modules</param>
        /// <param name="feedBackService">feedback service</param>
        protected XdbManager(IConfigBase pcStation, IConfigObjectCollection relevantModules, ISystemDataFeedback feedBackService)
        {
            // Only pcStation is checked. relevantModules and feedBackService are stored as given.
            if (pcStation == null)
            {
                throw new ArgumentNullException("pcStation");
            }

            FeedBackService = feedBackService;
            PcStation = pcStation;
            Modules = relevantModules;

            // Uses the station's own feedback context, so logging works even when feedBackService
            // is null.
            m_FeedBackHelper = new FeedBackHelper(pcStation.HwcnBasicsFacade.FeedbackService.DefaultContext, "XdbFeedbackServiceId");
        }

        /// <summary>
        /// Disposes rescources
        /// </summary>
        /// <param name="disposing">True if managed rescources should be disposed</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (FileStream != null)
                {
                    FileStream.Close();
                }

                if (BinaryStream != null)
                {
                    BinaryStream.Close();
                }

                m_FeedBackHelper = null;
                FileStream = null;
            }
        }
        #endregion

        #region class SimpleSdbs
        /// <summary>
        /// Internal class to store simple sdbs
        /// </summary>
        protected class SimpleSdbs
        {
            /// <summary>
            /// Raw bytes of one SDB, read from its BinaryData.
            /// </summary>
            internal byte[] SimpleSdb { get; set; }

            /// <summary>
            /// Constructor
            /// </summary>
            public SimpleSdbs()
            {
            }
        }
        #endregion

        #region public Members

        /// <summary>
        /// Dispose Xdb Manager
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // No finalizer is declared here. The call keeps the standard pattern for a derived
            // class that adds one.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Factory method for creating xdb manager based on module properties
        /// </summary>
        /// <param name="pcStation">pc station</param>
        /// <param name="feedbackService">feedback service</param>
        /// <returns>xdb manager</returns>
        public static XdbManager CreateXdbManager(IConfigBase pcStation, ISystemDataFeedback feedbackService)
        {
            XdbManager manager = null;

            if (pcStation == null)
            {
                return null;
            }

            IConfigObjectCollection relevantModules = GetRelevantModules(pcStation);
            // 1 and 2 map to their managers. Every other result, including values above 3, gets
            // the encrypted manager.
            switch (CheckVersion(pcStation, relevantModules))
            {
                case 1:
                    manager = new XdbManagerVer1(pcStation, relevantModules, feedbackService);
                    break;
                case 2:
                    manager = new XdbManagerVer2(pcStation, relevantModules, feedbackService);
                    break;
                default: //case 3
                    manager = new XdbManagerEncrypted(pcStation, relevantModules, feedbackService);
                    break;
            }


            // Returns null when the file cannot be opened, so callers must check for null before
            // GenerateXdb.
            if (!manager.InitializeFileStream())
            {
                return null;
            }

            return manager;
        }

        #region SDB count check

        /// <summary>
        /// Container id 0 and the missing-attribute default of -1 both exclude the module.
        /// </summary>
        private bool HasRelevantSdbs(IConfigBase configObject)
        {
            // condition: valid pc container id and at least one SDM object
            return (GetContainerId(configObject) > 0) && GetSdbs(configObject.ConfigObject.CoreObject).Count > 0;
        }
        #endregion

        /// <summary>
        /// Generates Xdb
        /// </summary>
        /// <returns>Success</returns>
        public bool GenerateXdb()
        {
            // An empty Modules collection is logged as CC_XDB_NO_MODULES. Modules that all lack
            // SDBs end below as CC_XDB_NO_SDBS.
            try
            {
                // If there is already no module for XDB no start
                if (Modules.Count == 0)
                {
                    m_FeedBackHelper.Log("CC_XDB_NO_MODULES", DisplayStrategy.Detail, null);
                    return false;
                }

                #region SDB existence check
                // Modules without SDBs are collected first and removed afterwards, because
                // removing from Modules while enumerating it would invalidate the enumerator.
                List<IConfigObject> modulesWithoutSDBs = new List<IConfigObject>();
                foreach (IConfigObject module in Modules)
                {
                    if (!HasRelevantSdbs(module.ConfigObject))
                    {
                        modulesWithoutSDBs.Add(module);
                    }
                }

                foreach (IConfigObject module in modulesWithoutSDBs)
                {
                    Modules.Remove(module.ConfigObject);
                }

                if (Modules.Count <= 0)
                {
                    m_FeedBackHelper.Log("CC_XDB_NO_SDBS", DisplayStrategy.Detail, null);
                    return false;
                }
                #endregion

                // The header is written once, before any module. FinalizeXdbFile runs only after
                // every module has been written.
                if (!GenerateXdbHeader())
                {
                    return false;
                }

                // Sorting by Position-No. allows to export XDB files when opening project via override command line args feature
                // (hwc would crash otherwise since HC is currently not detected, after LX_STEP but before INI_STATION)
                foreach (IConfigBase module in Modules.Cast<IConfigObject>().OrderByDescending(item => item.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 1)))
                {
                    // Modules without a PositionNumber sort as 1. The highest position number is
                    // written first.
                    WriteToXdb(module);
                }

                return FinalizeXdbFile();
            }
            catch (ObjectDisposedException)
            {
                // Only ObjectDisposedException and IOException become false. Others, such as the
                // InvalidOperationException from CreateSdbCollection, reach the caller after the
                // finally block has closed the streams.
                return false;
            }
            catch (IOException)
            {
                return false;
            }
            finally
            {
                // This runs on every outcome, so a manager writes at most one file. Dispose may
                // close the streams again later.
                CloseFileStream();
            }
        }

        /// <summary>
        /// Finalizes the XDB file
        /// </summary>
        /// <returns>true for success, otherwise false</returns>
        protected virtual bool FinalizeXdbFile()
        {
            // Base implementations write nothing and report success. Each format overrides what it
            // needs.
            return true;
        }

        #region virtual Members

        /// <summary>
        /// Generates Xdb Header
        /// </summary>
        /// <returns>Success</returns>
        protected virtual bool GenerateXdbHeader()
        {
            return true;
        }

        /// <summary>
        /// Gets size of XDB sdbs header
        /// </summary>
        /// <returns>size of SDB header</returns>
        protected virtual int GetSizeOfXdbSdbsHeader()
        {
            return 0;
        }

        /// <summary>
        /// Generates a container header and returns the length of the container header.
        /// </summary>
        /// <param name="bModules">Modules within the container</param>
        /// <param name="sdbsSize">Length of the all SDBs</param>
        /// <param name="containerId">container id</param>
        /// <returns>The size of the generated container header (library item header)</returns>
        protected virtual int GenerateContainerHeader(IConfigBase bModules, long sdbsSize, int containerId)
        {
            return 1; // Strictly this should throw an exception, however it would break the unittest for old formatter
        }

        /// <summary>
        /// Generates Xdb Sdb
        /// </summary>
        /// <param name="module">module</param>
        /// <param name="sdbCollection">sDB list</param>
        /// <returns>Success</returns>
        protected virtual bool GenerateXdbSdb(IConfigBase module, IList<ISystemDataBlock> sdbCollection)
        {
            return true;
        }

        /// <summary>
        /// Generates Index Header
        /// </summary>
        /// <param name="sdbCount">sdb count</param>
        /// <param name="sizeOfSdbIndex">size of sdb index</param>
        /// <returns>Success</returns>
        protected virtual bool GenerateIndexHeader(int sdbCount, int sizeOfSdbIndex)
        {
            return true;
        }

        /// <summary>
        /// Generates Index Entry
        /// </summary>
        /// <param name="sdbCollection">sDB list</param>
        /// <param name="sizeOfContainerHeader">size of container header</param>
        /// <param name="sizeofSdbIndex">size of SDB Index</param>
        /// <returns>Success</returns>
        protected virtual bool GenerateIndexEntry(IList<ISystemDataBlock> sdbCollection, int sizeOfContainerHeader, int sizeofSdbIndex)
        {
            return true;
        }

        /// <summary>
        /// Gets size of SDB Index Header
        /// </summary>
        /// <param name="sizeOfSdbIndexHeader">size of SDB index header</param>
        /// <param name="sizeOfSdbIndexEntry">size of SDB index entry</param>
        protected virtual void GetSizeOfSdbIndexHeader(out int sizeOfSdbIndexHeader, out int sizeOfSdbIndexEntry)
        {
            sizeOfSdbIndexHeader = 0;
            sizeOfSdbIndexEntry = 0;
        }
        #endregion

        #endregion private Members

        /// <summary>
        /// Writes to Xdb
        /// </summary>
        /// <param name="module">Module to save to Xdb</param>
        /// <returns>ISuccess</returns>
        private bool WriteToXdb(IConfigBase module)
        {
            int containerId = GetContainerId(module);
            int sizeOfContainerHeader = 0;

            if (containerId < 0)
            {
                // container id is not set -> skip
                return true;
            }

            IList<ISystemDataBlock> sdbCollection;
            int sizeOfXdbSdbsHeader = GetSizeOfXdbSdbsHeader();

            // Get SDB index header sizes
            int sizeOfSdbIndexHeader = 0;
            int sizeOfSdbIndexEntry = 0;
            GetSizeOfSdbIndexHeader(out sizeOfSdbIndexHeader, out sizeOfSdbIndexEntry);

            sdbCollection = CreateSdbCollection(module);
            // An empty collection returns before any byte is written for this module.
            if (sdbCollection.Count == 0)
            {
                return false;
            }
            // Example: SDB header 10, two SDBs with sections 100+20 and 50+0, index header 8,
            // index entry 12. The SDBs give (10+120)+(10+50)=190, the index gives 8+2*12=32, and
            // the container size is 222.
            int sizeOfXdbSdbs = GetSizeOfXdbSdbs(sdbCollection, sizeOfXdbSdbsHeader);

            // calculate the SDB header length in the index
            int sizeofSdbIndex = sizeOfSdbIndexHeader + (sizeOfSdbIndexEntry * sdbCollection.Count);

            // IC: ... + L(i-1) + Di
            sizeOfXdbSdbs += sizeofSdbIndex;

            // IC: Li = L(i-1) + K + SDB(i)
            if (containerId > 0)
            {
                sizeOfContainerHeader = GenerateContainerHeader(module, sizeOfXdbSdbs, containerId);
            }

            // IC: DirLenPara
            if (sizeOfContainerHeader > 0)
            {
                // This writes nothing when the container header reports size 0 or less. Index
                // header, index entries and SDB data are written in that order, and each call gets
                // the sizes computed above.
                GenerateIndexHeader(sdbCollection.Count, sizeofSdbIndex);

                // IC : DirPara
                GenerateIndexEntry(sdbCollection, sizeOfContainerHeader, sizeofSdbIndex);

                // IC: SDBPara
                GenerateXdbSdb(module, sdbCollection);
            }
            return true;
        }

        #region Sdb Collection

        /// <summary>
        /// Create sdb collection
        /// </summary>
        /// <param name="module">config object</param>
        /// <returns>collection of sdb</returns>
        protected IList<ISystemDataBlock> CreateSdbCollection(IConfigBase module)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            // These failures throw instead of returning false, and GenerateXdb does not catch
            // them.
            IDlc dlc = PcStation.HwcnBasicsFacade as IDlc;
            if (dlc == null)
            {
                throw new InvalidOperationException("XDBManager::CreateSdbCollection - can't get HWCNBasicsFascade as IDLc");
            }

            ISystemDataBlockFactory factory = dlc.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.SystemData.SystemDataBlockFactory") as ISystemDataBlockFactory;
            if (factory == null)
            {
                throw new InvalidOperationException("XDBManager::CreateSdbCollection - can't load SystemDataBlockFactory");
            }

            List<ISystemDataBlock> sdbCollection = new List<ISystemDataBlock>();

            // get sdb container
            foreach (SimpleSdbs tmp in GetSdbs(module.CoreObject))
            {
                // SDBs keep the order in which the linked objects are enumerated.
                ISystemDataBlock sdbItem = factory.CreateSystemDataBlock(tmp.SimpleSdb);
                sdbCollection.Add(sdbItem);
            }

            return sdbCollection;
        }

        /// <summary>
        /// Gets sum of all xdbs sdbs
        /// </summary>
        /// <param name="sdbCollection">collection of sDB</param>
        /// <param name="sizeOfXdbSdbHeader">size of XDB SDB header</param>
        /// <returns>size of XDB SDBs</returns>
        private int GetSizeOfXdbSdbs(IList<ISystemDataBlock> sdbCollection, int sizeOfXdbSdbHeader)
        {
            int sizeOfXdbSdbs = 0;
            foreach (ISystemDataBlock sdb in sdbCollection)
            {
                // Each SDB contributes the per-SDB header plus Section1 and Section3. Example:
                // header 10 with sections 100 and 20 gives 130.
                sizeOfXdbSdbs += sizeOfXdbSdbHeader + sdb.Section1.Length + sdb.Section3.Length;
            }

            return sizeOfXdbSdbs;
        }

        /// <summary>
        /// Get simple sdbs
        /// </summary>
        /// <param name="target">sdb objects</param>
        /// <returns>simple sdbs representations</returns>
        private IList<SimpleSdbs> GetSdbs(ICoreObject target)
        {
            IList<SimpleSdbs> sdbCollection = new List<SimpleSdbs>();
            ICoreObjectCollection sdmContainer = null;

            // Only BaseTargetData objects yield SDBs; any other type gives an empty list.
            if (target.IsTypeOf(s_AutomationBaseTargetData))
            {
                // BINARY_DATA attribute is read only in the indirectly linked objects
                sdmContainer = target.GetLinkedObjects(s_LoadableHwConfiguration, GetLinkedObjectsFlags.AllowBaseTypes);
            }

            if (sdmContainer != null)
            {
                try
                {
                    foreach (ICoreObject linkedObject in sdmContainer)
                    {
                        SimpleSdbs simpleSdb = new SimpleSdbs();

                        // Deleted objects and objects whose LoadType is not "SDB" are skipped.
                        if (!linkedObject.IsDeleted)
                        {
                            if (((ILoadableObject)linkedObject.GetAttributeSet(typeof(ILoadableObject))).LoadType == s_SDB)
                            {
                                ILoadableObjectS7 sdb = (ILoadableObjectS7)linkedObject.GetAttributeSet(typeof(ILoadableObjectS7));
                                simpleSdb.SimpleSdb = sdb.BinaryData.ReadToArray();
                                sdbCollection.Add(simpleSdb);
                            }
                        }
                    }
                }
                finally
                {
                    // The linked-object collection is disposed even when reading an SDB throws.
                    sdmContainer.Dispose();
                }
            }

            return sdbCollection;
        }

        /// <summary>
        /// Gets container id
        /// </summary>
        /// <param name="module">PC-Module</param>
        /// <returns>container Id</returns>
        private int GetContainerId(IConfigBase module)
        {
            // -1 when the attribute is missing.
            return module.AttributeAccess.GetAnyAttribute<int>("PcAddToXdbWithID", new AttributeAccessCode(), -1);
        }

        /// <summary>
        /// Get configobjects that are relevant for XDB
        /// </summary>
        /// <param name="pcStation">IConfigBase of the PC-station</param>
        /// <returns>Collection of modules that are relevant</returns>
        private static IConfigObjectCollection GetRelevantModules(IConfigBase pcStation)
        {
            IConfigObjectCollection relevantModules = pcStation.HwcnBasicsFacade.CreateConfigObjectCollection(null, false);

            foreach (IConfigBase module in NavigationUtilities.GetModulesOfDevice(pcStation))
            {
                // PC modules without a softbus connection never take part in the XDB or in the
                // version check.
                if (!AttributeUtilities.IsPcModuleWithoutSoftbusConnection(module))
                {
                    relevantModules.Add(module);
                }
            }

            return relevantModules;
        }

        /// <summary>
        /// Make sure all modules are compatible
        /// </summary>
        /// <param name="pcStation">station</param>
        /// <returns>1 = SDB, 2 = Header, 3 = XSDB (Encrypted)</returns>
        internal static int CheckVersion(IConfigBase pcStation)
        {
            // Recomputes the relevant modules, so the result matches what CreateXdbManager would
            // choose.
            IConfigObjectCollection relevantModules = GetRelevantModules(pcStation.ConfigObject);

            return CheckVersion(pcStation, relevantModules);

        }

        /// <summary>
        /// Make sure all modules are Compatible
        /// </summary>
        /// <param name="pcStation">station</param>
        /// <param name="relevantModules">relevant modules</param>
        /// <returns>1 = SDB, 2 = Header, 3 = XSDB (Encrypted)</returns>
        private static int CheckVersion(IConfigBase pcStation, IConfigObjectCollection relevantModules)
        {
            // Starts at 1, so a module without PcXdbVersionRequired (read as -1) never lowers the
            // result.
            int highestVersion = 1;

            if (relevantModules != null)
            {
                foreach (IConfigObject module in relevantModules)
                {
                    int pcXdbVersionRequired = module.AttributeAccess.GetAnyAttribute<int>("PcXdbVersionRequired", new AttributeAccessCode(), -1);

                    if (pcXdbVersionRequired > highestVersion)
                    {
                        highestVersion = pcXdbVersionRequired;
                    }
                    // Version 3 wins at once, and the remaining modules are not inspected.
                    if (pcXdbVersionRequired == 3)
                    {
                        return 3;
                    }

                    // Firmware at or above FixedVersion raises any result below 2 to 2.
                    if (CompareVersion(AttributeUtilities.GetFwVersion(module), pcXdbVersionRequired))
                    {
                        if (highestVersion < 2)
                        {
                            highestVersion = 2;
                        }
                    }
                }
            }

            return highestVersion;
        }

        /// <summary>
        /// Compare Fw version string and set highest version
        /// </summary>
        /// <param name="moduleVersion">Version string of the module</param>
        /// <param name="pcXdbVersionRequired">The highest versions demanded by any module</param>
        /// <returns>True if PC has to generate new header on this FW</returns>
        public static bool CompareVersion(string moduleVersion, int pcXdbVersionRequired)
        {
            bool result = true;

            // acf-based modules will not have a version for xdb header generation
            if (string.IsNullOrEmpty(moduleVersion))
            {
                // Empty or null versions never request the newer header.
                return false;
            }

            // Only a version ending in V<a>.<b>.<c> is compared part by part. Examples: V6.2.1 and
            // V6.3.0 give true, V6.1.9 gives false, and V7.0.0 gives true because it stops at the
            // first larger part.
            if (new Regex(@"V(\d+\.){2}(\d+)$").IsMatch(moduleVersion) && new Regex(@"V(\d+\.){2}(\d+)$").IsMatch(FixedVersion))
            {
                int i = 0;
                string[] moduleVersionParts = moduleVersion.Substring(1).Split(new[] { '.' });
                string[] fixedVersionParts = FixedVersion.Substring(1).Split(new[] { '.' });

                for (; i < moduleVersionParts.Length; i++)
                {
                    if (Convert.ToInt32(moduleVersionParts[i], CultureInfo.InvariantCulture) < Convert.ToInt32(fixedVersionParts[i], CultureInfo.InvariantCulture))
                    {
                        result = false;
                        break;
                    }

                    if (Convert.ToInt32(moduleVersionParts[i], CultureInfo.InvariantCulture) > Convert.ToInt32(fixedVersionParts[i], CultureInfo.InvariantCulture))
                    {
                        break;
                    }
                }
            }
            else
            {
                // For other formats, only a required version of 1 gives false. Any other value,
                // including the -1 used when the attribute is missing, keeps true.
                if (pcXdbVersionRequired == 1)
                {
                    return false;
                }
            }

            return result;
        }
        #endregion

        #region private Members

        /// <summary>
        /// Initializes Binary Stream
        /// </summary>
        protected virtual void InitializeBinaryWriter()
        {
            BinaryStream = new BinaryWriter(FileStream);
        }

        /// <summary>
        /// Initializes FileStream
        /// </summary>
        /// <returns>Success</returns>
        private bool InitializeFileStream()
        {
            // necessary for messages
            object[] parameter = null;

            try
            {
                string xdbPathAndFilename = GetXdbFilePath(PcStation);
                if (!string.IsNullOrEmpty(xdbPathAndFilename))
                {
                    xdbPathAndFilename = Path.GetFullPath(xdbPathAndFilename);
                }

                // "." and an empty path are both reported as CC_PATH_NOT_FOUND, as is a directory
                // that cannot be created.
                if (string.IsNullOrEmpty(xdbPathAndFilename) || xdbPathAndFilename == "." || !NcmUtilities.CreatePathIfDontExist(xdbPathAndFilename))
                {
                    parameter = new object[1];
                    parameter[0] = XdbData.Xdb;
                    m_FeedBackHelper.Log("CC_PATH_NOT_FOUND", DisplayStrategy.Detail, parameter);
                    parameter = null;
                    return false;
                }

                // Creating and closing an empty file probes write access. The empty file stays in
                // place.
                if (!File.Exists(xdbPathAndFilename))
                {
                    // only make a check
                    FileStream = new FileStream(xdbPathAndFilename, FileMode.CreateNew);
                    FileStream.Close();
                }

                // Only the read-only flag of the attribute value is tested.
                if ((File.GetAttributes(xdbPathAndFilename) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    m_FeedBackHelper.Log("CC_FILENAME_READONLY", DisplayStrategy.Detail, parameter);
                    return false;
                }

                // FileMode.Create truncates an existing file to zero length before anything is
                // written.
                FileStream = new FileStream(xdbPathAndFilename, FileMode.Create);

                InitializeBinaryWriter();
                return true;
            }
            catch (SecurityException)
            {
                // Security and unsupported-path failures return false without feedback.
                return false; // ignore security exceptions
            }
            catch (NotSupportedException)
            {
                return false;
            }
            catch (PathTooLongException)
            {
                // These catches are subclasses of IOException and must stay before it. Their
                // parameter is still null here.
                m_FeedBackHelper.Log("CC_PATH_NOT_FOUND", DisplayStrategy.Detail, parameter);
                return false;
            }
            catch (DirectoryNotFoundException)
            {
                m_FeedBackHelper.Log("CC_PATH_NOT_FOUND", DisplayStrategy.Detail, parameter);
                return false;
            }
            catch (FileNotFoundException)
            {
                m_FeedBackHelper.Log("CC_PATH_NOT_FOUND", DisplayStrategy.Detail, parameter);
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                parameter = new object[1];
                // The path is read again in its unexpanded form for the message.
                parameter[0] = GetXdbFilePath(PcStation);
                m_FeedBackHelper.Log("CC_PATH_NO_ACCESS", DisplayStrategy.Detail, parameter);
                parameter = null;
                return false;
            }
            catch (IOException)
            {
                parameter = new object[1];
                parameter[0] = GetXdbFilePath(PcStation);
                // This uses the injected service, which may be null. In that case the failure is
                // not logged.
                if (FeedBackService != null)
                {
                    FeedBackService.LogEx("XdbFeedbackServiceId", "CC_CANTWRITEFILE", parameter);
                }

                parameter = null;
                return false;
            }
        }

        /// <summary>
        /// Gets Xdb path
        /// </summary>
        /// <param name="device">device containing the XDB path</param>
        /// <returns>Xdb path </returns>
        private string GetXdbFilePath(IConfigBase device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            // folder and filename are stored in the attribute "PcXdbFilePath"
            string path = device.AttributeAccess.GetAnyAttribute<string>("PcXdbFilePath", attributeAccessCode, "C:\\XDB");

            // A leading "." is replaced by the project path. Example: ".\sub\a.xdb" becomes the
            // project path followed by "\sub\a.xdb". Only the first character is removed.
            if (path.StartsWith(".", StringComparison.Ordinal))
            {
                string pathprefix = NcmUtilities.GetProjectPath(device);
                path = path.Substring(1);
                path = pathprefix + path;
            }

            return path;
        }

        /// <summary>
        /// Close FileStream
        /// </summary>
        private void CloseFileStream()
        {
            // The writer is closed first and also closes FileStream, so the next Close repeats it,
            // which Stream permits.
            if (BinaryStream != null)
            {
                BinaryStream.Close();
            }

            if (FileStream != null)
            {
                FileStream.Close();
            }
        }
        #endregion
    }
    #endregion
}
