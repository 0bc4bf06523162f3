/*
 * Builds the symbol and type-information files that a PC server configuration object needs, and
 * rebuilds that object's per-tag settings from two serialized byte formats.
 * WriteVariablesToTempFile fills a RootNode tree with target CPUs and writes the tree to temporary
 * files, copying them to a log folder when logging is configured. GetMigratedTags and
 * DeSerializeFile read archives through UtilityClass, which keeps a shared static read position.
 * They resolve each record to a controller tag and gather tags, connections and settings into this
 * instance's lists and dictionary. GetMigratedTags then links the tags and connections to the
 * server object and stores the settings as a blob attribute.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Connections.Block.Base;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    /// <summary>
    /// Each instance wraps one server configuration object. The tag list, connection list and
    /// settings dictionary start out null and are filled by the readers below.
    /// </summary>
    public class TagCollection
    {
        #region Constants

        /// <summary>
        /// Culture used to parse the engineering-unit limits, which TagDataDeserialize reads as
        /// strings, so that a dot is always the decimal separator.
        /// </summary>
        const String SEnglishCulture = "en-US";
        /// <summary>
        /// Name pattern and extension passed to GeneralUtilities.GetTempFileName when the temporary
        /// symbol file is created; the type-info pair below is used the same way.
        /// </summary>
        const String SymbolInfoTempFileName = "OPCSym*";
        const String SymbolInfoTempFileExtn = ".bin";
        const String TypeInfoTempFileName = "OPCTypeInfo*";
        const String TypeInfoTempFileExtn = ".bin";
        const String SOne = "1";
        /// <summary>
        /// Fixed names under which the two temporary files are copied into the logging folder.
        /// </summary>
        const String SSymFileName = @"OpcSymbolFileUncompressed.bin";
        const String STypeInfoFileName = @"OpcTypeInfoFileUncompressed.bin";
        /// <summary>
        /// Appended to the configured log path; SLogRootFormat then takes that path, the project
        /// name and the device name.
        /// </summary>
        const String SLogRootPath = @"\HwConfiguration\DOWN";
        const String SLogRootFormat = @"{0}\_OPC\{1}\{2}\";
        /// <summary>
        /// Type name looked up in the meta service to restrict connection queries to S7 connection
        /// points.
        /// </summary>
        const String SS7ConnectionPoint = "S7ConnectionPoint";
        /// <summary>
        /// DLC name loaded through the working context to get the ITagService used by
        /// GetMigratedTags.
        /// </summary>
        const String STagService = "Siemens.Automation.DomainServices.TagService";

        #endregion

        #region Private Members

        /// <summary>
        /// These three are set only when the constructor gets a non-null server; otherwise they
        /// stay null and most methods would fail on them.
        /// </summary>
        private readonly IConfigBase m_OpcServer;
        private readonly RootNode m_RootNode;
        private readonly IWorkingContext m_WorkingContext;

        /// <summary>
        /// Distinct tag objects in first-seen order. A tag's position here is stored as
        /// IndexIntoFixedIndexCollection, so entries must never be reordered or removed once
        /// settings refer to them.
        /// </summary>
        private List<ICoreObject> m_ListOfTags;
        /// <summary>
        /// Connections linked to the server as accessed connection points. GetAllS7Connections
        /// replaces this list, and GetConIdToConIndexMap uses positions in it as connection
        /// indexes.
        /// </summary>
        private List<ICoreObject> m_ListOfConnections;
        /// <summary>
        /// Settings per tag object. A tag can hold several settings in the migration path, while
        /// TagDataDeserialize keeps only the first one per tag.
        /// </summary>
        private Dictionary<ICoreObject, List<NewOpcTagSettings>> m_TagSettingsDictionary;
        /// <summary>
        /// Settings object currently being filled by TagDataDeserialize; it is replaced for each
        /// accepted record.
        /// </summary>
        private NewOpcTagSettings m_TagDetails;

        /// <summary>
        /// Static, so the list is shared by every TagCollection in the process and any assignment
        /// replaces it for all of them.
        /// </summary>
        internal static IList<String> InvalidTagNames
        {
            get { return m_InvalidTagNames; }
            set { m_InvalidTagNames = value; }
        }

        /// <summary>
        /// Also static and shared across instances, like InvalidTagNames.
        /// </summary>
        internal static IList<String> NotSupportedArrayLimitTagList
        {
            get { return m_NotSupportedArrayLimitTagList; }
            set { m_NotSupportedArrayLimitTagList = value; }
        }

        private static IList<String> m_InvalidTagNames = new List<String>();
        private static IList<String> m_NotSupportedArrayLimitTagList = new List<String>();

        #endregion

        #region Constructor
        /// <summary>
        /// A null server is accepted without an exception, but it leaves the RootNode and the
        /// working context unset.
        /// </summary>
        public TagCollection(IConfigBase opcServer)
        {
            if(opcServer != null)
            {
                this.m_OpcServer = opcServer;
                this.m_RootNode = new RootNode(opcServer);
                m_WorkingContext = GeneralUtilities.GetWorkingContext(m_OpcServer);
            }
        }
        #endregion

        #region Properties
        private IConfigBase OpcServer
        {
            get { return m_OpcServer; }
        }

        /// <summary>
        /// Stays null until GetMigratedTags reads a block with tags or TagDataDeserialize accepts a
        /// record.
        /// </summary>
        internal Dictionary<ICoreObject, List<NewOpcTagSettings>> TagSettingsDictionary
        {
            get { return m_TagSettingsDictionary; }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Builds the RootNode tree for the CPUs that the data's configuration object targets. The
        /// tree includes every tag when isForAllTags is true; otherwise only configured tags are
        /// used for CPUs that have them. The tree is written to two temporary files, whose paths go
        /// back to the caller through data.Arguments.
        /// </summary>
        internal void WriteVariablesToTempFile(IMethodData data, bool isForAllTags)
        {
            if(data == null)
            {
                throw new ArgumentNullException("data");
            }

            // The collection may have entries removed by CreateSymbFile4ConfiguredOpc, so it is
            // used only within this call.
            var targetcpus = UtilityClass.GetTargetCpus(data.ConfigObject, data);

            if (isForAllTags)
            {
                CreateSymbFile4Opc(targetcpus, data.ConfigObject);
            }
            else
            {
                CreateSymbFile4ConfiguredOpc(targetcpus, data.ConfigObject);
            }
            // The two writes must follow the tree building above, because each one serializes
            // m_RootNode as it stands.
            data.Arguments["SymInfoFileName"] = WriteSymbolInfoToFile(data);
            data.Arguments["TypeInfoFileName"] = WriteTypeInfoToFile(data);
        }

        /// <summary>
        /// Reads a migration archive, which is a version string followed by blocks until the bytes
        /// run out. Each block holds CPU connection names, then a tag count, then that many
        /// fixed-layout records. Records whose tag resolves on the block's CPU become settings.
        /// Afterwards the method links all gathered tags and connections to the server and writes
        /// the settings blob attribute.
        /// </summary>
        internal void GetMigratedTags(byte[] serializedBytes)
        {
            // UtilityClass.Idx is the shared read position that the Deserialize helpers use, so it
            // is reset before the version string is read.
            UtilityClass.Idx = 0;
            var strVersion = string.Empty;
            UtilityClass.DeserializeCArchiveString(ref strVersion, serializedBytes);

            if (strVersion != "1.0.0.0 Migration")
                return;

            // Without the tag service no tag can be resolved, so the method returns before linking
            // or writing anything.
            var tagService = m_WorkingContext.DlcManager.Load(STagService, true) as ITagService;

            if (tagService == null)
                return;

            // The loop ends only when the read position reaches the array length; each pass must
            // consume a whole block for the next header to be read correctly.
            while (UtilityClass.Idx < serializedBytes.Length)
            {
                int totalCpuCount = 0;
                UtilityClass.DeserializeCArchiveInt32(ref totalCpuCount, serializedBytes);
                List<string> cpuNames = new List<string>();
                for (int idx = 0; idx < totalCpuCount; idx++)
                {
                    var cpuName = string.Empty;
                    UtilityClass.DeserializeCArchiveString(ref cpuName, serializedBytes);
                    cpuNames.Add(cpuName);
                }
                // A block with no CPU names still has its tag count and records read, so the
                // cursor stays lined up with the next block header.
                IConfigObject theCpuObject = null;
                foreach (string name in cpuNames)
                {
                    // The first connection name that resolves to a remote CPU decides the CPU for
                    // the whole block; if none resolves, the CPU stays null and GetTagDetails
                    // returns null for each record.
                    theCpuObject = GetCpuCfgObjFromConName(name);
                    if (theCpuObject != null)
                        break;
                }

                // This also rebuilds m_ListOfConnections from the device, which is later linked to
                // the server.
                Dictionary<int, int> connIdToConIndexMap = GetConIdToConIndexMap(cpuNames);
                int tagCount = 0;
                UtilityClass.DeserializeCArchiveInt32(ref tagCount, serializedBytes);

                // Collections are created lazily and only for blocks that carry tags, so an
                // archive without tags leaves the dictionary null.
                if (tagCount != 0 && m_TagSettingsDictionary == null)
                    m_TagSettingsDictionary = new Dictionary<ICoreObject, List<NewOpcTagSettings>>();

                if (tagCount != 0 && m_ListOfTags == null)
                    m_ListOfTags = new List<ICoreObject>();

                for (int idx = 0; idx < tagCount; idx++)
                {
                    var opctagname = string.Empty;
                    UtilityClass.DeserializeCArchiveString(ref opctagname, serializedBytes);
                    Byte bVisible = 0;
                    UtilityClass.DeserializeCArchiveByte(ref bVisible, serializedBytes);
                    Byte bAccessRights = 0;
                    UtilityClass.DeserializeCArchiveByte(ref bAccessRights, serializedBytes);
                    Int32 connIndex = 0;
                    // The connection index is read as a position in the block's name list and is
                    // mapped below to a position in m_ListOfConnections.
                    UtilityClass.DeserializeCArchiveInt32(ref connIndex, serializedBytes);
                    Double euMin = 0.0f;
                    UtilityClass.DeSerializeCArchiveDouble(ref euMin, serializedBytes);
                    Double euMax = 0.0f;
                    UtilityClass.DeSerializeCArchiveDouble(ref euMax, serializedBytes);
                    Byte bArrayLimits = 0;
                    UtilityClass.DeserializeCArchiveByte(ref bArrayLimits, serializedBytes);

                    // When no connection matches, every record of the block is still read but
                    // discarded.
                    if (connIdToConIndexMap != null && connIdToConIndexMap.Count != 0)
                    {
                        // Example: if name 1 in the block matches the connection at position 3 of
                        // m_ListOfConnections, a stored index of 1 becomes 3. An unmapped index
                        // falls back to 0.
                        if (!connIdToConIndexMap.TryGetValue(connIndex, out connIndex))
                        {
                            connIndex = 0;
                        }

                        // Placeholder identifier; GetTagDetails replaces it only when a member
                        // path matches.
                        byte[] sectionNumber = new byte[1];

                        ICoreObject tagObj = this.GetTagDetails(opctagname, theCpuObject, tagService, ref sectionNumber);
                        if (tagObj != null)
                        {
                            if (!m_ListOfTags.Contains(tagObj))
                                m_ListOfTags.Add(tagObj);

                            NewOpcTagSettings tagSettings;
                            // The stored access byte is cast straight to AccessRights, and the
                            // last argument records the tag's position in m_ListOfTags.
                            tagSettings = new NewOpcTagSettings(euMin, euMax, Convert.ToBoolean(bVisible), connIndex, (AccessRights)bAccessRights, false, sectionNumber, m_ListOfTags.IndexOf(tagObj));
                            AddTagSettings(tagObj, tagSettings);
                        }
                    }
                }
            }

            // Every gathered tag is linked as an accessed tag, including tags already in the list
            // before this call.
            if (m_ListOfTags != null && m_ListOfTags.Count > 0)
            {
                Int32 modelProp = (Int32)ConfigNonProgrammableTargetData.AccessedTags;
                foreach (ICoreObject obj in m_ListOfTags)
                {
                    ((IConfigObject)this.m_OpcServer).ConfigObject.CoreObject.AddLink((RelationId)modelProp, obj);
                }
            }

            if (m_ListOfConnections != null && m_ListOfConnections.Count > 0)
            {
                Int32 modelProp = (Int32)ConfigNonProgrammableTargetData.AccessedConnectionPoints;
                foreach (ICoreObject obj in m_ListOfConnections)
                {
                    ((IConfigObject)this.m_OpcServer).ConfigObject.CoreObject.AddLink((RelationId)modelProp, obj);
                }
            }

            // The attribute is created empty when missing, so the SetAnyAttribute call below
            // always has an attribute to write.
            var acode = new AttributeAccessCode();
            var blob = ((IConfigObject)this.m_OpcServer).AttributeAccess.GetAnyAttribute<CoreBlob>("PcOpcTagSettingData", acode, null);
            if (blob == null)
            {
                ((IConfigObject)this.m_OpcServer).AttributeAccess.AddAnyAttribute("PcOpcTagSettingData", typeof(CoreBlob).ToString(), new CoreBlob(), false, true);
                acode.Reset();
            }

            // The blob gets the version string read at the start. It is null when no settings were
            // gathered, and that null is what gets stored.
            blob = SerializeTagSettings(strVersion);
            ((IConfigObject)this.m_OpcServer).AttributeAccess.SetAnyAttribute("PcOpcTagSettingData", blob);
        }

        /// <summary>
        /// Appends to the tag's list, creating it on first use. Nothing is stored while the
        /// dictionary is still null, so callers must create it first.
        /// </summary>
        internal void AddTagSettings(ICoreObject key, NewOpcTagSettings settings)
        {
            if (m_TagSettingsDictionary != null)
            {
                List<NewOpcTagSettings> settingsList;
                if (m_TagSettingsDictionary.TryGetValue(key, out settingsList))
                {
                    settingsList.Add(settings);
                }
                else
                {
                    var addSettingsList = new List<NewOpcTagSettings>();
                    addSettingsList.Add(settings);
                    m_TagSettingsDictionary.Add(key, addSettingsList);
                }
            }
        }

        /// <summary>
        /// Collects the distinct S7 connections on the server's device whose local end is an OPC
        /// server and whose remote end is a CPU, walking each CP module of the device. The list is
        /// replaced first, so earlier entries are dropped even when the service or the type info is
        /// missing.
        /// </summary>
        private void GetAllS7Connections()
        {
            // make sure it creates a new list.
            m_ListOfConnections = new List<ICoreObject>();
            var cnnservice = m_WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Connections.Block.Base.ConnectionService") as IConnService;
            if (cnnservice == null)
                return;

            var connInfoS7 = cnnservice.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(SS7ConnectionPoint, new DlcVersion(-1, -1, -1, -1));
            if (connInfoS7 == null)
                return;

            // Get only S7 connections
            foreach (IConfigObject item in NavigationUtilities.GetDevice((IConfigObject)m_OpcServer).GetModulesOfDevice())
            {
                // Only CP modules carry the connections queried here.
                if (item.IsCp())
                {
                    foreach (IConfigBase cnn in cnnservice.ConnLinkModel.GetConnsFromCp(item, connInfoS7))
                    {
                        if (cnn != null)
                        {
                            if (cnnservice.ConnLinkModel.GetLocalTarget(cnn).IsOpcServer())
                            {
                                var connectedItem = cnnservice.ConnLinkModel.GetRemoteTarget(cnn);
                                if (connectedItem != null)
                                {
                                    if (connectedItem.IsCpu())
                                    {
                                        // Contains keeps each connection once when several CPs
                                        // report it, which keeps positions unique for
                                        // GetConIdToConIndexMap.
                                        if (!m_ListOfConnections.Contains(cnn.CoreObject))
                                        {
                                            m_ListOfConnections.Add(cnn.CoreObject);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a nested per-CPU archive. For each CPU there is a name and a tag count. Each tag
        /// entry holds a name, a visibility value, a list of top-level records parsed by
        /// TagDataDeserialize, then connection names and a trailing count. Connection names that
        /// match a connection of the resolved CPU are added to m_ListOfConnections. Reading starts
        /// wherever UtilityClass.Idx currently points, because this method does not reset it.
        /// </summary>
        public void DeSerializeFile(Byte[] bytes)
        {
            // Each stored record gets its own settings object in TagDataDeserialize.
            m_TagDetails = new NewOpcTagSettings();
            // The CPU for each tag entry is looked up by name among these targets.
            var targetCpus = UtilityClass.GetTargetCpus(OpcServer);

            int totalCpuCount = 0;
            UtilityClass.DeserializeCArchiveInt32(ref totalCpuCount, bytes);

            for (int idx = 0; idx < totalCpuCount; idx++)
            {
                string cpuName = string.Empty;
                int tagSize = 0;
                UtilityClass.DeserializeCArchiveString(ref cpuName, bytes);
                UtilityClass.DeserializeCArchiveInt32(ref tagSize, bytes);

                for (int i = 0; i < tagSize; i++)
                {
                    var name = string.Empty;
                    UtilityClass.DeserializeCArchiveString(ref name, bytes);
                    // A name that matches no target CPU gives null, and the records that follow
                    // are then read but not stored.
                    var cpuObject = GetTheCpuObject(name, targetCpus);

                    int visible = 0;
                    // Read to advance past the field; the value is not used.
                    UtilityClass.DeserializeCArchiveInt32(ref visible, bytes);

                    int sizeOfTagDetailsList = 0;
                    UtilityClass.DeserializeCArchiveInt32(ref sizeOfTagDetailsList, bytes);
                    for (int col = 0; col < sizeOfTagDetailsList; col++)
                    {
                        TagDataDeserialize(bytes, cpuObject);
                    }

                    // Connections are listed only when the CPU resolved; with no CPU, the names
                    // below are still read so that the position stays aligned.
                    var allS7Connections = cpuObject != null ? cpuObject.ConfigObject.GetConnectionService().ConnLinkModel.GetConnsFromCpu(cpuObject.ConfigObject, null) : null;
                    int sizeOfName = 0;
                    UtilityClass.DeserializeCArchiveCount(ref sizeOfName, bytes);
                    for (int j = 0; j < sizeOfName; j++)
                    {
                        string connName = string.Empty;
                        UtilityClass.DeserializeCArchiveString(ref connName, bytes);
                        if (allS7Connections == null)
                            continue;
                        var acCode = new AttributeAccessCode();
                        foreach (IConfigObject item in allS7Connections)
                        {
                            // Every connection whose ConnName equals the stored name is added, and
                            // Contains prevents duplicates across tags.
                            if (item.AttributeAccess.GetAnyAttribute<string>("ConnName", acCode, string.Empty) == connName)
                            {
                                if (m_ListOfConnections == null)
                                {
                                    m_ListOfConnections = new List<ICoreObject>();
                                }
                                if (!m_ListOfConnections.Contains(item.CoreObject))
                                {
                                    m_ListOfConnections.Add(item.CoreObject);
                                }
                            }
                        }
                    }

                    int sizeOfIndex = 0;
                    // These trailing counts are read only to advance past them; their values are
                    // not used.
                    UtilityClass.DeserializeCArchiveCount(ref sizeOfIndex, bytes);
                }
                int totalrecords = 0;
                UtilityClass.DeserializeCArchiveCount(ref totalrecords, bytes);
            }

            int totalCpus = 0;
            // The final count is consumed the same way, leaving the read position after the
            // archive.
            UtilityClass.DeserializeCArchiveCount(ref totalCpus, bytes);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Adds every target CPU to the tree with all of its tags.
        /// </summary>
        private void CreateSymbFile4Opc(IConfigObjectCollection targetCpus, IConfigObject opcServer)
        {
            foreach (IConfigBase item in targetCpus)
            {
                this.m_RootNode.AddCpu(item, opcServer);
            }
        }

        /// <summary>
        /// Returns the first CPU whose name matches exactly, or null when there is none.
        /// </summary>
        private static IConfigObject GetTheCpuObject(string cpuName, IConfigObjectCollection targetCpus)
        {
            foreach (IConfigObject item in targetCpus)
            {
                if (item.GetName() == cpuName)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// When the server already has a settings blob, CPUs that own linked tags are added with
        /// only those tags and the blob. They are removed from targetCpus, and the remaining CPUs
        /// are then added with all tags. Without the blob, every CPU gets all tags.
        /// </summary>
        private void CreateSymbFile4ConfiguredOpc(IConfigObjectCollection targetCpus, IConfigObject opcServer)
        {
            var cBlob = ((IConfigObject)this.OpcServer).ConfigObject.AttributeAccess.GetAnyAttribute<CoreBlob>("PcOpcTagSettingData", new AttributeAccessCode(), null);
            if (cBlob != null)
            {
                // Find all linked tags
                var linkedTags = UtilityClass.GetLinkedObjectList(this.OpcServer.CoreObject, ConfigNonProgrammableTargetData.AccessedTags, (GetLinkedObjectsFlags)0x20);
                // Get the unique module config objects
                HashSet<IConfigBase> tagConfigObjList = new HashSet<IConfigBase>();
                foreach (var tagObject in linkedTags)
                {
                    var parentModule = tagObject.GetParentModule();
                    if (parentModule != null)
                        tagConfigObjList.Add(parentModule.GetConfigObject());
                }

                // serialize cpus 
                foreach (var configObj in tagConfigObjList)
                {
                    // A module that owns tags but is not among the target CPUs is skipped.
                    if (targetCpus.Contains(configObj))
                    {
                        this.m_RootNode.AddConfiguredCpu(configObj, opcServer, linkedTags, cBlob);
                        // Removing the CPU here is what keeps it out of the AddCpu loop below, so
                        // no CPU is added twice.
                        targetCpus.Remove(configObj);
                    }
                }
            }
            foreach (IConfigBase item in targetCpus)
            {
                this.m_RootNode.AddCpu(item, opcServer);
            }
        }

        /// <summary>
        /// Both counts are zero unless the RootNode exists, in which case the tree supplies them.
        /// </summary>
        internal void GetHAActivatedCount(out int haActivatedCountS7, out int haActivatedCountS7Opt)
        {
            haActivatedCountS7 = 0;
            haActivatedCountS7Opt = 0;
            if (m_RootNode != null)
            {
                m_RootNode.GetHAActivatedCount(out haActivatedCountS7, out haActivatedCountS7Opt);
            }
        }

        /// <summary>
        /// Serializes the symbol tree into a new temporary file and returns that file's path. When
        /// the setting holds an existing directory (or "1", meaning the temp folder), a copy is
        /// also placed under the project and device log folder.
        /// </summary>
        private String WriteSymbolInfoToFile(IMethodData data)
        {

            // The version attribute defaults to 0 when absent and is handed to the tree serializer
            // as is.
            UInt32 Version = data.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PcOpcSdb3127Version", new AttributeAccessCode(), 0u);
            string file = GeneralUtilities.GetTempFileName(Path.GetTempPath(), SymbolInfoTempFileName, SymbolInfoTempFileExtn);   // the file to which the stream is opened is returned 
            // FileMode.Create truncates any existing file of that name.
            FileStream symbolInfo = File.Open(file, FileMode.Create);

            this.m_RootNode.SerializeSymbolInfoTree(symbolInfo, Version);

            symbolInfo.Close();

            var coreobj = data.ConfigObject.CoreObject;
            String destPath = null;
            SettingsServiceUtilities.TryGetSettingValue(coreobj, "Basics/SystemData/LogPathSystemDataLogging", ref destPath);

            if (!String.IsNullOrEmpty(destPath))
            {
                // A value of "1" selects the system temp folder as the log root.
                if (destPath.Equals(SOne, StringComparison.Ordinal))
                    destPath = Path.GetTempPath();

                if (Directory.Exists(destPath))
                {
                    // Example: a root of C:\Logs with project P and device D gives
                    // C:\Logs\HwConfiguration\DOWN\_OPC\P\D\ as the copy folder.
                    destPath += SLogRootPath;

                    var project = coreobj.GetProject();
                    destPath = string.Format(CultureInfo.InvariantCulture, SLogRootFormat, destPath, project.GetName(), data.ConfigObject.GetDevice().GetName());

                    try
                    {
                        var dirPath = Path.GetDirectoryName(destPath + SSymFileName);
                        if (!String.IsNullOrWhiteSpace(dirPath))
                        {
                            Directory.CreateDirectory(dirPath);
                        }

                        // A failed copy is ignored by the catch clauses below, so logging never
                        // stops the download; the temporary file is still returned.
                        File.Copy(file, destPath + SSymFileName, true);
                    }
                    catch (UnauthorizedAccessException) { }
                    catch (PathTooLongException) { }
                    catch (DirectoryNotFoundException) { }
                    catch (FileNotFoundException) { }
                    catch (IOException) { }
                    catch (NotSupportedException) { }
                }
            }
            return (file);
        }

        /// <summary>
        /// Works like WriteSymbolInfoToFile but for the type-info tree. After the copy it also has
        /// the RootNode dump its details into the same log folder.
        /// </summary>
        private String WriteTypeInfoToFile(IMethodData data)
        {
            var version = data.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PcOpcSdb3159Version", new AttributeAccessCode(), 0u);
            string file = GeneralUtilities.GetTempFileName(Path.GetTempPath(), TypeInfoTempFileName, TypeInfoTempFileExtn);   // the file to which the stream is opened is returned
            FileStream typeInfoFile = File.Open(file, FileMode.Create);

            // The version is narrowed to 16 bits, so values above 65535 lose their high bits.
            this.m_RootNode.SerializeTypeInfoTree(typeInfoFile, (UInt16)version);

            typeInfoFile.Close();

            var coreobj = data.ConfigObject.CoreObject;
            String destPath = null;
            SettingsServiceUtilities.TryGetSettingValue(coreobj, "Basics/SystemData/LogPathSystemDataLogging", ref destPath);

            if (!String.IsNullOrEmpty(destPath))
            {
                if (destPath.Equals("1", StringComparison.Ordinal))
                    destPath = Path.GetTempPath();
                if (Directory.Exists(destPath))
                {
                    destPath += SLogRootPath;

                    var project = coreobj.GetProject();
                    destPath = string.Format(CultureInfo.InvariantCulture, SLogRootFormat, destPath, project.GetName(), data.ConfigObject.GetDevice().GetName());
                    
                    try
                    {
                        var dirPath = Path.GetDirectoryName(destPath + STypeInfoFileName);
                        if (!string.IsNullOrWhiteSpace(dirPath))
                        {
                            Directory.CreateDirectory(dirPath);
                        }

                        File.Copy(file, destPath + STypeInfoFileName, true);
                        // Runs only after a successful copy, because an exception in the copy
                        // skips it.
                        m_RootNode.DumpDetails(destPath);
                    }
                    catch (UnauthorizedAccessException) { }
                    catch (PathTooLongException) { }
                    catch (DirectoryNotFoundException) { }
                    catch (FileNotFoundException) { }
                    catch (IOException) { }
                    catch (NotSupportedException) { }
                }
            }
            return (file);
        }

        /// <summary>
        /// Reads one tag record, turns it into settings when it differs from the default values,
        /// and then recurses into its child records. Every field is read in a fixed order whether
        /// or not the record is kept, so the shared read position stays aligned.
        /// </summary>
        private void TagDataDeserialize(Byte[] bytes, IConfigObject cpuConfObj)
        {

            string tagObject = string.Empty;
            int iLRecordID = 0;
            string connectionName = string.Empty;
            byte abVisible = 0;
            byte abTagAttribute = 0;
            int iTagAttribute = 0;
            short addValue = 0;
            byte arrayLimits = 0;
            Int32 recordId = 0;
            int connectionIndex = 0, paraOne = 0, paraTwo = 0, paraThree = 0;
            string euMin = string.Empty;
            double euminimum;
            string euMax = string.Empty;
            double eumaximum;
            int occurrence = 0;

            UtilityClass.DeserializeCArchiveString(ref tagObject, bytes);
            UtilityClass.DeserializeCArchiveInt32(ref iLRecordID, bytes);
            UtilityClass.DeserializeCArchiveString(ref connectionName, bytes);
            UtilityClass.DeserializeCArchiveByte(ref abVisible, bytes); //visible
            UtilityClass.DeserializeCArchiveByte(ref abTagAttribute, bytes);// access rights
            UtilityClass.DeserializeCArchiveInt32(ref iTagAttribute, bytes);
            UtilityClass.DeserializeCArchiveInt16(ref addValue, bytes);
            UtilityClass.DeserializeCArchiveByte(ref arrayLimits, bytes);
            UtilityClass.DeserializeCArchiveInt32(ref recordId, bytes);
            UtilityClass.DeserializeCArchiveInt32(ref connectionIndex, bytes);
            UtilityClass.DeserializeCArchiveInt32(ref paraOne, bytes);
            UtilityClass.DeserializeCArchiveInt32(ref paraTwo, bytes);
            UtilityClass.DeserializeCArchiveInt32(ref paraThree, bytes);
            UtilityClass.DeserializeCArchiveStringAsArray(ref euMin, bytes);

            // EU limits are stored as text; a value that fails to parse becomes 0.
            var cnfEnus = CultureInfo.CreateSpecificCulture(SEnglishCulture);
            if (!double.TryParse(euMin, NumberStyles.Float, cnfEnus, out euminimum))
                euminimum = 0;

            UtilityClass.DeserializeCArchiveStringAsArray(ref euMax, bytes);
            if (!double.TryParse(euMax, NumberStyles.Float, cnfEnus, out eumaximum))
                eumaximum = 0;

            // Read only to move past it; the value is not used.
            UtilityClass.DeserializeCArchiveCount(ref occurrence, bytes);

            // A record is kept only when its CPU is known and it differs from the defaults, which
            // are visible 1, connection 0, access 2 and EU limits of 0. For example, paraOne 1,
            // paraTwo 0, paraThree 2 with both limits 0 is skipped.
            if (cpuConfObj != null && (paraOne != 1 || paraThree != 2 || paraTwo != 0 || euminimum != 0.0f || eumaximum != 0.0f))
            {
                // A fresh object per accepted record keeps settings already stored in the
                // dictionary from being overwritten.
                m_TagDetails = new NewOpcTagSettings();
                ITagService tagservice =  cpuConfObj.ConfigObject.GetTagService();
                byte[] dbIdentifier = new byte[1];

                // GetTagDetails returns the top-level tag object and sets dbIdentifier to the
                // matched member's relative identifier; a one-part name leaves the one-byte
                // placeholder.
                ICoreObject tagObj = this.GetTagDetails(tagObject, cpuConfObj.ConfigObject, tagservice, ref dbIdentifier);

                m_TagDetails.Visible = Convert.ToBoolean(paraOne);
                m_TagDetails.TagAccessRights = (AccessRights)paraThree;
                m_TagDetails.IndexOfConnection = paraTwo;
                m_TagDetails.EuLo = euminimum;
                m_TagDetails.EuHi = eumaximum;
                m_TagDetails.CommonObjectIdentifier = dbIdentifier;

                if (m_ListOfTags == null)
                {
                    m_ListOfTags = new List<ICoreObject>();
                }

                if (m_TagSettingsDictionary == null)
                {
                    m_TagSettingsDictionary = new Dictionary<ICoreObject, List<NewOpcTagSettings>>();
                }

                if (tagObj != null)
                {
                    if (!m_ListOfTags.Contains(tagObj))
                        m_ListOfTags.Add(tagObj);
                    m_TagDetails.IndexIntoFixedIndexCollection = m_ListOfTags.IndexOf(tagObj);

                    // Only the first accepted record per tag is stored; later records for the same
                    // tag are dropped.
                    if (!m_TagSettingsDictionary.ContainsKey(tagObj))
                    {
                        AddTagSettings(tagObj, m_TagDetails);
                    }
                }
            }

            //Recursive call
            Int32 count = 0;
            // The child count follows the record itself, and each child is parsed with the same
            // CPU, depth first.
            UtilityClass.DeserializeCArchiveInt32(ref count, bytes);
            for (Int32 count1 = 0; count1 < count; count1++)
            {
                TagDataDeserialize(bytes, cpuConfObj);
            }
        }

        /// <summary>
        /// Returns the server's S7 connections as reported by the connection service, or null when
        /// the service or the type info cannot be loaded.
        /// </summary>
        private IConfigObjectCollection GetAllOpcS7Connections()
        {
            var cnnservice = m_WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Connections.Block.Base.ConnectionService") as IConnService;
            if (cnnservice == null)
                return null;
            var connInfoS7 = cnnservice.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(SS7ConnectionPoint, new DlcVersion(-1, -1, -1, -1));
            if (connInfoS7 == null)
                return null;
            return cnnservice.ConnLinkModel.GetConnsFromCpu(this.m_OpcServer, connInfoS7);
        }

        /// <summary>
        /// Finds the server connection whose ConnNameVirtual equals the given name and returns its
        /// remote end as a configuration object, or null when nothing matches.
        /// </summary>
        private IConfigObject GetCpuCfgObjFromConName(string conName)
        {
            var configObjs = GetAllOpcS7Connections();
            if (configObjs == null)
                return (null);

            var cnnservice = m_WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Connections.Block.Base.ConnectionService") as IConnService;
            if (cnnservice == null)
                return null;

            AttributeAccessCode acode = new AttributeAccessCode();
            foreach (IConfigObject configObj in configObjs)
            {
                if (configObj.AttributeAccess.GetAnyAttribute<string>("ConnNameVirtual", acode.GetNew(), string.Empty) == conName)
                {
                    // The remote target is cast without a check, so a non-IConfigObject target
                    // would throw here.
                    return (IConfigObject)cnnservice.ConnLinkModel.GetRemoteTarget(configObj);
                }
            }
            return (null);
        }

        /* Get mapping of indexes of connections listed in 'OpcTags.Att' and indexes of
         * all connections listed in HW Config in StepOPC*/

        private Dictionary<int, int> GetConIdToConIndexMap(List<string> conNames)
        {
            // Rebuilds m_ListOfConnections from the device and returns null when it is empty.
            // Otherwise the map gives each position in conNames the position of the first
            // connection with that ConnNameVirtual.
            GetAllS7Connections();
            if (m_ListOfConnections == null || m_ListOfConnections.Count <= 0)
                return null;

            AttributeAccessCode acode = new AttributeAccessCode();
            Dictionary<int, int> map = new Dictionary<int, int>();
            // Example: names ["A","B"] with connections [B-conn, A-conn] map 0→1 and 1→0; a name
            // with no match gets no entry.
            for (int IdOfName = 0; IdOfName < conNames.Count; IdOfName++)
            {
                foreach (var obj in m_ListOfConnections)
                {
                    if (OpcServer.HwcnBasicsFacade.GetConfigObject(obj).AttributeAccess.GetAnyAttribute<string>("ConnNameVirtual", acode.GetNew(), string.Empty) == conNames[IdOfName])
                    {
                        // IdOfName is visited once, so Add never meets a duplicate key.
                        map.Add(IdOfName, m_ListOfConnections.IndexOf(obj));
                        break;
                    }
                }
            }
            return map;
        }

        /// <summary>
        /// Resolves a dotted tag name on a CPU. The first part must equal a controller target tag's
        /// name. A one-part name returns that tag. For longer names, the member whose rebuilt path
        /// equals the full name sets dbIdentifier. In both cases the returned object is the
        /// top-level tag. A null CPU, an unknown first part or an unmatched path gives null.
        /// </summary>
        private ICoreObject GetTagDetails(String fullTagName, IConfigObject cpuConfObj, ITagService tagService, ref byte[] dbIdentifier)
        {
            if (cpuConfObj == null)
                return null;

            var cpu = cpuConfObj.ConfigObject;
            ICoreObject symbolinfo = null;

            //Split the tagname.
            var tagnames = fullTagName.Split('.');
            if (tagnames.Length == 0)
                throw new ArgumentException("Provided path is invalid");

            // Get target tags.
            foreach (var item in tagService.FindControllerTargetTags(cpu.CoreObject))
            {
                // Names are compared with exact, case-sensitive equality, and the first match is
                // used.
                if (item.Name == tagnames[0])
                {
                    symbolinfo = item.CoreObject;
                    break;
                }
            }

            // Got the tag object, now iterate through other names.
            if (symbolinfo != null)
            {
                if (tagnames.Length == 1)
                    return symbolinfo;

                // Get all db member tags.
                List<StructureItemWrapper> memberTags = new List<StructureItemWrapper>();
                // Collects every nested member, depth first.
                GetSubTags(new StructureItemWrapper(symbolinfo), ref memberTags);

                // Compare and fetch the tag.
                foreach (var item in memberTags)
                {
                    // Try to skip the Array
                    if (!item.Name.EndsWith("]", StringComparison.Ordinal))
                    {
                        StringBuilder tagBuilder = new StringBuilder();
                        tagBuilder.Append(item.Name);
                        // Array element levels (names ending in "]") are left out of the path. For
                        // example, member x under element [0] of array a in tag T rebuilds as
                        // T.a.x.
                        for (var itemParent = item.Parent; itemParent != null; itemParent = itemParent.Parent)
                        {
                            // avoid adding the array type.
                            if (!itemParent.Name.EndsWith("]", StringComparison.Ordinal))
                            {
                                tagBuilder.Insert(0, ".");
                                tagBuilder.Insert(0, itemParent.Name);
                            }
                        }

                        // Path comparison is exact and ordinal, so a difference in case or spacing
                        // fails to match.
                        if (tagBuilder.ToString() == fullTagName)
                        {
                            // The identifier is the member's id relative to the top-level tag.
                            dbIdentifier = item.GetRelativeCommonObjectIdStrong(symbolinfo);
                            return symbolinfo;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Adds all descendants in pre-order (each node before its children); a null start adds
        /// nothing.
        /// </summary>
        private void GetSubTags(StructureItemWrapper dbMemberTag, ref List<StructureItemWrapper> memberTagsCollection)
        {
            if (dbMemberTag != null)
            {
                foreach (var innerTag in dbMemberTag.Children)
                {
                    memberTagsCollection.Add(innerTag);
                    GetSubTags(innerTag, ref memberTagsCollection);
                }
            }
        }

        /// <summary>
        /// Writes the settings dictionary into a blob: the version string, the total number of
        /// settings, then each setting's fields in a fixed order. The buffer size is computed first
        /// from the same fields. Returns null when the dictionary is null or empty.
        /// </summary>
        private CoreBlob SerializeTagSettings(String versionNo)
        {
            int blobSize = 0;
            if (m_TagSettingsDictionary != null && m_TagSettingsDictionary.Count > 0)
            {
                // calculate blob size
                // version string and tag settings count
                blobSize = 23;

                var coreObjList = m_TagSettingsDictionary.Keys;
                // The total is written before the records, so it has to cover every list in the
                // dictionary.
                int totalTagSettingsCount = 0;
                foreach (var key in coreObjList)
                {
                    var settingList = m_TagSettingsDictionary[key];
                    totalTagSettingsCount += settingList.Count;
                    // Each setting takes 29 fixed bytes plus a 4-byte identifier length plus the
                    // identifier itself. With a 1-byte identifier that is 34 bytes, so two such
                    // settings give 23 + 68 = 91.
                    foreach (var item in settingList)
                    {
                        // add the sizes
                        blobSize += sizeof(Byte)                                  /* Visible */
                        + sizeof(Int32)                                           /* accessrights */
                        + sizeof(Int32)                                           /* connection index */
                        + sizeof(double)                                          /* eu low */
                        + sizeof(double)                                          /* eu hi */
                        + sizeof(Int32);                                          /* index into fixed index collection */

                        //the length of the common object identifier is serialized too,
                        //so we need to add the length to the blob size as well
                        blobSize += sizeof(Int32); /* and the length of the common object id is also submitted */

                        // CommonObjectIdentifier must not be null, as its length is used both here
                        // and when writing.
                        byte[] commonObjectIdentifier = item.CommonObjectIdentifier;
                        blobSize += commonObjectIdentifier.Length;
                    }
                }

                BlobCreator blobCreator = new BlobCreator(blobSize);

                // serialize the data
                // versionNo
                blobCreator.SerializeString(versionNo);
                blobCreator.SerializeInt(totalTagSettingsCount);
                // The tag settings dictionary.
                foreach (var coreObj in coreObjList)
                {
                    // The write loop walks the same keys and lists as the size loop, so the buffer
                    // size matches what is written.
                    foreach (var item in m_TagSettingsDictionary[coreObj])
                    {
                        // Field order must stay in step with the size sum above and with whatever
                        // reads this blob back.
                        blobCreator.SerializeBool(item.Visible);
                        blobCreator.SerializeInt((Int32)item.TagAccessRights);
                        blobCreator.SerializeInt(item.IndexOfConnection);
                        blobCreator.SerializeDouble(item.EuLo);
                        blobCreator.SerializeDouble(item.EuHi);
                        blobCreator.SerializeInt(item.IndexIntoFixedIndexCollection);
                        byte[] commonObjectIdentifier = item.CommonObjectIdentifier;
                        // The length prefix lets a reader know how many identifier bytes follow.
                        blobCreator.SerializeInt(commonObjectIdentifier.Length);
                        blobCreator.SerializeByteArray(commonObjectIdentifier);
                    }
                }
                return blobCreator.ToBlob();
            }
            return null;
        }
        #endregion
    }
}
