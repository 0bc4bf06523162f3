/*
 * Builds the library content tree from instruction-library XML and loads two embedded XML
 * resources. Read_Instruction_Set creates a palette root and passes each UILibFolder to
 * Read_Instruction_Folder, which recurses into nested folders, categories and UILibElement
 * entries; each Version record of an element is then checked, filled and registered by
 * Read_Element_Version. Each reader method is entered on its start element and returns with the
 * reader on its matching end element, so the caller's following Read call steps past that end tag.
 * The methods share state on the manager: the palette list, the palette names, the VersionGuid
 * lookup, the per-library SwitchMinor table and the per-type PLC info.
 */
namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.Basics.ErrorHandling;
    using Siemens.Automation.Basics.IO;
    using Siemens.Automation.Basics.Xml;
    using Siemens.Automation.DomainObject.Proxies;
    using Siemens.Automation.ProjectManager;
    using Siemens.Welrator.Lang.BlockLogic.Config;
    using Siemens.Welrator.Lang.BlockLogic.Instr.Library;
    using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
    using Siemens.Welrator.Lang.PlcLibrary.ElementVersionMapping;
    using Siemens.Welrator.Lang.Symbols;
    using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
    using Siemens.Welrator.Lang.Toolbox.DotNet.Ext;
    using Siemens.Welrator.Lang.Toolbox.ErrorHandling;
    using Siemens.Welrator.Lang.Types;
    using Siemens.Welrator.PlcLanguages.BlockCompiler;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Config.Services.BusinessLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.DOL.Build;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Util;
    using Siemens.Welrator.PlcLanguages.Errors;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml;
    internal sealed partial class LcsResourceManager : ILCSResourceManagerPrivate, ILCSResourceManagerInternal, IDlc
    {
        /// <summary>
        /// Parses one Version element and its children into an InternalElementNode, then registers
        /// it under its VersionGuid. The element-level values gathered by Read_Instruction_Element
        /// come in as parameters and are copied onto the node when the Version start tag is read. A
        /// version can be rejected for the current engineering-system release or instruction
        /// profile; it is still read to its end tag, but nothing is stored. The reader is left on
        /// the closing Version tag.
        /// </summary>
        private void Read_Element_Version(XmlReader reader, InternalStructureNode internalStructureNodeElement, string imageResourceID, string stringResourceAssembly, string stringResourceName, string helpFile, string nameResId, int smallIconIndex, int bigIconIndex, string treeSortString, string commandId, string argumentKey, string argumentValue, short defaultFavourite, Guid typeGuid, string type, IDictionary<Guid, IDictionary<int, IDictionary<int, IDictionary<string, long>>>> libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt)
        {
            // Set to false once the version is rejected; from then on the loop only advances the
            // reader until the closing Version tag.
            bool isVersionAccepted = true;
            // Stays null until the Version start tag is handled; every child handler below writes
            // into it.
            InternalElementNode internalElementNode = null;
            string attributeValue;
            // Handed to the PLCFeature handler, then required to be non-empty and walked PLC by
            // PLC when CreatedByLibVersion is read.
            List<string> plcList = new List<string>();
            // Ends only on the closing Version tag; closing tags of nested children do not stop
            // the loop.
            while (reader.NodeType != XmlNodeType.EndElement || !(reader.Name == "Version"))
            {
                // End tags are skipped, and so is every node after a rejection.
                if (!(reader.NodeType == XmlNodeType.EndElement) && isVersionAccepted)
                {
                    // Used when the Version has no NeededEsVersion attribute, which gives a
                    // required release of 11.0.0.
                    int neededEsMajorVersion = 11;
                    int neededEsMinorVersion = 0;
                    int neededEsSpVersion = 0;
                    string name = reader.Name;
                    // The Version start tag fills the node in the else branch; any other name is
                    // one of its child elements.
                    if (!(name == "Version"))
                    {
                        if (name == "DerivedFrom")
                        {
                            Read_DerivedFrom(reader, internalElementNode);
                        }
                        else if (name == "PLCFeature")
                        {
                            Read_Element_PLCFeature(reader, internalElementNode, plcList);
                        }
                        else if (name == "AdditionalArguments")
                        {
                            Read_Element_AdditionalArguments(reader, internalElementNode);
                        }
                        else if (name == "DLCServiceID")
                        {
                            // The service ID is stored first and then must be loadable, but this
                            // check runs only when the working application is "CreateSysLib".
                            internalElementNode.DlcServiceID = reader.ReadString();
                            if (m_WorkingApplicationId == "CreateSysLib" && m_WorkingContext.DlcManager.Load(internalElementNode.DlcServiceID) == null)
                            {
                                // If the current context cannot load the service, a standalone
                                // write-access context is tried next, then a read-only project
                                // context; only when all three fail is the element rejected with
                                // an exception.
                                IWorkingContext workingContext = new WorkingContext(isWriteAccess: true, WorkingContextEnvironment.Standalone, "CreateSysLib");
                                if (workingContext.DlcManager.Load(internalElementNode.DlcServiceID) == null)
                                {
                                    IWorkingContext projectWorkingContext = new WorkingContext(isWriteAccess: false, WorkingContextEnvironment.SW_TIA_DimV2, "CreateSysLib", "Project");
                                    if (projectWorkingContext.DlcManager.Load(internalElementNode.DlcServiceID) == null)
                                    {
                                        throw new BlockLogicException("Error loading DLCServiceID '" + internalElementNode.DlcServiceID + "' !");
                                    }
                                }
                            }
                        }
                        else if (name == "CreatedByLibVersion")
                        {
                            // LibGUID is mandatory and must parse as a GUID; otherwise loading
                            // stops with an exception that names the element's type GUID.
                            if (!Guid.TryParse(reader.GetAttribute("LibGUID"), out var libGuid))
                            {
                                throw new BlockLogicException("Value of attribut LibGUID '" + reader.GetAttribute("LibGUID") + "' of element with type guid '" + typeGuid.ToString() + "' is not a GUID!");
                            }
                            internalElementNode.LibGuid = libGuid;
                            // A missing SwitchMinor attribute counts as false; a present value
                            // must parse as a bool.
                            bool switchMinor = false;
                            string switchMinorText = reader.GetAttribute("SwitchMinor");
                            if (switchMinorText != null && !bool.TryParse(switchMinorText, out switchMinor))
                            {
                                throw new BlockLogicException("Value of attribut SwitchMinor '" + reader.GetAttribute("SwitchMinor") + "' of element with type guid '" + typeGuid.ToString() + "' is not a bool!");
                            }
                            // The first element read for a library fixes its SwitchMinor value,
                            // and every later element of that library must repeat it. The stored
                            // value also decides the UsingByLibVersion rule below.
                            if (!m_LibGuidSwitchMinorHt.TryGetValue(internalElementNode.LibGuid, out var storedSwitchMinor))
                            {
                                m_LibGuidSwitchMinorHt.Add(internalElementNode.LibGuid, switchMinor);
                            }
                            else if (storedSwitchMinor != switchMinor)
                            {
                                throw new BlockLogicException("The attribut SwitchMinor of library with LibGUID'" + internalElementNode.LibGuid.ToString() + "' is stored inconsistently!");
                            }
                            // The first GUID is exempt from the version ceiling check further
                            // down; the other three make loading fail at once.
                            Guid versionCheckExemptLibGuid = new Guid("84314C2C-B286-41C2-9A75-32EA79E15D4B");
                            Guid obsoleteLibGuid1 = new Guid("E837F24E-1B76-4D6D-8306-434A1DE694BE");
                            Guid obsoleteLibGuid2 = new Guid("342626C2-AA94-4924-A24B-A0BA6C303D2B");
                            Guid obsoleteLibGuid3 = new Guid("69FC530B-20D1-488B-8274-C4EA2F3BED24");
                            if (obsoleteLibGuid1 == internalElementNode.LibGuid || obsoleteLibGuid2 == internalElementNode.LibGuid || obsoleteLibGuid3 == internalElementNode.LibGuid)
                            {
                                throw new BlockLogicException("Library with LibGuid: '" + internalElementNode.LibGuid.ToString() + "' is obsolete. Please remove from library storage \\lib\\spec and get the new one!");
                            }
                            // A PLC list is required here, so PLCFeature children must come before
                            // CreatedByLibVersion inside the same Version.
                            if (plcList.Count == 0)
                            {
                                throw new BlockLogicException("PLCs missing in library element");
                            }
                            string displayVersion = reader.GetAttribute("DisplayVersion");
                            internalElementNode.CreatedByLibVersion = displayVersion;
                            // The display version is split into the major and minor numbers that
                            // are stored by the two Save calls below.
                            DisplayVersionToMajorMinorVersions(displayVersion, out var majorVersion, out var minorVersion);
                            // The element's own DisplayVersion, read from the Version start tag,
                            // must not be higher than the library version that created it. The
                            // exempt library GUID skips this check.
                            if (versionCheckExemptLibGuid != internalElementNode.LibGuid && 0 < CompareDisplayVersions(internalElementNode.Version, internalElementNode.CreatedByLibVersion))
                            {
                                throw new BlockLogicException("Element-DisplayVersion: " + internalElementNode.Version + " is higher than Library-DisplayVersion: " + internalElementNode.CreatedByLibVersion);
                            }
                            // Records the creating library version for each listed PLC; createdBy
                            // true marks it as the origin, not a later using version.
                            SaveLibVersionsForLibGuid(internalElementNode.TreeType, majorVersion, minorVersion, internalElementNode.LibGuid, createdBy: true, internalElementNode.TypeGuid, plcList, internalElementNode.PlcSpecificaHt, libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt);
                            // Runs only for type GUIDs that already have per-PLC info; other types
                            // record only the library-level versions.
                            if (TypeGuidPlcHtTypeInfoHt.TryGetValue(internalElementNode.TypeGuid, out var plcTypeInfoHt))
                            {
                                foreach (string plc in plcList)
                                {
                                    // The first element of a type to name a library fixes the
                                    // LibGuid for that PLC. A later element that names a different
                                    // library for the same type and PLC stops loading.
                                    if (Guid.Empty != plcTypeInfoHt[plc].LibGuid)
                                    {
                                        if (internalElementNode.LibGuid != plcTypeInfoHt[plc].LibGuid)
                                        {
                                            throw new BlockLogicException("Lib-Guid:" + internalElementNode.LibGuid.ToString() + " for Type-Guid: " + internalElementNode.TypeGuid.ToString() + " and PLC " + plc + " not equal with stored Lib-Guid:" + plcTypeInfoHt[plc].LibGuid.ToString());
                                        }
                                    }
                                    else
                                    {
                                        plcTypeInfoHt[plc].LibGuid = internalElementNode.LibGuid;
                                    }
                                    // Adds the creating major and minor version to this PLC's
                                    // version list for the type.
                                    SaveLibVersionsForTypeGuid(majorVersion, minorVersion, internalElementNode.LibGuid, plcTypeInfoHt[plc].LibVersionsList);
                                }
                            }
                        }
                        else if (name == "UsingByLibVersion")
                        {
                            // The element text is a space-separated list of library display
                            // versions that also use this element version.
                            attributeValue = reader.ReadString();
                            string[] usingVersions = attributeValue.Split(' ');
                            // Takes the part before the first dot and drops its first character,
                            // so a CreatedByLibVersion of "V2.1" gives major 2. This needs
                            // CreatedByLibVersion, and the SwitchMinor entry read below, to have
                            // been set by an earlier CreatedByLibVersion element in the same
                            // Version.
                            int createdByMajorVersion = int.Parse(internalElementNode.CreatedByLibVersion.Split('.')[0].Remove(0, 1));
                            foreach (string usingVersion in usingVersions)
                            {
                                // Each entry must contain a dot; a value without one is in a
                                // format the loader no longer accepts.
                                if (!usingVersion.Contains('.'))
                                {
                                    throw new BlockLogicException("The value: '" + usingVersion + "' of the attribut UsingByLibVersion of the Element with VersionGuid '" + internalElementNode.VersionGuid.ToString() + "' has an obsolete format. Look at scheme for current definition. Fix the XML and rebuild the library.");
                                }
                                DisplayVersionToMajorMinorVersions(usingVersion, out var usingMajorVersion, out var usingMinorVersion);
                                // With SwitchMinor, only the exact creating version is implied and
                                // must not be listed. Without it, the whole creating major is
                                // implied, so for a creating version "V2.1" any entry whose major
                                // number is 2 is rejected.
                                if (m_LibGuidSwitchMinorHt[internalElementNode.LibGuid])
                                {
                                    if (internalElementNode.CreatedByLibVersion == usingVersion)
                                    {
                                        throw new BlockLogicException("The Element with VersionGuid '" + internalElementNode.VersionGuid.ToString() + "' is created in Libraryversion '" + internalElementNode.CreatedByLibVersion + "'. Do not specify this version in UsingByLibVersion, because it is implicitly set.");
                                    }
                                }
                                else if (createdByMajorVersion == usingMajorVersion)
                                {
                                    throw new BlockLogicException("The Element with VersionGuid '" + internalElementNode.VersionGuid.ToString() + "' is created in Libraryversion '" + internalElementNode.CreatedByLibVersion.Split('.')[0] + "'. Do not specify this major version in UsingByLibVersion, because it is implicitly set.");
                                }
                                // Accepted entries are kept in input order, and each is recorded
                                // per PLC and per library just like the creating version.
                                internalElementNode.UsingByLibVersionList.Add(usingVersion);
                                if (TypeGuidPlcHtTypeInfoHt.TryGetValue(internalElementNode.TypeGuid, out var usingPlcTypeInfoHt))
                                {
                                    foreach (string plc in plcList)
                                    {
                                        SaveLibVersionsForTypeGuid(usingMajorVersion, usingMinorVersion, internalElementNode.LibGuid, usingPlcTypeInfoHt[plc].LibVersionsList);
                                    }
                                }
                                // Stored with createdBy false so that using versions are kept
                                // apart from the creating version.
                                SaveLibVersionsForLibGuid(internalElementNode.TreeType, usingMajorVersion, usingMinorVersion, internalElementNode.LibGuid, createdBy: false, internalElementNode.TypeGuid, plcList, internalElementNode.PlcSpecificaHt, libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt);
                            }
                        }
                    }
                    else
                    {
                        // VersionGUID is mandatory; an unparsable value stops loading.
                        if (!Guid.TryParse(reader.GetAttribute("VersionGUID"), out var parsedVersionGuid))
                        {
                            throw new BlockLogicException("Value of attribut version guid'" + reader.GetAttribute("VersionGUID") + "' of element with type guid'" + typeGuid.ToString() + "' is not a GUID!");
                        }
                        PlcLibElementVersionId versionGuid = new PlcLibElementVersionId(parsedVersionGuid);
                        CheckForDuringDevelopmentRemovedVersionGuids((Guid)versionGuid);
                        string isLibraryElement = reader.GetAttribute("IsLibraryElement");
                        // An empty or missing IsLibraryElement attribute counts as "LibType"; the
                        // profile check below applies only to that kind.
                        if (string.IsNullOrEmpty(isLibraryElement))
                        {
                            isLibraryElement = "LibType";
                        }
                        // Accepts either a single major number or exactly three dotted parts. "17"
                        // gives 17.0.0, "16.0.1" gives 16, 0, 1, and "16.1" is rejected because it
                        // has two parts.
                        attributeValue = reader.GetAttribute("NeededEsVersion");
                        if (!string.IsNullOrEmpty(attributeValue))
                        {
                            if (attributeValue.Contains('.'))
                            {
                                string[] versionParts = attributeValue.Split('.');
                                if (3 != versionParts.Length)
                                {
                                    throw new BlockLogicException("Attribut value '" + attributeValue + "' of NeededEsVersion has an invalid format!");
                                }
                                neededEsMajorVersion = int.Parse(versionParts[0]);
                                neededEsMinorVersion = int.Parse(versionParts[1]);
                                neededEsSpVersion = int.Parse(versionParts[2]);
                            }
                            else
                            {
                                neededEsMajorVersion = int.Parse(attributeValue);
                            }
                        }
                        // Filtering is skipped in library scope and in the VC environment, so
                        // every version is accepted there.
                        if (!IsLibraryScope && m_WorkingEnvironment != WorkingContextEnvironment.VC)
                        {
                            // Rejected if it needs a later engineering-system release than the
                            // running one. When profiling is active, a LibType version is also
                            // rejected if its VersionGuid is not an allowed instruction.
                            if (IsVersionOfFutureEs(neededEsMajorVersion, neededEsMinorVersion, neededEsSpVersion, m_EsMajorVersion, m_EsMinorVersion, m_EsSpVersion) || (!m_Unprofiled && "LibType" == isLibraryElement && !IsAllowedInstruction((Guid)versionGuid)))
                            {
                                isVersionAccepted = false;
                                // Skips the Read at the end of the loop body, but the flag is now
                                // false, so the next pass goes straight to that Read and moves on.
                                continue;
                            }
                        }
                        if (internalElementNode == null)
                        {
                            // Created at the Version start tag and attached under the structure
                            // node of the surrounding category or folder.
                            internalElementNode = new InternalElementNode(internalStructureNodeElement, this);
                        }
                        internalElementNode.NeededEsMajorVersion = neededEsMajorVersion;
                        internalElementNode.NeededEsMinorVersion = neededEsMinorVersion;
                        internalElementNode.NeededEsSpVersion = neededEsSpVersion;
                        internalElementNode.VersionGuid = versionGuid;
                        internalElementNode.IsLibraryElement = isLibraryElement;
                        // The element-level values read from UILibElement, StringResource and
                        // Visualization are copied onto every version node.
                        internalElementNode.StringResourceAssembly = stringResourceAssembly;
                        internalElementNode.StringResourceName = stringResourceName;
                        internalElementNode.NameResId = nameResId;
                        internalElementNode.SmallIconIndex = smallIconIndex;
                        internalElementNode.BigIconIndex = bigIconIndex;
                        internalElementNode.TreeSortString = treeSortString;
                        internalElementNode.HelpFile = helpFile;
                        internalElementNode.ImageResourceID = imageResourceID;
                        internalElementNode.CommandId = commandId;
                        // Elements without a CommandID or ArgumentKey get the library-block
                        // defaults.
                        if (internalElementNode.CommandId == null)
                        {
                            internalElementNode.CommandId = "IECPL.LibBlock";
                        }
                        internalElementNode.ArgumentKey = argumentKey;
                        if (internalElementNode.ArgumentKey == null)
                        {
                            internalElementNode.ArgumentKey = "LibBlockName";
                        }
                        internalElementNode.ArgumentValue = argumentValue;
                        internalElementNode.DefaultFavourite = defaultFavourite;
                        internalElementNode.Type = type;
                        internalElementNode.TypeGuid = typeGuid;
                        // A missing or empty SubMinorVersion gives 0.
                        attributeValue = reader.GetAttribute("SubMinorVersion");
                        if (!string.IsNullOrEmpty(attributeValue))
                        {
                            internalElementNode.SubMinorVersion = int.Parse(attributeValue);
                        }
                        else
                        {
                            internalElementNode.SubMinorVersion = 0;
                        }
                        // Stored before any child element is read, so the CreatedByLibVersion
                        // comparison sees it.
                        internalElementNode.Version = reader.GetAttribute("DisplayVersion");
                        internalElementNode.IsLibraryElement = reader.GetAttribute("IsLibraryElement");
                        if (string.IsNullOrEmpty(internalElementNode.IsLibraryElement))
                        {
                            internalElementNode.IsLibraryElement = "LibType";
                        }
                    }
                }
                // Advances one node per pass; child elements are handled when the reader reaches
                // their start tags.
                reader.Read();
            }
            // A rejected version leaves no trace in the lookups.
            if (!isVersionAccepted)
            {
                return;
            }
            // VersionGuids are shared across palettes, so a second occurrence is checked against
            // the first instead of being added again.
            if (VersionGuidCommonLibInfoInternalElementNodeHt.TryGetValue((Guid)internalElementNode.VersionGuid, out var findInternalElementNode))
            {
                internalElementNode.CommonLibInfoIsEqual(findInternalElementNode, IsLibraryScope);
                // A node from a non-"externals" tree (case-insensitive) replaces a stored
                // "externals" node; the reverse never happens. findInternalElementNode is updated
                // so the check below sees the winner.
                if ("externals" == findInternalElementNode.TreeType.ToLowerInvariant() && "externals" != internalElementNode.TreeType.ToLowerInvariant())
                {
                    VersionGuidCommonLibInfoInternalElementNodeHt[(Guid)internalElementNode.VersionGuid] = internalElementNode;
                    findInternalElementNode = internalElementNode;
                }
                if (IsLibraryScope)
                {
                    // In library scope, every "externals" occurrence is collected per VersionGuid
                    // so that it can be dropped from the tree later.
                    if ("externals" == internalElementNode.TreeType.ToLowerInvariant())
                    {
                        if (!m_VersionGuidExternalInternalElementNodeListHt.ContainsKey(internalElementNode.VersionGuid))
                        {
                            m_VersionGuidExternalInternalElementNodeListHt.Add(internalElementNode.VersionGuid, new List<InternalElementNode>());
                        }
                        m_VersionGuidExternalInternalElementNodeListHt[internalElementNode.VersionGuid].Add(internalElementNode);
                    }
                    // Once a non-"externals" node owns the VersionGuid, every collected
                    // "externals" node for it is detached from its parent and removed from the
                    // list. This includes the node just added above.
                    if ("externals" != findInternalElementNode.TreeType.ToLowerInvariant() && m_VersionGuidExternalInternalElementNodeListHt.TryGetValue(internalElementNode.VersionGuid, out var externalNodeList))
                    {
                        // Walks backwards because items are removed from the same list during the
                        // loop.
                        for (int index = externalNodeList.Count; index > 0; index--)
                        {
                            InternalElementNode externalNode = externalNodeList[index - 1];
                            InternalNode parent = externalNode.Parent;
                            parent.InternalNodeList.Remove(externalNode);
                            externalNodeList.Remove(externalNode);
                        }
                    }
                }
                return;
            }
            // First occurrence of this VersionGuid. In library scope an "externals" node also
            // starts its collection list here.
            VersionGuidCommonLibInfoInternalElementNodeHt.Add((Guid)internalElementNode.VersionGuid, internalElementNode);
            if (IsLibraryScope && "externals" == internalElementNode.TreeType.ToLowerInvariant())
            {
                m_VersionGuidExternalInternalElementNodeListHt.Add(internalElementNode.VersionGuid, new List<InternalElementNode>());
                m_VersionGuidExternalInternalElementNodeListHt[internalElementNode.VersionGuid].Add(internalElementNode);
            }
        }

        /// <summary>
        /// Decides whether an instruction version may be shown under the active instruction
        /// profiles. The lookup key is the GUID's default string form.
        /// </summary>
        private bool IsAllowedInstruction(Guid versionGuid)
        {
            // The shared null-object instance means no profile restriction: every instruction is
            // allowed.
            if (m_ActiveInstructionProfiles == s_ActiveInstructionProfilesNullObject)
            {
                return true;
            }
            string key = versionGuid.ToString();
            // With a profile table loaded, only entries that exist and are in the Checked state
            // are allowed; missing keys are not allowed.
            if (m_ActiveInstructionProfiles != null)
            {
                if (!m_ActiveInstructionProfiles.TryGetValue(key, out var value))
                {
                    return false;
                }
                return value.IsChecked == System.Windows.Forms.CheckState.Checked;
            }
            // With no table, the decision is left to the instruction profile service.
            return m_InstructionProfileService.IsAllowedInstruction(key);
        }

        /// <summary>
        /// Reads one UILibElement: its attributes, its StringResource and Visualization children,
        /// and every Version inside Versions. Each version is handed to Read_Element_Version with
        /// the values collected so far, so StringResource and Visualization must come before
        /// Versions to apply. The method returns on the closing UILibElement tag.
        /// </summary>
        private void Read_Instruction_Element(XmlReader reader, InternalStructureNode internalStructureNodeElement, IDictionary<Guid, IDictionary<int, IDictionary<int, IDictionary<string, long>>>> libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt)
        {
            string imageResourceID = null;
            string nameResId = null;
            string smallIconIndex = null;
            string bigIconIndex = null;
            string treeSortString = null;
            string stringResourceAssembly = null;
            string stringResourceName = null;
            // Moves forward until the start tag is found, then the inner loop consumes everything
            // up to the closing tag, which also ends this loop.
            while (reader.NodeType != XmlNodeType.EndElement || !(reader.Name == "UILibElement"))
            {
                if (reader.Name == "UILibElement")
                {
                    string type = reader.GetAttribute("Type");
                    string helpFile = reader.GetAttribute("HelpFile");
                    string commandId = reader.GetAttribute("CommandID");
                    string argumentKey = reader.GetAttribute("ArgumentKey");
                    string argumentValue = reader.GetAttribute("ArgumentValue");
                    string defaultFavouriteText = reader.GetAttribute("DefaultFavourite");
                    // A missing DefaultFavourite gives -1; a present value must parse as a short.
                    short defaultFavourite = (defaultFavouriteText != null) ? short.Parse(defaultFavouriteText) : ((short)(-1));
                    Guid typeGuid;
                    // TypeGUID is mandatory and must parse as a GUID.
                    if (!Guid.TryParse(reader.GetAttribute("TypeGUID"), out typeGuid))
                    {
                        throw new BlockLogicException("Value of attribut type guid'" + reader.GetAttribute("VersionGUID") + "' is not a GUID!");
                    }
                    // The reader still sits on the UILibElement start tag here; that name falls
                    // through to the plain Read branch.
                    while (reader.NodeType != XmlNodeType.EndElement || !(reader.Name == "UILibElement"))
                    {
                        string text = reader.Name;
                        if (text == "StringResource")
                        {
                            stringResourceAssembly = reader.GetAttribute("Assembly");
                            stringResourceName = reader.GetAttribute("ResourceName");
                            reader.Read();
                        }
                        else if (text == "Visualization")
                        {
                            nameResId = reader.GetAttribute("NameResID");
                            smallIconIndex = reader.GetAttribute("SmallIconIndex");
                            bigIconIndex = reader.GetAttribute("BigIconIndex");
                            treeSortString = reader.GetAttribute("SortKey");
                            imageResourceID = reader.GetAttribute("ImageResource");
                            reader.Read();
                        }
                        else if (text == "Versions")
                        {
                            // Collects every Version child; any other node inside Versions is
                            // skipped.
                            while (reader.NodeType != XmlNodeType.EndElement || !(reader.Name == "Versions"))
                            {
                                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Version")
                                {
                                    // Icon indices are parsed per version; a missing attribute
                                    // gives 0.
                                    int smallIconIndexValue = ((smallIconIndex != null) ? int.Parse(smallIconIndex) : 0);
                                    int bigIconIndexValue = ((bigIconIndex != null) ? int.Parse(bigIconIndex) : 0);
                                    // Returns on the closing Version tag, which the next pass
                                    // skips through the else branch.
                                    Read_Element_Version(reader, internalStructureNodeElement, imageResourceID, stringResourceAssembly, stringResourceName, helpFile, nameResId, smallIconIndexValue, bigIconIndexValue, treeSortString, commandId, argumentKey, argumentValue, defaultFavourite, typeGuid, type, libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt);
                                }
                                else
                                {
                                    reader.Read();
                                }
                            }
                            // Steps past the closing Versions tag so that the enclosing loop does
                            // not see it again.
                            reader.Read();
                        }
                        else
                        {
                            reader.Read();
                        }
                    }
                }
                else
                {
                    reader.Read();
                }
            }
        }

        /// <summary>
        /// Reads a UILibCategory into a category node under the given folder node and reads its
        /// elements. It returns on the closing UILibCategory tag.
        /// </summary>
        private void Read_Instruction_Category(XmlReader reader, InternalStructureNode internalStructureNodeFolderElement, IDictionary<Guid, IDictionary<int, IDictionary<int, IDictionary<string, long>>>> libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt)
        {
            // Created before any child is read, so the string resource and visualization data are
            // set on it as they arrive.
            InternalStructureNode internalStructureNode = new InternalStructureNode(internalStructureNodeFolderElement, LCSStructureTypes.Category, this);
            while (reader.NodeType != XmlNodeType.EndElement || !(reader.Name == "UILibCategory"))
            {
                switch (reader.Name)
                {
                    case "StringResource":
                        internalStructureNode.StringResourceAssembly = reader.GetAttribute("Assembly");
                        internalStructureNode.StringResourceName = reader.GetAttribute("ResourceName");
                        reader.Read();
                        break;
                    case "Visualization":
                        internalStructureNode.NameResId = reader.GetAttribute("NameResID");
                        internalStructureNode.SmallIconIndex = ((reader.GetAttribute("SmallIconIndex") != null) ? int.Parse(reader.GetAttribute("SmallIconIndex")) : 0);
                        internalStructureNode.BigIconIndex = ((reader.GetAttribute("BigIconIndex") != null) ? int.Parse(reader.GetAttribute("BigIconIndex")) : 0);
                        internalStructureNode.TreeSortString = reader.GetAttribute("SortKey");
                        internalStructureNode.ImageResourceID = reader.GetAttribute("ImageResource");
                        reader.Read();
                        break;
                    // The loop starts on the category's own start tag, which clears any string
                    // resource before the children are read.
                    case "UILibCategory":
                        internalStructureNode.StringResourceAssembly = null;
                        internalStructureNode.StringResourceName = null;
                        reader.Read();
                        break;
                    case "UILibElement":
                        // Read_Instruction_Element returns on the closing UILibElement tag; the
                        // Read after it steps past that tag.
                        Read_Instruction_Element(reader, internalStructureNode, libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt);
                        reader.Read();
                        break;
                    default:
                        reader.Read();
                        break;
                }
            }
        }

        /// <summary>
        /// Reads a UILibFolder into a folder node, recursing into nested folders, categories and
        /// elements until the closing UILibFolder tag. Attributes are taken from the start tag
        /// before the reader moves on.
        /// </summary>
        private void Read_Instruction_Folder(XmlReader reader, InternalNode internalParentNode, IDictionary<Guid, IDictionary<int, IDictionary<int, IDictionary<string, long>>>> libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt)
        {
            InternalNode internalNode = null;
            // With the EUCRA syslib option on and no library generation running, a nested folder
            // can be attached under a matching folder that already exists in an earlier palette.
            if (IsSyslibEUCRAEnabled && !ApplicationContext<PlcLibraryGeneration>.IsRunning && reader.NodeType != XmlNodeType.EndElement && reader.Name == "UILibFolder")
            {
                internalNode = GetExistingParentFolderForUILibFolderElement(internalParentNode);
            }
            // Falls back to the given parent when no existing folder matched or the lookup did not
            // run.
            InternalStructureNode internalStructureNode = new InternalStructureNode(internalNode ?? internalParentNode, LCSStructureTypes.Folder, this);
            internalStructureNode.ToolTipResId = reader.GetAttribute("ToolTipResID");
            internalStructureNode.CommandId = reader.GetAttribute("CommandID");
            internalStructureNode.ArgumentKey = reader.GetAttribute("ArgumentKey");
            // Leaves the start tag so that the loop below does not treat it as a nested folder.
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement || !(reader.Name == "UILibFolder"))
            {
                switch (reader.Name)
                {
                    case "StringResource":
                        internalStructureNode.StringResourceAssembly = reader.GetAttribute("Assembly");
                        internalStructureNode.StringResourceName = reader.GetAttribute("ResourceName");
                        reader.Read();
                        break;
                    case "Visualization":
                        internalStructureNode.NameResId = reader.GetAttribute("NameResID");
                        internalStructureNode.SmallIconIndex = ((reader.GetAttribute("SmallIconIndex") != null) ? int.Parse(reader.GetAttribute("SmallIconIndex")) : 0);
                        internalStructureNode.BigIconIndex = ((reader.GetAttribute("BigIconIndex") != null) ? int.Parse(reader.GetAttribute("BigIconIndex")) : 0);
                        internalStructureNode.TreeSortString = reader.GetAttribute("SortKey");
                        internalStructureNode.ImageResourceID = reader.GetAttribute("ImageResource");
                        reader.Read();
                        break;
                    case "UILibFolder":
                        // The nested call returns on its own closing tag; the Read steps past it
                        // so that this loop does not stop early.
                        Read_Instruction_Folder(reader, internalStructureNode, libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt);
                        reader.Read();
                        break;
                    case "UILibCategory":
                        Read_Instruction_Category(reader, internalStructureNode, libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt);
                        reader.Read();
                        break;
                    case "UILibElement":
                        Read_Instruction_Element(reader, internalStructureNode, libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt);
                        reader.Read();
                        break;
                    default:
                        reader.Read();
                        break;
                }
            }
        }

        /// <summary>
        /// Looks for a folder that already sits directly under a registered palette and matches the
        /// given folder node's information. The palette that holds it must also match the given
        /// node's own palette root. Returns the first match, or null.
        /// </summary>
        private InternalNode GetExistingParentFolderForUILibFolderElement(InternalNode internalNode)
        {
            // Only folder structure nodes are matched; any other node gives null.
            if (!(internalNode is InternalStructureNode internalStructureNode) || internalStructureNode.StructureType != LCSStructureTypes.Folder)
            {
                return null;
            }
            InternalNode result = null;
            // Only direct children of each palette are compared, so deeper folders are never
            // found.
            foreach (InternalNode internalPaletteNode in InternalPaletteNodeList)
            {
                foreach (InternalNode childNode in internalPaletteNode.InternalNodeList)
                {
                    if (childNode is InternalStructureNode && CompareStructureNodeInformation((InternalStructureNode)childNode, internalStructureNode))
                    {
                        // The given node's root must be a registered palette; otherwise this
                        // candidate is skipped.
                        InternalNode paletteNode = GetPaletteNode(internalStructureNode);
                        if (paletteNode != null && ComparePaletteNodeInformation(internalPaletteNode, paletteNode))
                        {
                            result = childNode;
                            return result;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Walks Parent links up to the root and returns that root only if its TreeType is a
        /// registered palette name. A null node gives null.
        /// </summary>
        private InternalNode GetPaletteNode(InternalNode node)
        {
            InternalNode internalNode = null;
            while (node != null)
            {
                internalNode = node;
                node = node.Parent;
            }
            if (internalNode != null && m_PaletteNames.Contains(internalNode.TreeType))
            {
                return internalNode;
            }
            return null;
        }

        /// <summary>
        /// Palette name comes from the reader's Palette attribute; the version bookkeeping goes
        /// into the given table.
        /// </summary>
        private void Read_Instruction_Set(XmlReader reader, IDictionary<Guid, IDictionary<int, IDictionary<int, IDictionary<string, long>>>> libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt)
        {
            Read_Instruction_Set(reader, null, libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt);
        }

        /// <summary>
        /// Overrides the palette name with the given one and passes no version table.
        /// </summary>
        public void Read_Instruction_Set(XmlReader reader, string palette)
        {
            Read_Instruction_Set(reader, palette, null);
        }

        /// <summary>
        /// Uses the Palette attribute and passes no version table.
        /// </summary>
        public void Read_Instruction_Set(XmlReader reader)
        {
            Read_Instruction_Set(reader, null, null);
        }

        /// <summary>
        /// Reads one UIResource element into a palette root node and reads every UILibFolder inside
        /// it. It returns on the closing UIResource tag.
        /// </summary>
        private void Read_Instruction_Set(XmlReader reader, string palette, IDictionary<Guid, IDictionary<int, IDictionary<int, IDictionary<string, long>>>> libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt)
        {
            // The palette node has no parent, which makes it a root that GetPaletteNode can find.
            InternalNode internalNode = new InternalNode(null, this);
            if (palette != null)
            {
                internalNode.TreeType = palette;
            }
            else
            {
                internalNode.TreeType = reader.GetAttribute("Palette");
            }
            // Added before the comparison below, so the list also holds this new node.
            InternalPaletteNodeList.Add(internalNode);
            internalNode.ImageResourceID = reader.GetAttribute("ImageResource");
            internalNode.StringResourceAssembly = null;
            internalNode.StringResourceName = null;
            if (internalNode.ImageResourceID == null)
            {
                // A missing ImageResource attribute falls back to the manager's default resource
                // ID.
                internalNode.ImageResourceID = m_DefaultResourceID;
            }
            if (IsSyslibEUCRAEnabled)
            {
                if (!m_PaletteNames.Contains(internalNode.TreeType))
                {
                    // Registered names let GetPaletteNode accept roots of this type; each name is
                    // stored once.
                    m_PaletteNames.Add(internalNode.TreeType);
                }
                // The loop stops at the first match, so the earliest equal palette in the list
                // wins. The newly added node matches itself, so it is used only when no earlier
                // equal palette exists.
                foreach (InternalNode internalPaletteNode in InternalPaletteNodeList)
                {
                    if (ComparePaletteNodeInformation(internalPaletteNode, internalNode))
                    {
                        internalNode = internalPaletteNode;
                        break;
                    }
                }
            }
            // Only UILibFolder children are read; every other node is skipped.
            while (reader.NodeType != XmlNodeType.EndElement || !(reader.Name == "UIResource"))
            {
                if (reader.Name == "UILibFolder")
                {
                    // Read_Instruction_Folder returns on the closing UILibFolder tag, and the Read
                    // steps past it.
                    Read_Instruction_Folder(reader, internalNode, libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt);
                    reader.Read();
                }
                else
                {
                    reader.Read();
                }
            }
        }

        /// <summary>
        /// Opens the embedded image-resource XML and passes it to Read_ImageResources; a missing
        /// resource stops loading with an exception.
        /// </summary>
        private void Read_ImageResource_XML()
        {
            using Stream stream = BlockLogicResource.Assembly.GetManifestResourceStream("Siemens.Simatic.PlcLanguages.BlockLogic._Resource.LibraryImageResource.xml") ?? throw new BlockLogicException("Error getting stream from Siemens.Simatic.PlcLanguages.BlockLogic._Resource.LibraryImageResource.xml!");
            // Comments and whitespace-only nodes are skipped, so the Read calls step over markup
            // nodes only; the stream and reader are disposed when the method ends.
            XmlReaderSettings settings = SecureXmlReaderSettings.CreateXmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            using XmlReader reader = XmlReader.Create(stream, settings);
            Read_ImageResources(reader);
        }

        /// <summary>
        /// Opens the embedded private-compiler XML with the same reader settings and passes it to
        /// ReadPrivateCompiler; a missing resource stops loading with an exception.
        /// </summary>
        private void ReadPrivateCompilerXML()
        {
            using Stream stream = BlockLogicResource.Assembly.GetManifestResourceStream("Siemens.Simatic.PlcLanguages.BlockLogic._Resource.LibraryPrivateCompiler.xml") ?? throw new BlockLogicException("Error getting stream from Siemens.Simatic.PlcLanguages.BlockLogic._Resource.LibraryPrivateCompiler.xml!");
            XmlReaderSettings settings = SecureXmlReaderSettings.CreateXmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            using XmlReader reader = XmlReader.Create(stream, settings);
            ReadPrivateCompiler(reader);
        }
    }
}
