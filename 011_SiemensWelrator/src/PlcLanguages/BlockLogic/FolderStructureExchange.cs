using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Class that supports the export and the import of the folder structure that is used
    /// to organize blocks and UDTs in a controller project.
    /// </summary>
    public sealed class FolderStructureExchange : DlcBase, IFolderStructureExchange, IDisposable, IFolderStructureExchangeInternal
    {
        #region Constants
        /// <summary>
        /// Prefix bound to s_NameSpace in every XmlNamespaceManager created here; all XPath queries
        /// use it, so loaded documents must put their elements in that namespace or every section
        /// lookup returns null.
        /// </summary>
        private const string s_FSENameSpace = "FSE";
        private const string s_FolderStructure = "FOLDERSTRUCTURE";
        private const string s_NavigatorAttribute = "Navigator";
        private const string s_NameAttribute = "Name";
        private const string s_ClientkeyAttribute = "Clientkey";
        /// <summary>
        /// Namespace URI given to every element this class creates.
        /// </summary>
        private const string s_NameSpace = "http://www.vendor.example/automation/2010/IECPL";
        private const string s_ElementName = "Element";
        /// <summary>
        /// Joins the parts of a unit client key on export and splits them again on import, so a
        /// part that itself contains a '.' would come back as two parts.
        /// </summary>
        private const char s_SeparatorChar = '.';
        // Must not be localized
        private const string s_ProgramBlocksFolder = "ProgramBlocksFolder";
        // Must not be localized
        private const string s_ControllerDataTypeFolder = "ControllerDataTypeFolder";
        // Must not be localized
        private const string s_WatchtablesFolder = "WatchtablesFolder";
        /// <summary>
        /// Key for the tag-table root folder in the dictionaries passed in, and the folder looked
        /// up in each software unit.
        /// </summary>
        private const string s_TagTableFolders = "ControllerTagsFolder";
        // Must not be localized
        private const string s_ProjectLibTypesFolder = "LibraryTypeSystemFolder";
        // Must not be localized
        private const string s_ProjectLibMasterCopyFolder = "LibraryMasterCopySystemFolder";
        // Must not be localized
        private const string s_SoftwareUnitsFolder = "ProgramUnitsFolder";
        // Must not be localized
        private const string s_Block = "Block";
        // Must not be localized
        private const string s_Datatype = "Datatype";
        // Must not be localized
        private const string s_Watchtable = "WatchForceTable";
        // Must not be localized
        private const string s_TagTable = "TagTable";
        // Must not be localized
        private const string s_ProjectLibTypes = "ProjectLibraryTypes";
        // Must not be localized
        private const string s_ProjectLibMasterCopies = "ProjectLibraryMasterCopies";
        // Must not be localized
        private const string s_Unit = "Unit";
        #endregion Constants
        /// <summary>
        /// Outer key is a root folder name such as ProgramBlocksFolder; inner map goes from object
        /// name to navigator (folder path, prefixed with the unit name for a non-default unit).
        /// Filled by RegenerateFolderStructureForRootFolder, read by GetFolderCoreObject and
        /// GetLastPartOfPath.
        /// </summary>
        private readonly PEDictionary<string, IDictionary<string, string>> m_DictionaryOfParentFolderNameAndNavigator =
                                                     new PEDictionary<string, IDictionary<string, string>>();
        /// <summary>
        /// Project library object name to its unprefixed folder path, kept apart from the per-root
        /// map and read by GetFolderCoreObjectFromProjLib.
        /// </summary>
        private readonly PEDictionary<string, string> m_DictionaryOfNameAndNavigator_ProjectLib =
                                                     new PEDictionary<string, string>();
        /// <summary>
        /// Folder paths and object paths of the root folder currently being processed, keyed by
        /// backslash-separated path relative to that root; object keys wrap the name in double
        /// quotes, which keeps them distinct from folder keys.
        /// </summary>
        private FolderStructureObjectContainer m_DictionaryOfExistingObjects = new FolderStructureObjectContainer();
        /// <summary>
        /// Navigator to the folder core object resolved or created for it on import; both lookup
        /// methods finish here.
        /// </summary>
        private readonly PEDictionary<string, ICoreObject> m_DictionaryOfNavigatorAndFolderObject =
                                                                new PEDictionary<string, ICoreObject>();
        /// <summary>
        /// Root objects already walked by CreateFolderStructure, so a root is discovered only once
        /// per Initialize.
        /// </summary>
        private List<ICoreObject> m_DiscoverForCoreObjectDone = new List<ICoreObject>();
        /// <summary>
        /// Filled in groups of three by ImportFolderStructure (name, later folder, first folder)
        /// and drained by FetchDuplicateTypeNames.
        /// </summary>
        private readonly List<string> m_DuplicateTypeNameInfos = new List<string>();
        /// <summary>
        /// Cached by GetFolderService from the first object it is asked about.
        /// </summary>
        private IFolderService m_FolderService;
        private SecureXmlDocument m_MyXmlDoc;
        private XmlElement m_Root;
        /// <summary>
        /// Current Block, Datatype and TagTable section nodes; AppendRequiredElement and
        /// SetXmlNodesToCurrentContext repoint them, so they refer either to the top level or to
        /// one unit.
        /// </summary>
        private XmlNode m_Block;
        private XmlNode m_Datatype;
        private XmlNode m_WatchForceTable;
        private XmlNode m_Tagtable;
        private XmlNode m_ProjectLibTypes;
        /// <summary>
        /// Target file that DestroyXml saves an in-memory document to; null or empty means no file
        /// is written.
        /// </summary>
        private string m_XmlFilePath;
        private XmlNamespaceManager m_Nsmg;
        private bool m_IsDisposed;
        #region IFolderStructureExchange Members
        // Specific string is needed when compiling the exported files
        private static string s_FolderStructureFileName = "FolderStructure.xml";
        /// <summary>
        /// Create the XML document with the folder structure from the DOM objects.
        /// </summary>
        public void ExportFolderStructureToXml(string saveFolderName, IDictionary<string, ICoreObject> objectsToExport)
        {
            // The path becomes saveFolderName combined with FolderStructure.xml; a null object
            // name exports every object.
            CreateExportXml(saveFolderName);

            ExportFolderStructureOfObjectsToXml(objectsToExport, null);

            // Saves the new document to the path set above, since it has no BaseURI, then drops
            // it.
            DestroyXml();
        }

        /// <summary>
        /// In-memory variant: the caller receives the live document, and objectNameToExport
        /// restricts the non-folder entries to objects with that exact name.
        /// </summary>
        public XmlDocument ExportFolderStructureToXml(IDictionary<string, ICoreObject> objectsToExport, string objectNameToExport)
        {
            CreateExportXml(string.Empty);
            // CreateExportXml set a path from the empty folder name; clearing it stops DestroyXml
            // (called by Dispose) from writing the document to a file.
            m_XmlFilePath = null;
            ExportFolderStructureOfObjectsToXml(objectsToExport, objectNameToExport);
            return m_MyXmlDoc;
        }

        private void ExportFolderStructureOfObjectsToXml(IDictionary<string, ICoreObject> objectsToExport, string objectNameToExport)
        {
            // Only the keys copied by GetObjectsToExport are written at the top level; software
            // units are handled below with their own sections.
            ExportObjectsPathToXml(GetObjectsToExport(objectsToExport), objectNameToExport);

            if (objectsToExport.TryGetValue(s_SoftwareUnitsFolder, out var programUnitsFolder))
            {
                ExportObjectsOfSoftwareUnitsFolder(programUnitsFolder, objectNameToExport);
            }
        }

        private void ExportObjectsOfSoftwareUnitsFolder(ICoreObject softwareUnitsFolder, string objectNameToExport)
        {
            // The unit service is resolved from the target of the units folder; without one no
            // Unit elements are written.
            var unitService = CoreFacade.GetUnitService<ISplSwUnitManager>(softwareUnitsFolder.GetTarget());
            if (unitService == null)
            {
                return;
            }

            // export all units
            foreach (ISplSwUnit unit in unitService.GetUnits(true))
            {
                // Add unit node with attributes "Name" and "Clientkey" to the xml root
                CreateUnitElement(unit);

                // CreateUnitElement has just pointed m_Block, m_Datatype and m_Tagtable at this
                // unit's new sections, so these writes land inside the unit element and not at the
                // top level.
                var programBlocks = unit.LookupSystemfolder(s_ProgramBlocksFolder);
                WriteNodeInternal(programBlocks, s_ProgramBlocksFolder, objectNameToExport);

                var controllerDataTypes = unit.LookupSystemfolder(s_ControllerDataTypeFolder);
                WriteNodeInternal(controllerDataTypes, s_ControllerDataTypeFolder, objectNameToExport);

                var controllerTags = unit.LookupSystemfolder(s_TagTableFolders);
                WriteNodeInternal(controllerTags, s_TagTableFolders, objectNameToExport);
            }
        }

        /// <summary>
        /// Adds unit with attributes "Name" and "Clientkey", and required elements to the xml root (m_Root).
        /// </summary>
        private void CreateUnitElement(ISplSwUnit unit)
        {
            XmlElement unitNode = XmlDoc.CreateElement(s_Unit, s_NameSpace);

            XmlAttribute attribute = XmlDoc.CreateAttribute(s_NameAttribute);
            attribute.Value = unit.Name;
            unitNode.Attributes.Append(attribute);

            XmlAttribute attribute2 = XmlDoc.CreateAttribute(s_ClientkeyAttribute);
            // Example: a client key of {"A","B"} is stored as "A.B" and split back into two parts
            // by RegenerateFolderStructureForSoftwareUnitsFolder.
            attribute2.Value = unit.ClientKey.Join(s_SeparatorChar.ToString());
            unitNode.Attributes.Append(attribute2);

            m_Root.AppendChild(unitNode);
            // Adds Block, Datatype and TagTable under the unit (no watch table) and repoints the
            // section fields to them; after the loop the fields still refer to the last unit's
            // nodes.
            AppendRequiredElement(unitNode, false);
        }

        /// <summary>
        /// Two-step lookup: folder type to name-to-navigator map, then navigator to folder object.
        /// Returns null when either step misses, and answers only after RegenerateFolderStructure
        /// has filled both dictionaries.
        /// </summary>
        public ICoreObject GetFolderCoreObject(string foldertype, string objectName)
        {
            // An empty string is rejected the same way as null.
            if (string.IsNullOrEmpty(objectName))
            {
                throw new ArgumentNullException("objectName");
            }
            if (string.IsNullOrEmpty(foldertype))
            {
                throw new ArgumentNullException("foldertype");
            }

            ICoreObject folderCoreObject = null;
            string navigator;
            if (m_DictionaryOfParentFolderNameAndNavigator.ContainsKey(foldertype)
                && m_DictionaryOfParentFolderNameAndNavigator[foldertype].TryGetValue(objectName, out navigator))
            {
                m_DictionaryOfNavigatorAndFolderObject.TryGetValue(navigator, out folderCoreObject);
            }

            return folderCoreObject;
        }

        private string GetLastPartOfPath(string coreObjectName, string parentFolderName)
        {
            if (string.IsNullOrEmpty(coreObjectName))
            {
                throw new ArgumentNullException("coreObjectName");
            }
            string lastPathPart = string.Empty;

            if (m_DictionaryOfParentFolderNameAndNavigator.ContainsKey(parentFolderName)
                && m_DictionaryOfParentFolderNameAndNavigator[parentFolderName].ContainsKey(coreObjectName))
            {
                var path = m_DictionaryOfParentFolderNameAndNavigator[parentFolderName][coreObjectName];
                // Takes the text after the last backslash; e.g. "ProgramBlocksFolder\Motors" gives
                // "Motors", and a path without a backslash is returned whole because LastIndexOf
                // gives -1 and the start becomes 0.
                lastPathPart = path.Substring(Math.Max(0, path.LastIndexOf('\\') + 1));
            }

            // Empty when the object was not recorded under that root folder.
            return lastPathPart;
        }

        /// <summary>
        /// True when the parent folder's Subtype differs from its Name, or when the Subtype equals
        /// the last segment of the path recorded for the object. Only the ProgramBlocksFolder map
        /// is consulted.
        /// </summary>
        public Boolean DetermineIfImportedToTheRightFolder(string objectName, ICoreObject parentFolder, out string lastPartOfPath)
        {
            if (string.IsNullOrEmpty(objectName))
            {
                throw new ArgumentNullException("objectName");
            }
            if (parentFolder == null)
            {
                throw new ArgumentNullException("parentFolder");
            }
            if (!parentFolder.IsTypeOf(typeof(FolderData)))
            {
                throw new ArgumentException("The coreObject is not a folder", "parentFolder");
            }
            var result = false;
            // Example: a recorded path ending in "Motors" makes lastPartOfPath "Motors"; a parent
            // whose Subtype and Name are both "X" then yields false, because neither condition
            // holds.
            lastPartOfPath = this.GetLastPartOfPath(objectName, FolderStructureExchange.s_ProgramBlocksFolder);
            var currentFolderAttributes = parentFolder.GetCoreAttributes();
            // check if current Block folder is the same as folder in ZIP
            if ((currentFolderAttributes.Subtype != currentFolderAttributes.Name) ||
                (currentFolderAttributes.Subtype == lastPartOfPath))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Get the coreObject of the project library folder specified by objectName
        /// </summary>
        /// <param name="objectName">name of object</param>
        /// <returns>coreObject of folder in project library</returns>
        public ICoreObject GetFolderCoreObjectFromProjLib(string objectName)
        {
            if (string.IsNullOrEmpty(objectName))
            {
                throw new ArgumentNullException("objectName");
            }

            ICoreObject folderCoreObject = null;
            string navigator;
            // The stored value is the folder path itself, which
            // RegenerateFolderStructureForRootFolder also used as the navigator key, so the second
            // lookup finds the folder it resolved.
            if (m_DictionaryOfNameAndNavigator_ProjectLib.TryGetValue(objectName, out navigator))
            {
                m_DictionaryOfNavigatorAndFolderObject.TryGetValue(navigator, out folderCoreObject);
            }

            return folderCoreObject;
        }

        /// <summary>
        /// Needs a prior successful Initialize, because the section nodes it reads come from the
        /// loaded document. Root folders are processed in a fixed order (blocks, watch tables, data
        /// types, optional project library types, then units), and each one extends the lookup
        /// dictionaries.
        /// </summary>
        public void RegenerateFolderStructure(Dictionary<string, ICoreObject> rootObjects)
        {
            if (rootObjects == null)
            {
                throw new ArgumentNullException("rootObjects");
            }

            // Duplicate information from an earlier run is discarded, so FetchDuplicateTypeNames
            // afterwards reports only this run.
            m_DuplicateTypeNameInfos.Clear();

            RegenerateFolderStructureInternal(rootObjects, s_ProgramBlocksFolder, BlockXmlNode);

            RegenerateFolderStructureInternal(rootObjects, s_WatchtablesFolder, WatchForceTableXmlNode);

            RegenerateFolderStructureInternal(rootObjects, s_ControllerDataTypeFolder, DatatypeXmlNode);

            // The ProjectLibraryTypes section is optional; an export with ExportInvisibleFolders
            // set writes none.
            if (ProjectLibraryTypesXmlNode != null)
            {
                RegenerateFolderStructureInternal(rootObjects, s_ProjectLibTypesFolder, ProjectLibraryTypesXmlNode);
            }

            if (rootObjects.TryGetValue(s_SoftwareUnitsFolder, out var programUnitsFolder))
            {
                RegenerateFolderStructureForSoftwareUnitsFolder(programUnitsFolder);
            }
        }

        private void RegenerateFolderStructureForSoftwareUnitsFolder(ICoreObject softwareUnitsFolder)
        {
            var unitService = CoreFacade.GetUnitService<ISplSwUnitManager>(softwareUnitsFolder.GetTarget());
            if (unitService == null)
            {
                return;
            }

            // Use XPath and namespace manager (m_Nsmg) to search for relevant nodes in the tree.
            var nodesFoundList = m_MyXmlDoc.SelectNodes($"//{s_FSENameSpace}:{s_Unit}", m_Nsmg);
            if (nodesFoundList == null)
            {
                return;
            }

            foreach (XmlNode node in nodesFoundList)
            {
                // Each unit starts with an empty container, so folders discovered for the top
                // level or a previous unit are not reused for this unit.
                m_DictionaryOfExistingObjects.Clear();

                string name = node.Attributes?[s_NameAttribute]?.Value;
                // A Unit element without a Name is skipped entirely.
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                // An existing unit with that name is reused; otherwise a new one is created.
                var unit = unitService.FindUnit(name) ?? unitService.CreateUnit(name, 0, null);

                string clientKey = node.Attributes[s_ClientkeyAttribute]?.Value;
                if (!string.IsNullOrEmpty(clientKey))
                {
                    unit.ClientKey = clientKey.Split(new[] { s_SeparatorChar });
                }

                // Repoints m_Block, m_Datatype and m_Tagtable to this unit's sections. Only blocks
                // and data types are regenerated per unit; the unit's TagTable section is not read
                // here.
                SetXmlNodesToCurrentContext(unit);

                RegenerateFolderStructureForUnit(unit, s_ProgramBlocksFolder, BlockXmlNode);
                RegenerateFolderStructureForUnit(unit, s_ControllerDataTypeFolder, DatatypeXmlNode);
            }
        }

        private void SetXmlNodesToCurrentContext(ISplSwUnit unit = null)
        {
            string unitXPath = $"//{s_FSENameSpace}:";
            if (unit != null && !unit.IsDefaultUnit)
            {
                unitXPath += $"{s_Unit}[@{s_NameAttribute}='{unit.Name}']/{s_FSENameSpace}:";
            }

            m_Block = m_MyXmlDoc.SelectSingleNode(unitXPath + s_Block, m_Nsmg);
            m_Datatype = m_MyXmlDoc.SelectSingleNode(unitXPath + s_Datatype, m_Nsmg);
            // A section missing from the document leaves the field null.
            m_Tagtable = m_MyXmlDoc.SelectSingleNode(unitXPath + s_TagTable, m_Nsmg);
        }

        private void RegenerateFolderStructureForUnit(ISplSwUnit unit, string rootFolderName, XmlNode rootFolderXmlNode)
        {
            var rootFolderCoreObject = unit.LookupSystemfolder(rootFolderName);
            // Passing the unit makes navigators carry the unit name, which keeps identical folder
            // paths in different units apart in m_DictionaryOfNavigatorAndFolderObject.
            RegenerateFolderStructureForRootFolder(rootFolderCoreObject, rootFolderName, rootFolderXmlNode, unit);
        }

        public void Initialize(string filePath)
        {
            // Clears every dictionary and drops any previous document, so an empty path leaves the
            // object uninitialized and without a document.
            Reset();
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            m_MyXmlDoc = new SecureXmlDocument();

            // A missing or malformed file throws here, before IsInitialized is set.
            m_MyXmlDoc.Load(filePath);

            m_Nsmg = new XmlNamespaceManager(m_MyXmlDoc.NameTable);
            m_Nsmg.AddNamespace(s_FSENameSpace, s_NameSpace);

            IsInitialized = true;
            ExportInvisibleFolders = false;
            // Selects the top-level sections so RegenerateFolderStructure starts at document
            // level.
            SetXmlNodesToCurrentContext(null);
        }

        /// <summary>
        /// This method initialize the folder structure and copy the passed folder structure node from another document.
        /// </summary>
        /// <param name="node">It represents the folder structure node.</param>
        public void Initialize(XmlNode node)
        {
            // Same reset as the file overload; a null node leaves the object uninitialized.
            Reset();
            if (node == null)
            {
                return;
            }
            ExportInvisibleFolders = false;

            m_MyXmlDoc = new SecureXmlDocument();

            // ImportNode makes a deep copy owned by the new document, so the source document is
            // not changed by later work.
            XmlNode clonedNode = m_MyXmlDoc.ImportNode(node, true);
            if (clonedNode != null)
            {
                // The new document is empty, so FirstChild is null and InsertBefore appends the
                // copy as the only child.
                m_MyXmlDoc.InsertBefore(clonedNode, m_MyXmlDoc.FirstChild);

                m_Nsmg = new XmlNamespaceManager(m_MyXmlDoc.NameTable);
                m_Nsmg.AddNamespace(s_FSENameSpace, s_NameSpace);

                if (m_MyXmlDoc.DocumentElement != null)
                {
                    // Counts as initialized only when the copy became the document element, i.e.
                    // when an element was passed.
                    IsInitialized = true;
                    SetXmlNodesToCurrentContext(null);
                }
            }
        }

        /// <summary>
        /// Flag that indicate if the file has been initialized.
        /// </summary>
        public Boolean IsInitialized { get; private set; }

        ///<summary>
        /// Controls whether to export folders which are originally hidden in the UI or not.
        ///</summary>
        public Boolean ExportInvisibleFolders { get; set; }
        #endregion IFolderStructureExchange Members

        /// <summary>
        /// Fetch the list of duplicate type names and reset the list
        /// </summary>
        /// <returns>List of duplicate typenames as "FC_1", "block_folder1", "bloc_folder2"</returns>
        public List<string> FetchDuplicateTypeNames()
        {
            // Copies before clearing, so each call returns only the triples gathered since the
            // previous call.
            List<string> duplicateTypeNames = new List<string>(m_DuplicateTypeNameInfos);
            m_DuplicateTypeNameInfos.Clear();
            return duplicateTypeNames;
        }

        /// <summary>
        /// Cleans up to recreate the structures. Invocation of Dispose is mandatory once this object is not needed anymore
        /// </summary>
        public void Dispose()
        {
            if (!m_IsDisposed)
            {
                // These fields are set to null, so calling Initialize after Dispose would throw
                // when Reset clears the container.
                m_DictionaryOfExistingObjects = null;
                m_DiscoverForCoreObjectDone = null;
                m_FolderService = null;

                // Saves the current document before dropping it: back to its own file when it was
                // loaded from one, or to the export path when one is set.
                DestroyXml();

                m_IsDisposed = true;
            }
        }

        private XmlDocument XmlDoc => m_MyXmlDoc;

        private XmlNode BlockXmlNode => m_Block;

        private XmlNode DatatypeXmlNode => m_Datatype;

        /// <summary>
        /// The watch-table and project library nodes are looked up by XPath on every access and
        /// always give the first match in the document, unlike the cached Block, Datatype and
        /// TagTable fields that follow the current unit.
        /// </summary>
        private XmlNode WatchForceTableXmlNode => XmlDoc.SelectSingleNode($"//{s_FSENameSpace}:{s_Watchtable}", m_Nsmg);

        private XmlNode TagTableXmlNode => m_Tagtable;

        private XmlNode ProjectLibraryTypesXmlNode => XmlDoc.SelectSingleNode($"//{s_FSENameSpace}:{s_ProjectLibTypes}", m_Nsmg);

        private XmlNode ProjectLibraryMasterCopiesXmlNode => XmlDoc.SelectSingleNode($"//{s_FSENameSpace}:{s_ProjectLibMasterCopies}", m_Nsmg);

        /// <summary>
        /// Create the XML document that receives the exported folder structure.
        /// </summary>
        /// <param name="folderName">Folder in which the XML file is saved.</param>
        /// <returns>The created XML document</returns>
        private SecureXmlDocument CreateExportXml(string folderName)
        {
            // With an empty folder name Path.Combine yields just the file name.
            m_XmlFilePath = Path.Combine(folderName, s_FolderStructureFileName);
            m_MyXmlDoc = new SecureXmlDocument();

            m_Nsmg = new XmlNamespaceManager(m_MyXmlDoc.NameTable);
            m_Nsmg.AddNamespace(s_FSENameSpace, s_NameSpace);

            XmlDeclaration declaration = m_MyXmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            m_Root = m_MyXmlDoc.CreateElement(s_FolderStructure, s_NameSpace);
            m_MyXmlDoc.AppendChild(m_Root);
            // The declaration is placed ahead of the root, which was appended first.
            m_MyXmlDoc.InsertBefore(declaration, m_Root);

            // Top-level sections come in the order Block, Datatype, WatchForceTable, TagTable;
            // SetXmlNodesToCurrentContext relies on them preceding any Unit element.
            AppendRequiredElement(m_Root, true);

            m_ProjectLibTypes = m_MyXmlDoc.CreateElement(s_ProjectLibTypes, s_NameSpace);
            // When ExportInvisibleFolders is set, the ProjectLibraryTypes element is not attached,
            // so ProjectLibraryTypesXmlNode finds nothing and ExportObjectsPathToXml skips project
            // library types.
            if (!ExportInvisibleFolders)
            {
                m_Root.AppendChild(m_ProjectLibTypes);
            }
            return m_MyXmlDoc;
        }

        /// <summary>
        /// This method allows to append XML elements under root.
        /// </summary>
        /// <param name="appendToElement">Parent element under which required XML nodes will be added.</param>
        /// <param name="appendWatchTable">Controls whether to append watch force tables or not.</param>
        private void AppendRequiredElement(XmlElement appendToElement, Boolean appendWatchTable = true)
        {
            // Each call replaces the cached section nodes, so the most recent caller (root or
            // unit) decides where WriteXmlNode writes.
            m_Block = XmlDoc.CreateElement(s_Block, s_NameSpace);
            appendToElement.AppendChild(m_Block);

            m_Datatype = XmlDoc.CreateElement(s_Datatype, s_NameSpace);
            appendToElement.AppendChild(m_Datatype);

            if (appendWatchTable)
            {
                m_WatchForceTable = XmlDoc.CreateElement(s_Watchtable, s_NameSpace);
                appendToElement.AppendChild(m_WatchForceTable);
            }

            m_Tagtable = XmlDoc.CreateElement(s_TagTable, s_NameSpace);
            appendToElement.AppendChild(m_Tagtable);
        }

        /// <summary>
        /// Create the XML document with the specified objects.
        /// </summary>
        /// <param name="exportCoreObjectDict"></param>
        private void ExportObjectsPathToXml(IDictionary<string, ICoreObject> exportCoreObjectDict, string objectNameToExport)
        {
            WriteNodeInternal(exportCoreObjectDict, s_ProgramBlocksFolder, objectNameToExport);
            WriteNodeInternal(exportCoreObjectDict, s_TagTableFolders, objectNameToExport);
            WriteNodeInternal(exportCoreObjectDict, s_ControllerDataTypeFolder, objectNameToExport);
            WriteNodeInternal(exportCoreObjectDict, s_WatchtablesFolder, objectNameToExport);
            // Mirrors the check in RegenerateFolderStructure: project library types are written
            // only when their section exists.
            if (ProjectLibraryTypesXmlNode != null)
            {
                WriteNodeInternal(exportCoreObjectDict, s_ProjectLibTypesFolder, objectNameToExport);
            }
        }

        private void WriteNodeInternal(IDictionary<string, ICoreObject> exportCoreObjectDict, string foldername, string objectNameToExport)
        {
            // A missing key leaves folder null and nothing is written for that section.
            exportCoreObjectDict.TryGetValue(foldername, out var folder);
            if (folder != null)
            {
                WriteNodeInternal(folder, foldername, objectNameToExport);
            }
        }

        private void WriteNodeInternal(ICoreObject exportObject, string folderName, string objectNameToExport)
        {
            // Clearing first keeps entries of the previously written root folder out of this
            // section.
            m_DictionaryOfExistingObjects.Clear();
            // An empty root name makes keys relative to the system folder, e.g. an object FB1 in
            // subfolder Motors gets the key Motors\"FB1".
            DiscoverObjects(exportObject, string.Empty, true, objectNameToExport);
            WriteXmlNode(folderName);
        }

        /// <summary>
        /// Get the folder services of the DOM object.
        /// </summary>
        /// <param name="coreObject"></param>
        /// <returns>The folder service of the DOM object</returns>
        private IFolderService GetFolderService(ICoreObject coreObject)
        {
            // The service found for the first object is reused for every later object, regardless
            // of which project that object belongs to.
            if (m_FolderService == null)
            {
                m_FolderService = coreObject.DlcLocater().GetCommonService<IFolderService>();
            }
            return m_FolderService;
        }

        /// <summary>
        /// Get the core extension facade to locate the core extension services.
        /// </summary>
        private ICoreExtensionFacade CoreFacade => CoreExtensionFacade.Instance;

        /// <summary>
        /// Turns one section into object-name-to-folder pairs plus a list of folders written
        /// without contents. Every Element child needs both Name and Navigator attributes.
        /// </summary>
        private FolderStructure ImportFolderStructure(XmlNode node, string folderName)
        {
            // Initial folders
            var folderStructure = new FolderStructure
            {
                BlockPath = new PEDictionary<string, string>(),
                EmptyFolders = new List<string>()
            };

            foreach (XmlNode xmlNode in node.ChildNodes)
            {
                if (xmlNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                // Get block name
                var blockName = xmlNode.Attributes[s_NameAttribute].Value;

                // Get sub path part of block
                var subBlockFolder = folderName + @"\" + xmlNode.Attributes[s_NavigatorAttribute].Value;
                // Example: folder name ProgramBlocksFolder and Navigator Motors\"FB1" give
                // ProgramBlocksFolder\Motors\FB1 once the quotes are removed.
                subBlockFolder = subBlockFolder.Replace("\"", "");

                // WriteXmlNode writes folders with an empty Name, so these entries are the folders
                // that had no discovered contents.
                if (string.IsNullOrEmpty(blockName))
                {
                    folderStructure.EmptyFolders.Add(subBlockFolder);
                    continue;
                }

                // Cuts the object name off the path so only its folder remains; for the example
                // above FB1 matches case-insensitively, leaving ProgramBlocksFolder\Motors.
                if (subBlockFolder.ToUpperInvariant().EndsWith(blockName.ToUpperInvariant()))
                {
                    if (subBlockFolder.LastIndexOf(@"\") > -1)
                    {
                        subBlockFolder = subBlockFolder.Substring(0, subBlockFolder.LastIndexOf(@"\"));
                    }
                    else
                    {
                        subBlockFolder = string.Empty;
                    }
                }

                // There could be duplicate blocks
                if (folderStructure.BlockPath.ContainsKey(blockName))
                {
                    // The first folder recorded for a name is kept; the later one is only
                    // reported, as name, later folder, first folder.
                    m_DuplicateTypeNameInfos.Add(blockName);
                    m_DuplicateTypeNameInfos.Add(subBlockFolder);
                    m_DuplicateTypeNameInfos.Add(folderStructure.BlockPath[blockName]);
                }
                else
                {
                    folderStructure.BlockPath.Add(blockName, subBlockFolder);
                }
            }
            return folderStructure;
        }

        /// <summary>
        /// Walks the Children links of rootObject recursively, building paths as parent path plus
        /// backslash plus name. On export it records folders and objects; on import (export false)
        /// it records folders only, so CreateFolderStructure can find existing ones.
        /// </summary>
        private void DiscoverObjects(ICoreObject rootObject, string rootFolderName, bool export, string objectNameToExport)
        {
            using (var objects = rootObject.GetLinkedObjects(CoreObject.Children.Id, GetLinkedObjectsFlags.AllowInvalidDataType))
            {
                foreach (var dsObject in objects)
                {
                    var attributes = dsObject.GetCoreAttributes();
                    if (dsObject.GetObjectType().IsTypeOf(FolderData.FullName))
                    {
                        // Folders that are TRefs are not descended into.
                        if (dsObject.IsTRef)
                        {
                            continue;
                        }

                        // On export a parent that has a subfolder is not empty, so its folder
                        // entry is dropped; only leaf folders survive as folder entries. On import
                        // every folder stays so all paths remain addressable.
                        if (m_DictionaryOfExistingObjects.ContainsFolderKey(rootFolderName) && export)
                        {
                            m_DictionaryOfExistingObjects.RemoveFolder(rootFolderName);
                        }

                        string folderName = rootFolderName + (string.IsNullOrEmpty(rootFolderName) ? "" : @"\") + attributes.Name;
                        // Skips folders already recorded, nameless ones and the excluded types and
                        // subtypes; a skipped folder's subtree is not walked at all.
                        if (m_DictionaryOfExistingObjects.ContainsFolderKey(folderName)
                            || string.IsNullOrEmpty(folderName)
                            || !IsSupportedTypeForImportExport(dsObject)
                            || dsObject.IsTypeOf(IECPLInstructionProxyData.FullName)
                            || dsObject.IsTypeOf(ProgramInformationSourceData.FullName)
                            || dsObject.IsTypeOf("Siemens.Welrator.SystemDiagnosis.Model.TextlistLibraryTypeData")
                            || attributes.Subtype == "CommonDataFolder"
                            || attributes.Subtype == "LibrarySystemTypeSystemFolder"
                            || attributes.Subtype == "LibrarySystemMasterCopySystemFolder")
                        {
                            continue;
                        }

                        m_DictionaryOfExistingObjects.AddFolder(folderName, dsObject);

                        DiscoverObjects(dsObject, folderName, export, objectNameToExport);
                    }
                    else
                    {
                        // On import only folders matter, so objects are ignored.
                        if (!export)
                        {
                            continue;
                        }

                        // The parent folder entry is removed before the filters below run, so a
                        // folder counts as non-empty even when all its objects are then filtered
                        // out.
                        if (m_DictionaryOfExistingObjects.ContainsFolderKey(rootFolderName))
                        {
                            m_DictionaryOfExistingObjects.RemoveFolder(rootFolderName);
                        }

                        // Also applies the optional single-object filter; it affects objects only,
                        // so folders are still walked in search of the named object.
                        if ((string.IsNullOrEmpty(rootFolderName + (string.IsNullOrEmpty(rootFolderName) ? "" : @"\") + attributes.Name)
                             && attributes.Subtype == null)
                            || !IsSupportedTypeForImportExport(dsObject)
                            || dsObject.IsTypeOf(IECPLInstructionProxyData.FullName)
                            || dsObject.IsTypeOf(ProgramInformationSourceData.FullName)
                            || dsObject.IsTypeOf("Siemens.Welrator.SystemDiagnosis.Model.TextlistLibraryTypeData")
                            || attributes.Subtype == "CommonDataFolder"
                            || attributes.Subtype == "LibrarySystemTypeSystemFolder"
                            || attributes.Subtype == "LibrarySystemMasterCopySystemFolder"
                            || (objectNameToExport != null && attributes.Name != objectNameToExport))
                        {
                            continue;
                        }

                        if (IsLibraryTypeData(dsObject))
                        {
                            var libraryTypeInfo = dsObject.GetAttributeSet<ITypeInfo>(false);
                            var typeGuid = "";
                            if (libraryTypeInfo != null)
                            {
                                typeGuid = libraryTypeInfo.TypeGuid.ToString();
                            }
                            // Library types get their type GUID appended after the closing quote,
                            // matching the Name (name plus GUID) that WriteXmlNode writes, so
                            // ImportFolderStructure can still strip the name off the path.
                            m_DictionaryOfExistingObjects.AddObject(rootFolderName + (string.IsNullOrEmpty(rootFolderName) ? "" : @"\") + "\"" + attributes.Name + "\"" + typeGuid, dsObject);
                        }
                        else
                        {
                            // TRef objects are skipped only when the immediate parent is named
                            // WatchtablesFolder.
                            if (rootObject.GetName().Equals(s_WatchtablesFolder) && dsObject.IsTRef)
                            {
                                continue;
                            }
                            m_DictionaryOfExistingObjects.AddObject(rootFolderName + (string.IsNullOrEmpty(rootFolderName) ? "" : @"\") + "\"" + attributes.Name + "\"", dsObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Folders pass this check too, so DiscoverObjects can descend into them.
        /// </summary>
        private bool IsSupportedTypeForImportExport(ICoreObject coreObject)
        {
            return IsBlock(coreObject) || IsTagTable(coreObject) || IsTechnologicalObject(coreObject) || IsUdt(coreObject) ||
                   IsLibraryTypeData(coreObject) || IsMasterCopy(coreObject) || coreObject.IsTypeOf(typeof(VarTableForceData)) ||
                   coreObject.IsTypeOf(typeof(VarTableData)) || coreObject.IsTypeOf(typeof(FolderData));
        }

        /// <summary>
        /// Writes one Element per container entry into the section chosen by folderName: Name is
        /// empty for folders and the object name otherwise, and Navigator is the container key.
        /// </summary>
        private void WriteXmlNode(string folderName)
        {
            foreach (var current in m_DictionaryOfExistingObjects)
            {
                XmlNode node = null;
                switch (folderName)
                {
                    case s_WatchtablesFolder:
                        node = WatchForceTableXmlNode;
                        break;
                    case s_ProgramBlocksFolder:
                        node = BlockXmlNode;
                        break;
                    case s_ControllerDataTypeFolder:
                        node = DatatypeXmlNode;
                        break;
                    case s_TagTableFolders:
                        node = TagTableXmlNode;
                        break;
                    case s_ProjectLibTypesFolder:
                        node = ProjectLibraryTypesXmlNode;
                        break;
                    case s_ProjectLibMasterCopyFolder:
                        node = ProjectLibraryMasterCopiesXmlNode;
                        break;
                }

                XmlNode addNode = XmlDoc.CreateNode(XmlNodeType.Element, s_ElementName, s_NameSpace);

                XmlAttribute attribute = XmlDoc.CreateAttribute(s_NameAttribute);
                // Only library-type objects under the project library types folder get the
                // GUID-suffixed name; every other object gets its plain name.
                if (folderName != s_ProjectLibTypesFolder || !IsLibraryTypeData(current.Value))
                {
                    attribute.Value = current.Value.GetObjectType().IsTypeOf(FolderData.FullName) ? string.Empty : current.Value.GetName();
                }
                else
                {
                    var libraryTypeInfo = current.Value.TryGetAttributeSet<ITypeInfo>();
                    var typeGuid = "";
                    if (libraryTypeInfo != null)
                    {
                        typeGuid = libraryTypeInfo.TypeGuid.ToString();
                    }
                    attribute.Value = current.Value.GetName() + typeGuid;
                }
                addNode.Attributes.Append(attribute);
                node.AppendChild(addNode);

                attribute = XmlDoc.CreateAttribute(s_NavigatorAttribute);
                attribute.Value = current.Key;
                addNode.Attributes.Append(attribute);
                // Appending the same node again only moves it within the same parent, so each
                // entry appears once.
                node.AppendChild(addNode);
            }
        }

        /// <summary>
        /// Walks the path segments from currentFolder, accumulating rootname as the path key.
        /// Existing folders from the container are reused, missing ones are created and recorded,
        /// and the deepest folder reached is returned.
        /// </summary>
        private ICoreObject CreateFolderAndGetCoreObject(string rootname, string[] folderNameList, ICoreObject currentFolder)
        {
            var folderService = GetFolderService(currentFolder);

            foreach (string folderName in folderNameList)
            {
                // Empty segments (from a leading backslash or a double backslash) are skipped, and
                // so is any segment when the current folder cannot hold a new folder; in that case
                // rootname does not advance either.
                if (!string.IsNullOrEmpty(folderName) && folderService.CanCreateFolder(currentFolder))
                {
                    rootname = rootname + (string.IsNullOrEmpty(rootname) ? "" : @"\") + folderName;
                    if (m_DictionaryOfExistingObjects.TryGetFolder(rootname, out var existingFolderCoreObject))
                    {
                        currentFolder = existingFolderCoreObject;
                        continue;
                    }

                    // A first segment that names a reserved system folder is not created; e.g. for
                    // ProgramBlocksFolder\Motors the first segment only sets the key, and Motors
                    // is then looked up as ProgramBlocksFolder\Motors.
                    if (rootname == folderName && !IsNotReservedFolderName(folderName))
                    {
                        rootname = folderName;
                        continue;
                    }

                    // Folder not found in existing object dictionary, create new folder and add to dictionary
                    var newFolder = folderService.CreateFolder(currentFolder);
                    newFolder.SetName(folderName);

                    // Recording the new folder under its full key lets later segments and later
                    // paths reuse it instead of creating a sibling with the same name.
                    m_DictionaryOfExistingObjects.AddFolder(rootname, newFolder);
                    currentFolder = newFolder;
                }
            }
            return currentFolder;
        }

        /// <summary>
        /// The tag-table and software-units folder names are not in this list, so they are created
        /// as ordinary folders when they appear as a first segment.
        /// </summary>
        private static bool IsNotReservedFolderName(string folderName)
        {
            return folderName != s_ProgramBlocksFolder
                && folderName != s_ControllerDataTypeFolder
                && folderName != s_WatchtablesFolder
                && folderName != s_ProjectLibTypesFolder
                && folderName != s_ProjectLibMasterCopyFolder;
        }

        /// <summary>
        /// Copies only five known root folders; tag tables and software units are not copied and
        /// are handled elsewhere.
        /// </summary>
        private static PEDictionary<string, ICoreObject> GetObjectsToExport(IDictionary<string, ICoreObject> objectsToExport)
        {
            PEDictionary<string, ICoreObject> allObjects = new PEDictionary<string, ICoreObject>();

            if (objectsToExport.TryGetValue(s_ProgramBlocksFolder, out var childObject))
            {
                allObjects.Add(s_ProgramBlocksFolder, childObject);
            }

            if (objectsToExport.TryGetValue(s_WatchtablesFolder, out childObject))
            {
                allObjects.Add(s_WatchtablesFolder, childObject);
            }

            if (objectsToExport.TryGetValue(s_ControllerDataTypeFolder, out childObject))
            {
                allObjects.Add(s_ControllerDataTypeFolder, childObject);
            }

            if (objectsToExport.TryGetValue(s_ProjectLibTypesFolder, out childObject))
            {
                allObjects.Add(s_ProjectLibTypesFolder, childObject);
            }

            if (objectsToExport.TryGetValue(s_ProjectLibMasterCopyFolder, out childObject))
            {
                allObjects.Add(s_ProjectLibMasterCopyFolder, childObject);
            }

            return allObjects;
        }

        private void DestroyXml()
        {
            if (m_MyXmlDoc != null)
            {
                // An in-memory document has no BaseURI and is saved to the export path if one was
                // set; the in-memory export overload sets no path.
                if (string.IsNullOrEmpty(m_MyXmlDoc.BaseURI))
                {
                    // BaseURI will be empty for a file created in-memory, thus we need to SaveToFile() ourselves.
                    if (!string.IsNullOrEmpty(m_XmlFilePath))
                    {
                        // Without a path (in-memory export) the document is not written anywhere.
                        m_MyXmlDoc.Save(m_XmlFilePath);
                    }
                }
                else
                {
                    // BaseURI usually looks like 'file:///C:/test/FolderStructure.xml', we have to strip the 'file:///' protocol part.
                    m_MyXmlDoc.Save(m_MyXmlDoc.BaseURI.Substring("file:///".Length));
                }

                m_MyXmlDoc = null;
            }
            m_Block = null;
            m_Datatype = null;
            m_WatchForceTable = null;
            m_Tagtable = null;
            m_XmlFilePath = null;
            m_ProjectLibTypes = null;
        }

        /// <summary>
        /// Resolves a folder path under rootObject, creating what is missing. It trims segments
        /// from the end until it reaches a known folder, then creates the remaining segments below
        /// it; an empty path returns rootObject itself.
        /// </summary>
        private ICoreObject CreateFolderStructure(ICoreObject rootObject, string path, bool autoDiscover)
        {
            if (rootObject == null)
            {
                throw new ArgumentNullException("rootObject");
            }
            var currentFolder = (ICoreObject)null;
            if (string.IsNullOrEmpty(path))
            {
                return rootObject;
            }
            // Import-mode discovery keys folders under the root object's own name, so they line up
            // with the paths ImportFolderStructure builds when that name equals the section's root
            // folder name.
            if (autoDiscover && !m_DiscoverForCoreObjectDone.Contains(rootObject))
            {
                DiscoverObjects(rootObject, rootObject.GetName(), false, null);
                m_DiscoverForCoreObjectDone.Add(rootObject);
            }

            // System block and system data type paths never create folders: the matching existing
            // folder is returned, or rootObject if none is recorded.
            if (path.ToUpperInvariant().StartsWith(@"ProgramBlocksFolder\SystemBlocksFolder".ToUpperInvariant()))
            {
                // No possibility to create sub folder for system block folder. Therefore return the one found.
                // return if exist, otherwiese rootObject
                if (m_DictionaryOfExistingObjects.TryGetFolder(path, out currentFolder))
                {
                    return currentFolder;
                }
                return rootObject;
            }
            else if (path.ToUpperInvariant().StartsWith(@"ControllerDataTypeFolder\SystemDataTypeFolder".ToUpperInvariant()))
            {
                // No possibility to create sub folder for system data type folder. Therefore return the one found.
                // return if exist, otherwiese rootObject
                if (m_DictionaryOfExistingObjects.TryGetFolder(path, out currentFolder))
                {
                    return currentFolder;
                }
                return rootObject;
            }

            // Collapses doubled backslashes before the lookups.
            string existingRootPath = path.Replace(@"\\", @"\");

            if (m_DictionaryOfExistingObjects.ContainsFolderKey(existingRootPath))
            {
                // The path already exist, return it
                if (currentFolder == null)
                {
                    currentFolder = m_DictionaryOfExistingObjects.GetFolder(existingRootPath);
                }
                return currentFolder;
            }

            // Example: with ProgramBlocksFolder\Motors known and the path
            // ProgramBlocksFolder\Motors\Pumps\Small, one trim gives
            // ProgramBlocksFolder\Motors\Pumps, the next gives the known folder, and the loop
            // stops.
            while (currentFolder == null)
            {
                if (m_DictionaryOfExistingObjects.ContainsFolderKey(existingRootPath))
                {
                    currentFolder = m_DictionaryOfExistingObjects.GetFolder(existingRootPath);
                }
                else
                {
                    if (string.IsNullOrEmpty(existingRootPath))
                    {
                        currentFolder = rootObject;
                    }
                    else
                    {
                        // Once no backslash is left and nothing matched, the walk falls back to
                        // the root object.
                        if (existingRootPath.IndexOf(@"\") > -1)
                        {
                            existingRootPath = existingRootPath.Substring(0, existingRootPath.LastIndexOf(@"\"));
                        }
                        else
                        {
                            currentFolder = rootObject;
                        }
                    }
                }
            }
            if (currentFolder != rootObject)
            {
                // Continuing the example, the remainder \Pumps\Small splits into "", Pumps and
                // Small; the empty segment is skipped and the other two are created below Motors.
                currentFolder = CreateFolderAndGetCoreObject(existingRootPath, path.Substring(existingRootPath.Length, path.Length - existingRootPath.Length).Split('\\'), currentFolder);
            }
            else
            {
                // With no known prefix the whole path is created from the root, and a reserved
                // first segment is skipped as a key only.
                currentFolder = CreateFolderAndGetCoreObject(string.Empty, path.Split('\\'), currentFolder);
            }
            return currentFolder;
        }

        /// <summary>
        /// Clears the lookup state filled on import and drops the document without saving it.
        /// </summary>
        private void Reset()
        {
            IsInitialized = false;
            ExportInvisibleFolders = false;
            m_DictionaryOfExistingObjects.Clear();
            m_DiscoverForCoreObjectDone.Clear();
            m_DictionaryOfNavigatorAndFolderObject.Clear();
            m_DictionaryOfNameAndNavigator_ProjectLib.Clear();
            m_DictionaryOfParentFolderNameAndNavigator.Clear();
            m_MyXmlDoc = null;
        }

        private void CreateEmptyFolders(FolderStructure folderStructure, ICoreObject parentFolder)
        {
            // Each empty folder path is created or found in turn, so folders that held nothing on
            // export still appear after import.
            foreach (var subPath in folderStructure.EmptyFolders)
            {
                CreateFolderStructure(parentFolder, subPath, true);
            }
        }

        private void RegenerateFolderStructureInternal(Dictionary<string, ICoreObject> rootObjects, string folderName, XmlNode xmlNode)
        {
            if (rootObjects.TryGetValue(folderName, out var rootObject))
            {
                RegenerateFolderStructureForRootFolder(rootObject, folderName, xmlNode, null);
            }
        }

        /// <summary>
        /// Imports one section into rootFolderCoreObject: empty folders first, then a folder for
        /// each distinct navigator, then the name-to-navigator pairs are merged into the lookup
        /// maps.
        /// </summary>
        private void RegenerateFolderStructureForRootFolder(ICoreObject rootFolderCoreObject, string rootFolderName, XmlNode rootFolderXmlNode, ISplSwUnit rootFolderUnit = null)
        {
            var folderStructure = ImportFolderStructure(rootFolderXmlNode, rootFolderName);

            CreateEmptyFolders(folderStructure, rootFolderCoreObject);

            IDictionary<string, string> folderStructurePath = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> current in folderStructure.BlockPath)
            {
                var navigator = current.Value;
                if (rootFolderUnit != null && !rootFolderUnit.IsDefaultUnit)
                {
                    // Example: in unit U1 the path ProgramBlocksFolder\Motors becomes the
                    // navigator U1\ProgramBlocksFolder\Motors; the folder path itself stays
                    // unprefixed.
                    navigator = rootFolderUnit.Name + @"\" + navigator;
                }

                var currentFolderPath = current.Value.Replace(@"\\", @"\");
                // The container is first searched with the ProgramBlocksFolder\ prefix removed;
                // CreateFolderStructure is used only when that search misses.
                currentFolderPath = currentFolderPath.Replace("ProgramBlocksFolder\\", "");
                // Only the first object of each navigator resolves the folder; later objects in
                // the same folder reuse the entry.
                if (!m_DictionaryOfNavigatorAndFolderObject.ContainsKey(navigator))
                {
                    if (!m_DictionaryOfExistingObjects.TryGetFolder(currentFolderPath, out var folder))
                    {
                        folder = CreateFolderStructure(rootFolderCoreObject, current.Value, true);
                    }
                    m_DictionaryOfNavigatorAndFolderObject.Add(navigator, folder);
                }

                // Project library roots fill the separate name-to-path map instead of the per-root
                // map.
                if (rootFolderName == s_ProjectLibTypesFolder || rootFolderName == s_ProjectLibMasterCopyFolder)
                {
                    m_DictionaryOfNameAndNavigator_ProjectLib.Add(current.Key, current.Value);
                }
                else
                {
                    folderStructurePath.Add(current.Key, navigator);
                }
            }
            // A root folder seen before (the same system folder in several units) has the new
            // pairs merged into its existing map.
            if (m_DictionaryOfParentFolderNameAndNavigator.TryGetValue(rootFolderName, out var path))
            {
                path.AddRange(folderStructurePath);
                return;
            }
            m_DictionaryOfParentFolderNameAndNavigator.Add(rootFolderName, folderStructurePath);
        }
        #region Objects identifications

        private static Boolean IsBlock(ICoreObject coreObject)
        {
            return (IsCodeBlockData(coreObject) || IsDataBlockData(coreObject));
        }

        private static Boolean IsCodeBlockData(ICoreObject coreObject)
        {
            var objectType = coreObject.GetObjectType().Id;

            // Offline and online variants count equally for every check in this region.
            return objectType == CodeBlockData.TypeId || objectType == OnlineCodeBlockData.TypeId;
        }

        private static Boolean IsDataBlockData(ICoreObject coreObject)
        {
            var objectType = coreObject.GetObjectType().Id;

            return objectType == DataBlockData.TypeId || objectType == OnlineDataBlockData.TypeId;
        }

        private static Boolean IsUdt(ICoreObject coreObject)
        {
            // Objects of the version type are never treated as user data types, even when their
            // type id would match.
            if (coreObject.IsTypeOf(typeof(VersionObjectBase)))
            {
                return false;
            }
            var objectType = coreObject.GetObjectType().Id;

            return objectType == UserTypeData.TypeId || objectType == OnlineUserTypeData.TypeId;
        }

        internal static bool IsTechnologicalObject(ICoreObject coreObject)
        {
            var objectType = coreObject.GetObjectType().Id;

            return objectType == TechnologicalDataBlockData.TypeId || objectType == OnlineTechnologicalDataBlockData.TypeId;
        }

        private static Boolean IsTagTable(ICoreObject coreObject)
        {
            var objectType = coreObject.GetObjectType().Id;
            // Three tag table types are accepted, the plain one having no online variant here.
            return objectType == EAMTZTagTableData.TypeId || objectType == OnlineEAMTZTagTableData.TypeId || objectType == TagTableData.TypeId;
        }

        private static Boolean IsMasterCopy(ICoreObject coreObject)
        {
            return coreObject.GetObjectType().Id == LibraryMasterCopyData.TypeId;
        }

        private static bool IsLibraryTypeData(ICoreObject coreObject)
        {
            // Unlike the id comparisons above, this is a type check, so derived types also match.
            return coreObject.IsTypeOf(typeof(IECPLByCopyTypeObject));
        }
        #endregion Objects identifications

        private class FolderStructure
        {
            /// <summary>
            /// Object name to the folder path taken from its Navigator, with the object name
            /// removed when the path ends in it.
            /// </summary>
            public PEDictionary<string, string> BlockPath { get; set; }
            /// <summary>
            /// Paths of Element entries whose Name was empty, created by CreateEmptyFolders.
            /// </summary>
            public List<string> EmptyFolders { get; set; }
        }
    }
}
