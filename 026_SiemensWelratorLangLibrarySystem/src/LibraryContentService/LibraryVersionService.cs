using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.ProgramInfoBL;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    /// <summary>
    /// Keeps, per controller target, which versions of the system libraries and of their elements the program uses (loaded
    /// as "Siemens.Simatic.PlcLanguages.BlockLogic.LibraryVersionService"). The choices are stored in the target's program
    /// information, in three documents:
    /// the library versions      &lt;LibraryVersions&gt;&lt;Library LibGuid=".." DisplayVersion="V2.1" SwitchMinor="false" Undertaken=".."/&gt;,
    /// the element versions      &lt;ElementVersions&gt;&lt;LibElement LibGuid=".." TypeGuid=".."&gt;&lt;Version LibVersion="V2.1" VersionGuid=".." DisplayVersion=".." Undertaken=".."/&gt;,
    /// the last used versions    &lt;LibraryElementVersions&gt;&lt;Element TypeGuid=".." VersionGuid=".."/&gt;.
    /// The versions the libraries offer come from the library content (LCS resource manager).
    /// </summary>
    internal sealed class LibraryVersionService : DlcBase, ILibraryVersionServiceInternal, ILibraryVersionChangesEvent
    {
        private const string s_LcsResourceManagerId = "Siemens.Simatic.PlcLanguages.BlockLogic.LCSResourceManager";
        private const string s_ProgramInformationDataFactoryId = "BlockLogic.ProgramInformationDataFactory";

        private LcsResourceManager m_LcsResourceManager;
        private readonly Dictionary<ICoreObject, DateTime> m_LastChangeTimes = new Dictionary<ICoreObject, DateTime>();

        public event EventHandler<LVSStorageChangedEventArgs> StorageChangedEvent;

        public event EventHandler<LibraryVersionChangesEventArgs> LibraryVersionChangesEvent;

        /// <summary>
        /// The library content: which libraries, types and versions are installed.
        /// </summary>
        public LcsResourceManager LCSResourceManager
        {
            get { return m_LcsResourceManager ?? (m_LcsResourceManager = DlcManager.Load(s_LcsResourceManagerId) as LcsResourceManager); }
        }

        public PEDictionary<PlcLibElementVersionId, List<InternalElementNode>> VersionGuidDerivesToVersionTypeGuidHt
        {
            get { return LCSResourceManager.VersionGuidDerivesToVersionTypeGuidHt; }
        }

        #region Storage documents

        /// <summary>An empty element version document.</summary>
        public static XmlDocument InitializeElementTaskCardSettings()
        {
            return CreateDocument("ElementVersions");
        }

        /// <summary>An empty library version document.</summary>
        public static XmlDocument GetInitialLibraryTaskCardSettingsNode()
        {
            return CreateDocument("LibraryVersions");
        }

        /// <summary>An empty document of the last used element versions.</summary>
        public static XmlDocument InitializeLibraryElementVersionStorage()
        {
            return CreateDocument("LibraryElementVersions");
        }

        private static XmlDocument CreateDocument(string rootName)
        {
            var document = new XmlDocument();
            document.AppendChild(document.CreateElement(rootName));
            return document;
        }

        /// <summary>
        /// Versions are stored only for targets that have program information (offline targets of a project).
        /// </summary>
        public bool VersionStorageIsAllowed(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                return false;
            }
            var factory = DlcManager.Load(s_ProgramInformationDataFactoryId, false) as IProgramInformationDataFactory;
            return factory != null && factory.ProgramInformationDataIsAvailable(controllerTarget);
        }

        /// <summary>
        /// The program information of the target; null where versions may not be stored.
        /// </summary>
        public ProgramInformationDataBL GetProgramInformationDataBLIfAllowed(ICoreObject controllerTarget)
        {
            return VersionStorageIsAllowed(controllerTarget) ? ProgramInformation.GetProgramInformationDataBL(controllerTarget) as ProgramInformationDataBL : null;
        }

        public XmlDocument GetElementTaskCardSettings(ICoreObject controllerTarget, out ProgramInformationDataBL programInformation)
        {
            programInformation = GetProgramInformationDataBLIfAllowed(controllerTarget);
            return programInformation?.ElementTaskCardSettingsCurrent ?? InitializeElementTaskCardSettings();
        }

        public XmlDocument GetLibraryTaskCardSettings(ICoreObject controllerTarget, out ProgramInformationDataBL programInformation)
        {
            programInformation = GetProgramInformationDataBLIfAllowed(controllerTarget);
            return programInformation?.LibraryTaskCardSettings ?? GetInitialLibraryTaskCardSettingsNode();
        }

        public XmlDocument GetLibraryElementVersionStorage(ICoreObject controllerTarget, out ProgramInformationDataBL programInformation)
        {
            programInformation = GetProgramInformationDataBLIfAllowed(controllerTarget);
            return programInformation?.LibraryTaskCardSettingsCurrent ?? InitializeLibraryElementVersionStorage();
        }

        /// <summary>
        /// Forgets every stored version of the target.
        /// </summary>
        public void ResetVersionsOnControllerTarget(ICoreObject controllerTarget)
        {
            var programInformation = GetProgramInformationDataBLIfAllowed(controllerTarget);
            if (programInformation == null)
            {
                return;
            }
            programInformation.ElementTaskCardSettingsCurrent = InitializeElementTaskCardSettings();
            programInformation.LibraryTaskCardSettings = GetInitialLibraryTaskCardSettingsNode();
            programInformation.LibraryTaskCardSettingsCurrent = InitializeLibraryElementVersionStorage();
            OnStorageChanged(controllerTarget, StorageChangedKind.LIBRARY, null);
        }

        #endregion

        #region Library versions

        public void StoreLibDisplayVersionForLibGuid(ICoreObject controllerTarget, Guid libGuid, string displayVersion, bool immediateFlush)
        {
            StoreLibDisplayVersion(controllerTarget, libGuid, displayVersion, false);
        }

        /// <summary>
        /// Stores the latest installed version of the library unless a version is stored already; gives the version
        /// stored then (null where versions may not be stored).
        /// </summary>
        public string StoreLibDisplayVersionForLibGuidIfNothingIsStoredYet(ICoreObject controllerTarget, Guid libGuid, bool undertakeVersion, bool immediateFlush)
        {
            if (!VersionStorageIsAllowed(controllerTarget))
            {
                return null;
            }
            XmlElement libraryNode = GetLibraryNode(GetLibraryTaskCardSettings(controllerTarget, out _), libGuid);
            if (libraryNode != null)
            {
                return libraryNode.GetAttribute("DisplayVersion");
            }
            LCSResourceManager.LibGuidLatestDisplayVersionHt.TryGetValue(libGuid, out string latestVersion);
            if (latestVersion != null)
            {
                StoreLibDisplayVersion(controllerTarget, libGuid, latestVersion, undertakeVersion);
            }
            return latestVersion;
        }

        private void StoreLibDisplayVersion(ICoreObject controllerTarget, Guid libGuid, string displayVersion, bool undertaken)
        {
            XmlDocument document = GetLibraryTaskCardSettings(controllerTarget, out var programInformation);
            if (programInformation == null)
            {
                return;
            }
            XmlElement libraryNode = GetLibraryNode(document, libGuid);
            if (libraryNode == null)
            {
                libraryNode = document.CreateElement("Library");
                libraryNode.SetAttribute("LibGuid", FormatGuid(libGuid));
                document.DocumentElement.AppendChild(libraryNode);
            }
            libraryNode.SetAttribute("DisplayVersion", displayVersion);
            LCSResourceManager.LibGuidSwitchMinorHt.TryGetValue(libGuid, out bool switchMinor);
            libraryNode.SetAttribute("SwitchMinor", XmlConvert.ToString(switchMinor));
            libraryNode.SetAttribute("Undertaken", XmlConvert.ToString(undertaken));
            programInformation.LibraryTaskCardSettings = document;
            OnStorageChanged(controllerTarget, StorageChangedKind.LIBRARY, new List<Guid> { libGuid });
        }

        private static XmlElement GetLibraryNode(XmlDocument document, Guid libGuid)
        {
            return document.SelectSingleNode("//LibraryVersions/Library[@LibGuid='" + FormatGuid(libGuid) + "']") as XmlElement;
        }

        public DateTime GetLastLibraryVersionChangeTime(ICoreObject controllerTarget)
        {
            return controllerTarget != null && m_LastChangeTimes.TryGetValue(controllerTarget, out DateTime time) ? time : DateTime.MinValue;
        }

        /// <summary>
        /// The library version the target uses: the stored one, else the latest installed; "***" for a library that is
        /// not installed.
        /// </summary>
        public string GetVisualizationLibDisplayVersionByLibGuid(ICoreObject controllerTarget, Guid libGuid)
        {
            XmlElement libraryNode = GetLibraryNode(GetLibraryTaskCardSettings(controllerTarget, out _), libGuid);
            if (libraryNode != null)
            {
                return libraryNode.GetAttribute("DisplayVersion");
            }
            return LCSResourceManager.LibGuidLatestDisplayVersionHt.TryGetValue(libGuid, out string latestVersion) ? latestVersion : "***";
        }

        /// <summary>
        /// The library version of the type's library the target uses; null for a type the libraries do not hold.
        /// </summary>
        public string GetLibVersion(Guid typeGuid, ICoreObject controllerTarget)
        {
            if (!TryGetTypeInfo(LCSDefines.GetLibraryPLCFamily(controllerTarget), typeGuid, out var typeInfo))
            {
                return null;
            }
            string libVersion = GetVisualizationLibDisplayVersionByLibGuid(controllerTarget, typeInfo.LibGuid);
            return libVersion == "***" ? null : libVersion;
        }

        /// <summary>
        /// The installed versions of the library, e.g. "V2.0", "V2.1".
        /// </summary>
        public string[] GetInstalledLibraryVersions(Guid libGuid)
        {
            if (!LCSResourceManager.LibGuidHtMajorVersionMinorVersionHt.TryGetValue(libGuid, out var majorMinorVersions))
            {
                return new string[0];
            }
            return majorMinorVersions.OrderBy(major => major.Key)
                .SelectMany(major => major.Value.OrderBy(minor => minor).Select(minor => "V" + major.Key.ToString(CultureInfo.InvariantCulture) + "." + minor.ToString(CultureInfo.InvariantCulture)))
                .ToArray();
        }

        /// <summary>
        /// The installed versions of the library the target may use: all of them.
        /// </summary>
        public string[] GetApplicableLibraryVersions(Guid libGuid, ICoreObject controllerTarget)
        {
            return GetInstalledLibraryVersions(libGuid);
        }

        #endregion

        #region Element versions

        public bool TryGetTypeInfo(string plcFamily, Guid typeGuid, out LcsResourceManager.TypeInfoContainer typeInfo)
        {
            return LCSResourceManager.TryGetTypeInfo(plcFamily, typeGuid, out typeInfo);
        }

        public LcsResourceManager.TypeInfoContainer GetTypeInfo(Guid typeGuid, string plcFamily)
        {
            return LCSResourceManager.GetTypeInfo(plcFamily, typeGuid);
        }

        /// <summary>
        /// The XPath of an element's version node for a library version; where the library's minor versions switch, any
        /// minor version of the major one matches.
        /// </summary>
        public static string GetLibElementVersionString(string majorVersion, string minorVersion, bool switchMinor)
        {
            return switchMinor
                ? "Version[starts-with(@LibVersion, '" + majorVersion + ".')]"
                : "Version[@LibVersion='" + majorVersion + "." + minorVersion + "']";
        }

        /// <summary>
        /// True when the element is in the library version: created in it, used in it, or (where the minor versions
        /// switch) created in or used by its major version.
        /// </summary>
        public static bool CheckIfElementVersionIsAvailable(bool switchMinor, string libDisplayVersion, string createdByLibVersion, IList<string> usingByLibVersionList, IList<string> usingByLibMajorVersionList)
        {
            if (libDisplayVersion == createdByLibVersion || (usingByLibVersionList != null && usingByLibVersionList.Contains(libDisplayVersion)))
            {
                return true;
            }
            if (!switchMinor || libDisplayVersion == null)
            {
                return false;
            }
            string majorVersion = libDisplayVersion.Split('.')[0];
            return (createdByLibVersion != null && createdByLibVersion.Split('.')[0] == majorVersion)
                || (usingByLibMajorVersionList != null && usingByLibMajorVersionList.Contains(majorVersion));
        }

        /// <summary>
        /// The element's stored version node for the library version (the stored one where null is given); null where
        /// there is none.
        /// </summary>
        public XmlElement GetStoredElementVersionNode(ICoreObject controllerTarget, string typeGuid, string libDisplayVersion, XmlDocument elementSettings)
        {
            XmlDocument document = elementSettings ?? GetElementTaskCardSettings(controllerTarget, out _);
            var elementNode = document.SelectSingleNode("//ElementVersions/LibElement[@TypeGuid='" + typeGuid.ToUpperInvariant() + "']") as XmlElement;
            if (elementNode == null)
            {
                return null;
            }
            if (libDisplayVersion == null)
            {
                XmlElement libraryNode = GetLibraryNode(GetLibraryTaskCardSettings(controllerTarget, out _), new Guid(elementNode.GetAttribute("LibGuid")));
                if (libraryNode == null)
                {
                    return elementNode.SelectSingleNode("Version") as XmlElement;
                }
                libDisplayVersion = libraryNode.GetAttribute("DisplayVersion");
            }
            string[] version = libDisplayVersion.TrimEnd('*').Split('.');
            bool switchMinor = XmlConvert.ToBoolean(GetLibraryNode(GetLibraryTaskCardSettings(controllerTarget, out _), new Guid(elementNode.GetAttribute("LibGuid")))?.GetAttribute("SwitchMinor") ?? "false");
            return elementNode.SelectSingleNode(GetLibElementVersionString(version[0], version.Length > 1 ? version[1] : "0", switchMinor)) as XmlElement;
        }

        public string GetStoredElementVersionGuidByTypeGuid(ICoreObject controllerTarget, Guid typeGuid)
        {
            XmlElement versionNode = GetStoredElementVersionNode(controllerTarget, FormatGuid(typeGuid), null, null);
            return versionNode?.GetAttribute("VersionGuid");
        }

        public string GetStoredElementDisplayVersionByTypeGuid(ICoreObject controllerTarget, Guid typeGuid)
        {
            XmlElement versionNode = GetStoredElementVersionNode(controllerTarget, FormatGuid(typeGuid), null, null);
            return versionNode?.GetAttribute("DisplayVersion");
        }

        /// <summary>
        /// The last used version node of the element; null where none is kept.
        /// </summary>
        public XmlElement GetStoredLibraryElementVersionNode(ICoreObject controllerTarget, string typeGuid, XmlDocument storage)
        {
            XmlDocument document = storage ?? GetLibraryElementVersionStorage(controllerTarget, out _);
            return document.SelectSingleNode("//LibraryElementVersions/Element[@TypeGuid='" + typeGuid.ToUpperInvariant() + "']") as XmlElement;
        }

        public string GetStoredLibraryElementVersionInternal(ICoreObject controllerTarget, Guid typeGuid, XmlDocument storage)
        {
            return GetStoredLibraryElementVersionNode(controllerTarget, FormatGuid(typeGuid), storage)?.GetAttribute("VersionGuid");
        }

        /// <summary>
        /// The element version the target uses in the library version: the stored one, else the latest one of the
        /// element that the library version holds.
        /// </summary>
        public string GetVisualizationElementVersionGuidByTypeGuid(ICoreObject controllerTarget, Guid typeGuid, string libDisplayVersion)
        {
            XmlElement versionNode = GetStoredElementVersionNode(controllerTarget, FormatGuid(typeGuid), libDisplayVersion, null);
            return versionNode != null ? versionNode.GetAttribute("VersionGuid") : GetLatestElementVersionGuidByTypeGuid(controllerTarget, typeGuid, libDisplayVersion);
        }

        public string GetVisualizationElementDisplayVersionByTypeGuid(ICoreObject controllerTarget, Guid typeGuid, string libDisplayVersion)
        {
            string versionGuid = GetVisualizationElementVersionGuidByTypeGuid(controllerTarget, typeGuid, libDisplayVersion);
            if (versionGuid == null || !TryGetTypeInfo(LCSDefines.GetLibraryPLCFamily(controllerTarget), typeGuid, out var typeInfo))
            {
                return null;
            }
            return typeInfo.VersionGuidDisplayVersionHt.TryGetValue(new Guid(versionGuid), out string displayVersion) ? displayVersion : null;
        }

        /// <summary>
        /// The highest element version that is in the library version; null where none is.
        /// </summary>
        public string GetLatestElementVersionGuidByTypeGuid(ICoreObject controllerTarget, Guid typeGuid, string libDisplayVersion)
        {
            string plcFamily = LCSDefines.GetLibraryPLCFamily(controllerTarget);
            if (!TryGetTypeInfo(plcFamily, typeGuid, out var typeInfo))
            {
                return null;
            }
            Guid latest = typeInfo.VersionGuidDisplayVersionHt
                .Where(entry => LCSResourceManager.CheckIfElementIsAvailableInLibVersion(plcFamily, typeGuid, entry.Key, libDisplayVersion))
                .OrderBy(entry => entry.Value, new LibVersionComparer())
                .Select(entry => entry.Key)
                .LastOrDefault();
            return latest == Guid.Empty ? null : FormatGuid(latest);
        }

        public bool StoreElementVersionGuidForTypeGuid(ICoreObject controllerTarget, Guid typeGuid, Guid versionGuid, bool immediateFlush)
        {
            return StoreElementVersionGuidForTypeGuid(controllerTarget, typeGuid, versionGuid, false, false, immediateFlush);
        }

        /// <summary>
        /// Stores the element version for the library version the target uses (and keeps it as the last used one).
        /// </summary>
        public bool StoreElementVersionGuidForTypeGuid(ICoreObject controllerTarget, Guid typeGuid, Guid versionGuid, bool onlyIfNeeded, bool undertakeVersion, bool immediateFlush)
        {
            string plcFamily = LCSDefines.GetLibraryPLCFamily(controllerTarget);
            XmlDocument document = GetElementTaskCardSettings(controllerTarget, out var programInformation);
            if (programInformation == null || !TryGetTypeInfo(plcFamily, typeGuid, out var typeInfo))
            {
                return false;
            }
            string libVersion = GetVisualizationLibDisplayVersionByLibGuid(controllerTarget, typeInfo.LibGuid).TrimEnd('*');
            XmlElement versionNode = GetStoredElementVersionNode(controllerTarget, FormatGuid(typeGuid), libVersion, document);
            if (onlyIfNeeded && versionNode != null && versionNode.GetAttribute("VersionGuid") == FormatGuid(versionGuid))
            {
                return true;
            }
            if (versionNode == null)
            {
                var elementNode = document.SelectSingleNode("//ElementVersions/LibElement[@TypeGuid='" + FormatGuid(typeGuid) + "']") as XmlElement;
                if (elementNode == null)
                {
                    elementNode = document.CreateElement("LibElement");
                    elementNode.SetAttribute("LibGuid", FormatGuid(typeInfo.LibGuid));
                    elementNode.SetAttribute("TypeGuid", FormatGuid(typeGuid));
                    document.DocumentElement.AppendChild(elementNode);
                }
                versionNode = document.CreateElement("Version");
                versionNode.SetAttribute("LibVersion", libVersion);
                elementNode.AppendChild(versionNode);
            }
            versionNode.SetAttribute("VersionGuid", FormatGuid(versionGuid));
            typeInfo.VersionGuidDisplayVersionHt.TryGetValue(versionGuid, out string displayVersion);
            versionNode.SetAttribute("DisplayVersion", displayVersion ?? string.Empty);
            versionNode.SetAttribute("Undertaken", XmlConvert.ToString(undertakeVersion));
            programInformation.ElementTaskCardSettingsCurrent = document;
            StoreLastUsedElementVersion(controllerTarget, typeGuid, versionGuid);
            OnStorageChanged(controllerTarget, StorageChangedKind.ELEMENT, new List<Guid> { typeGuid });
            return true;
        }

        public bool StoreElementVersionGuidForTypeGuidOnlyNeeded(ICoreObject controllerTarget, Guid typeGuid, Guid versionGuid, bool immediateFlush)
        {
            return StoreElementVersionGuidForTypeGuid(controllerTarget, typeGuid, versionGuid, true, false, immediateFlush);
        }

        /// <summary>
        /// Stores the element version that has the display version in the library.
        /// </summary>
        public void StoreElementDisplayVersionForTypeGuid(ICoreObject controllerTarget, Guid typeGuid, string displayVersion, bool immediateFlush)
        {
            if (TryGetTypeInfo(LCSDefines.GetLibraryPLCFamily(controllerTarget), typeGuid, out var typeInfo)
                && typeInfo.DisplayVersionVersionGuidHt.TryGetValue(displayVersion, out Guid versionGuid))
            {
                StoreElementVersionGuidForTypeGuid(controllerTarget, typeGuid, versionGuid, immediateFlush);
            }
        }

        /// <summary>
        /// Stores the element version in the documents of one search instead of the target's: the library version the
        /// target uses (where the library settings hold none yet), the element's version under it and the last used
        /// version. wasInsert tells that a version node was added, hadVersionStorage that one stood already;
        /// isStandardTypeHandling takes on isStandardType.
        /// </summary>
        public void StoreElement(ICoreObject controllerTarget, Guid typeGuid, Guid versionGuid, XmlDocument libSettings, XmlDocument lastUsedStorage,
            XmlDocument elementSettings, ref bool wasInsert, ref bool isStandardTypeHandling, ref bool hadVersionStorage, bool isStandardType,
            bool undertakeVersion, string plcFamily)
        {
            if (!TryGetTypeInfo(plcFamily, typeGuid, out var typeInfo))
            {
                return;
            }
            isStandardTypeHandling = isStandardType;
            XmlElement libraryNode = GetLibraryNode(libSettings, typeInfo.LibGuid);
            if (libraryNode == null)
            {
                libraryNode = libSettings.CreateElement("Library");
                libraryNode.SetAttribute("LibGuid", FormatGuid(typeInfo.LibGuid));
                libraryNode.SetAttribute("DisplayVersion", GetVisualizationLibDisplayVersionByLibGuid(controllerTarget, typeInfo.LibGuid).TrimEnd('*'));
                libraryNode.SetAttribute("Undertaken", XmlConvert.ToString(undertakeVersion));
                libSettings.DocumentElement.AppendChild(libraryNode);
            }
            string libVersion = libraryNode.GetAttribute("DisplayVersion");
            XmlElement versionNode = GetStoredElementVersionNode(controllerTarget, FormatGuid(typeGuid), libVersion, elementSettings);
            hadVersionStorage = versionNode != null;
            if (versionNode == null)
            {
                var elementNode = elementSettings.SelectSingleNode("//ElementVersions/LibElement[@TypeGuid='" + FormatGuid(typeGuid) + "']") as XmlElement;
                if (elementNode == null)
                {
                    elementNode = elementSettings.CreateElement("LibElement");
                    elementNode.SetAttribute("LibGuid", FormatGuid(typeInfo.LibGuid));
                    elementNode.SetAttribute("TypeGuid", FormatGuid(typeGuid));
                    elementSettings.DocumentElement.AppendChild(elementNode);
                }
                versionNode = elementSettings.CreateElement("Version");
                versionNode.SetAttribute("LibVersion", libVersion);
                elementNode.AppendChild(versionNode);
                wasInsert = true;
            }
            versionNode.SetAttribute("VersionGuid", FormatGuid(versionGuid));
            typeInfo.VersionGuidDisplayVersionHt.TryGetValue(versionGuid, out string displayVersion);
            versionNode.SetAttribute("DisplayVersion", displayVersion ?? string.Empty);
            versionNode.SetAttribute("Undertaken", XmlConvert.ToString(undertakeVersion));
            XmlElement lastUsedNode = GetStoredLibraryElementVersionNode(controllerTarget, FormatGuid(typeGuid), lastUsedStorage);
            if (lastUsedNode == null)
            {
                lastUsedNode = lastUsedStorage.CreateElement("Element");
                lastUsedNode.SetAttribute("TypeGuid", FormatGuid(typeGuid));
                lastUsedStorage.DocumentElement.AppendChild(lastUsedNode);
            }
            lastUsedNode.SetAttribute("VersionGuid", FormatGuid(versionGuid));
        }

        private void StoreLastUsedElementVersion(ICoreObject controllerTarget, Guid typeGuid, Guid versionGuid)
        {
            XmlDocument storage = GetLibraryElementVersionStorage(controllerTarget, out var programInformation);
            if (programInformation == null)
            {
                return;
            }
            XmlElement elementNode = GetStoredLibraryElementVersionNode(controllerTarget, FormatGuid(typeGuid), storage);
            if (elementNode == null)
            {
                elementNode = storage.CreateElement("Element");
                elementNode.SetAttribute("TypeGuid", FormatGuid(typeGuid));
                storage.DocumentElement.AppendChild(elementNode);
            }
            elementNode.SetAttribute("VersionGuid", FormatGuid(versionGuid));
            programInformation.LibraryTaskCardSettingsCurrent = storage;
        }

        #endregion

        #region Versions of one search

        // The search for the library element parts a program uses (PLCLibraryService.FindLibraryElementParts) decides
        // the versions in documents of its own; these read those documents first and the target's storage after.

        /// <summary>
        /// The library version of the type's library: the one the library settings hold, else the one the target uses;
        /// null for a type the libraries do not hold.
        /// </summary>
        public string GetLibVersionInternal(Guid typeGuid, ICoreObject controllerTarget, XmlDocument libSettings)
        {
            if (!TryGetTypeInfo(LCSDefines.GetLibraryPLCFamily(controllerTarget), typeGuid, out var typeInfo))
            {
                return null;
            }
            XmlElement libraryNode = libSettings == null ? null : GetLibraryNode(libSettings, typeInfo.LibGuid);
            return libraryNode != null ? libraryNode.GetAttribute("DisplayVersion") : GetLibVersion(typeGuid, controllerTarget);
        }

        /// <summary>
        /// The element version in the library version: the one the element settings hold, else the one the target uses.
        /// </summary>
        public string GetVisualizationElementVersionGuidByTypeGuidInternal(ICoreObject controllerTarget, Guid typeGuid, string libDisplayVersion, XmlDocument libSettings, XmlDocument elementSettings)
        {
            XmlElement versionNode = elementSettings == null ? null : GetStoredElementVersionNode(controllerTarget, FormatGuid(typeGuid), libDisplayVersion, elementSettings);
            return versionNode != null ? versionNode.GetAttribute("VersionGuid") : GetVisualizationElementVersionGuidByTypeGuid(controllerTarget, typeGuid, libDisplayVersion);
        }

        /// <summary>
        /// Of the versions of the type, the one with the highest display version; Guid.Empty where the family's
        /// libraries hold none of them.
        /// </summary>
        public Guid GetLatestVersionGuid(string plcFamily, Guid typeGuid, IEnumerable<Guid> versionGuids)
        {
            if (!TryGetTypeInfo(plcFamily, typeGuid, out var typeInfo))
            {
                return Guid.Empty;
            }
            return versionGuids.Where(versionGuid => typeInfo.VersionGuidDisplayVersionHt.ContainsKey(versionGuid))
                .OrderBy(versionGuid => typeInfo.VersionGuidDisplayVersionHt[versionGuid], new LibVersionComparer())
                .LastOrDefault();
        }

        /// <summary>
        /// The versions to store with the types' versions: each of them and, type by type, the versions they derive from.
        /// </summary>
        public PEDictionary<Guid, HashSet<Guid>> DetermineElementsForUndertakeStorage(string plcFamily, IDictionary<Guid, Guid> typeVersions)
        {
            var typeKeyedVersions = new PEDictionary<Guid, HashSet<Guid>>();
            var types = new HashSet<Guid>();
            foreach (KeyValuePair<Guid, Guid> typeVersion in typeVersions)
            {
                DetermineElementsForUndertakeStorageInternal(plcFamily, typeVersion.Key, typeVersion.Value, types, typeKeyedVersions);
            }
            return typeKeyedVersions;
        }

        /// <summary>
        /// Adds the version under its type and goes on with the versions it derives from that the family's libraries
        /// hold; a type already in the types is taken once, with the version it was reached with first.
        /// </summary>
        public void DetermineElementsForUndertakeStorageInternal(string plcFamily, Guid typeGuid, Guid versionGuid, HashSet<Guid> types, IDictionary<Guid, HashSet<Guid>> typeKeyedVersions)
        {
            if (!types.Add(typeGuid))
            {
                return;
            }
            typeKeyedVersions[typeGuid] = new HashSet<Guid> { versionGuid };
            if (!LCSResourceManager.VersionGuidCommonLibInfoInternalElementNodeHt.TryGetValue(versionGuid, out InternalElementNode elementNode)
                || elementNode.DerivedFromVersionTypeGuidHt == null)
            {
                return;
            }
            foreach (KeyValuePair<Guid, Guid> derivedFrom in elementNode.DerivedFromVersionTypeGuidHt)
            {
                if (TryGetTypeInfo(plcFamily, derivedFrom.Value, out _))
                {
                    DetermineElementsForUndertakeStorageInternal(plcFamily, derivedFrom.Value, derivedFrom.Key, types, typeKeyedVersions);
                }
            }
        }

        #endregion

        #region Conflicts

        /// <summary>
        /// True when another version of the type is stored for the target already.
        /// </summary>
        public bool IsVersionConflicting(Guid typeGuid, Guid versionGuid, ICoreObject controllerTarget)
        {
            string storedVersionGuid = GetStoredElementVersionGuidByTypeGuid(controllerTarget, typeGuid);
            return storedVersionGuid != null && storedVersionGuid != FormatGuid(versionGuid);
        }

        /// <summary>
        /// True when the version derives from a version of another type whose active version is a different one.
        /// </summary>
        public bool CheckForConflicts(string plcFamily, Guid typeGuid, Guid versionGuid, IDictionary<Guid, Guid> activeElementVersions)
        {
            foreach (var derivesFrom in VersionGuidDerivesToVersionTypeGuidHt)
            {
                foreach (InternalElementNode derivingElement in derivesFrom.Value)
                {
                    if (derivingElement.TypeGuid == typeGuid && derivingElement.VersionGuid.Guid == versionGuid)
                    {
                        Guid parentVersionGuid = derivesFrom.Key.Guid;
                        foreach (var activeVersion in activeElementVersions)
                        {
                            if (activeVersion.Key != typeGuid
                                && TryGetTypeInfo(plcFamily, activeVersion.Key, out var parentTypeInfo)
                                && parentTypeInfo.VersionGuidDisplayVersionHt.ContainsKey(parentVersionGuid)
                                && activeVersion.Value != parentVersionGuid)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Names, one a line, the elements of the targets the service stored versions for whose stored version is not the
        /// latest one their library version holds.
        /// </summary>
        public string CheckDependantElementsForNewElementVersions()
        {
            var names = new List<string>();
            foreach (ICoreObject controllerTarget in m_LastChangeTimes.Keys)
            {
                string plcFamily = LCSDefines.GetLibraryPLCFamily(controllerTarget);
                foreach (XmlElement elementNode in GetElementTaskCardSettings(controllerTarget, out _).SelectNodes("//ElementVersions/LibElement"))
                {
                    var typeGuid = new Guid(elementNode.GetAttribute("TypeGuid"));
                    string libVersion = GetLibVersion(typeGuid, controllerTarget);
                    string stored = GetStoredElementVersionGuidByTypeGuid(controllerTarget, typeGuid);
                    string latest = libVersion == null ? null : GetLatestElementVersionGuidByTypeGuid(controllerTarget, typeGuid, libVersion);
                    if (stored != null && latest != null && stored != latest && TryGetTypeInfo(plcFamily, typeGuid, out var typeInfo))
                    {
                        names.Add(typeInfo.TypeName);
                    }
                }
            }
            return string.Join(Environment.NewLine, names);
        }

        #endregion

        private void OnStorageChanged(ICoreObject controllerTarget, StorageChangedKind kind, List<Guid> guids)
        {
            m_LastChangeTimes[controllerTarget] = DateTime.UtcNow;
            StorageChangedEvent?.Invoke(this, new LVSStorageChangedEventArgs(controllerTarget, kind, guids, true));
        }

        private static string FormatGuid(Guid guid)
        {
            return guid.ToString().ToUpperInvariant();
        }
    }
}
