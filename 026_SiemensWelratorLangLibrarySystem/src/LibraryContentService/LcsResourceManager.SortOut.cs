/*
 * Answers questions about library element types, versions and names from lookup tables that the
 * read of the library content fills. Read_Content_XML walks a content XML file and passes each
 * UIResource element to Read_Instruction_Set. GetDerivedAndLatestVersions then condenses the
 * version tables into the latest display version per type and controller, and per derived-from
 * type. Most public lookups and property getters call WaitForReadFinished before touching the m_
 * fields, so they return data only once that call has returned. Per-controller name caches in
 * PlcInfoContainer are built lazily from the namespace-specific name tables the first time a
 * lookup finds them empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Resources;
using System.IO;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.DomainServices.Util.BL.ConceptAndFramework;
using Siemens.Automation.DomainServices.Util.BL.Diagnostics;
using Siemens.Automation.DomainObject;
using Siemens.Automation.UserProjectManagement.BL;
using Siemens.Automation.UserProjectManagement.BL.Models;
using Siemens.Automation.UserProjectManagement.BL.OM.Tools;
using Siemens.Automation.DomainServices.Util.BL.Icons.Factories;
using Siemens.Automation.Umac.BL.UserRoleService;

using Siemens.Welrator.PlcLanguages.Utilities.IoC;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using IHwSystemAccessUtItf = Siemens.Welrator.PlcLanguages.Utilities.IFacade.HwSystemAccessUtItf;
using Siemens.Welrator.PlcLanguages.Utilities.UserSession.Comparison;
using Siemens.Welrator.PlcLanguages.Utilities.UserSession.Tracking;
using Siemens.Welrator.PlcLanguages.Utilities.Diagnostics;
using Siemens.Welrator.PlcLanguages.Utilities.TypeGuid;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.UI;


using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Factories;
using Siemens.Welrator.PlcLanguages.BlockLogic.PB;

using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using IAdaptionItf = Siemens.Welrator.PlcLanguages.BlockLogic.IAdaptionItf;
using IEditorLockService = Siemens.Welrator.PlcLanguages.BlockLogic.IEditorLockService;
using ISwTargetInfo = Siemens.Welrator.PlcLanguages.BlockLogic.ISwTargetInfo;
using ISwTargetConfiguration = Siemens.Welrator.PlcLanguages.BlockLogic.ISwTargetConfiguration;
using VELVOTROInfo= Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROInfo;
using ILCSManager = Siemens.Welrator.PlcLanguages.BlockLogic.ILCSManager;
using Siemens.Welrator.PlcLanguages.BlockLogic.UpdateTableProvider.EBuildingBlocks.EProjektBausteine;
using Siemens.Welrator.PlcLanguages.BlockLogic.UpdateTableProvider;


using Siemens.Welrator.Lang.Library.SystemLibrary;
using Siemens.Welrator.Lang.Library.SystemLibrary.Runtime;
using Siemens.Welrator.Lang.Library.SystemLibrary.Api;
using Siemens.Welrator.Lang.Library.SystemLibrary.TIA;
using Siemens.Welrator.Lang.Library.SystemLibrary.TIA.Runtime;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.PB;
using Siemens.Welrator.PlcLanguages.Rt.PB;
using Siemens.Welrator.Lang.Documents.Plugin.NortaVel_Multiuser.InterfaceService;
using Siemens.Welrator.PlcLanguages.Utilities.Diagnostics;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.DomainServices.Util.BL.Faults;
using Siemens.Automation.ObjectFrame.Meta.Objects;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.DomainServices.Util.BL.Format;
using Siemens.Automation.CommonServices.NamingService;
using Siemens.Welrator.Lang.Library.SystemLibrary.TIA.Compatibility;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.LogicInputOutput;
using Siemens.Welrator.PlcLanguages.BlockLogic.VeContext;

using Siemens.Welrator.BlockHandling.Itf.DOLExternal;
using Siemens.Welrator.BlockHandling.Itf.DOLExternal.Services;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.NamedValueTypes.Internal;
using Siemens.Automation.Umac.BL;
using Siemens.Welrator.PlcLanguages.BlockLogic.UserData;
using IInstructionProfileService = Siemens.Welrator.PlcLanguages.BlockLogic.IInstructionProfileService;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Rt.PB.ErrorHandling;
using Siemens.Welrator.Lang.Symbols.Internal;
using LadLib.BL.Elements.Comment;
using Language = Siemens.Welrator.PlcLanguages.BlockLogic.Language;
using Siemens.Welrator.Lang.Documents.Plugin.NortaVel_Multiuser.Service;
using Siemens.Welrator.Lang.Library.SystemLibrary.Internal.PaletteEntryService;
using Siemens.Welrator.Lang.Documents.DocumentService.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.PB.PbInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.ObjectLocation.Service;
using Siemens.Automation.Utilities.Diagnostics;
using Siemens.Welrator.Hwcn.Itf.DOLExternal;
using Siemens.Welrator.Lang.Library.SystemLibrary.Internal;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.Documents.DocumentService.Internal.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.UI.OMS.Private.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.WorkingContextServices;
using Siemens.Welrator.Lang.Platform.Internal.DOLExternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal.Revisions;
using Siemens.Automation.CommonServices.SettingsService;
using PlcLanguages = Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.Lang.Documents.DocumentService.Internal.Common.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities.Tools.Xml;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using Misc = Siemens.Welrator.Lang.Toolbox.Misc;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    // ----------------------------------------------------
    // SortOut
    // ----------------------------------------------------
    #region SortOut
    #region GlobalMethods
    internal sealed partial class LcsResourceManager : ILCSResourceManagerPrivate
    {
        /// <summary>
        /// Reads the file from its start up to the closing Content tag. Only UIContent sections are
        /// inspected; every other node is stepped over one Read at a time. The dictionary is not
        /// used here and is only passed on to Read_Instruction_Set.
        /// </summary>
        private void Read_Content_XML(string filename, IDictionary<Guid, IDictionary<int, IDictionary<int, IDictionary<string, long>>>>
                                            libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt)
        {
            // Comments and whitespace are skipped, so each Read lands on an element, end tag or
            // text node that the name checks below can test directly.
            XmlReaderSettings settings = Siemens.Automation.Basics.Xml.SecureXmlReaderSettings.CreateXmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            settings.NameTable = new NameTable();
            // The reader is closed in the finally block, so the file handle is released even when
            // parsing throws.
            XmlReader reader = XmlReader.Create(filename, settings);
            try
            {
            // Set when the closing Content tag turns up inside a UIContent section; it lets the
            // outer loop stop as well, because the break in the inner loop only leaves that loop.
            var flagReaderClose = false;
            // The loop ends only when the reader stands on the closing Content end element; each
            // switch branch must move the reader forward or the loop would test the same node
            // again.
            while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == "Content")) //While elements are present
            {
                switch (reader.Name)
                {
                    case "UIContent":
                        // Scans the UIContent section node by node until its closing tag.
                        while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == "UIContent"))
                        {
                            if (reader.NodeType == XmlNodeType.Element && reader.Name == "UIResource")
                            {
                                // The reader is advanced here only by the call, never in this
                                // loop, so Read_Instruction_Set has to move the reader past the
                                // UIResource element it was handed.
                                Read_Instruction_Set(reader, libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt);
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Content")
                            {
                                //close to break out of while, if reader is corrupt
                                flagReaderClose = true;
                                break;
                            }
                            else
                            {
                                reader.Read();
                            }
                        }
                        // Moves past the closing UIContent tag (or past the Content end tag when
                        // the flag was set) before the outer loop looks at the next node.
                        reader.Read();
                        break;
                    default:
                        reader.Read();
                        break;
                } //switch
                if (flagReaderClose)
                {
                    break;
                }
            }//while
            // Both classic-name tables are handed to ClearNotUniqueClassicNames only after the
            // loop has ended, so the call sees everything collected during the whole read.
            ClearNotUniqueClassicNames(m_PlcDefaultNsClassicNameHtTypeGuidHt);
            ClearNotUniqueClassicNames(m_PlcFailsafeNsClassicNameHtTypeGuidHt);
            }
            finally
            {
                reader.Close();
            }
        }

        // Need to add the latest version in a HT with display versions
        private void GetDerivedAndLatestVersions(
            IDictionary<Guid, IDictionary<Guid, IDictionary<string, string>>> typeGuidDerivedTypeGuidHtPlcLatestDisplayVersionHt,
            IDictionary<Guid, IDictionary<string, string>> typeGuidPlcLatestDisplayVersionHt)
        {
            // Fills both caller-owned dictionaries in two passes over every version guid. The
            // second pass compares against results of the first pass, so the order of the two
            // loops must stay as it is.
            if (typeGuidDerivedTypeGuidHtPlcLatestDisplayVersionHt == null)
            {
                throw new ArgumentNullException("typeGuidDerivedTypeGuidHtPlcLatestDisplayVersionHt");
            }
            if (typeGuidPlcLatestDisplayVersionHt == null)
            {
                throw new ArgumentNullException("typeGuidPlcLatestDisplayVersionHt");
            }

            // 1) Collect the highest version of the elements for every supported controller
            foreach (Guid versionGuid in VersionGuidCommonLibInfoInternalElementNodeHt.Keys)
            {
                // Pass 1 builds typeGuid -> plc -> display version, keeping per plc the version
                // for which CompareDisplayVersions against the stored one is positive. Example: if
                // one version guid gives "V1.0" for a plc, it is stored; a later one whose string
                // compares greater replaces it.
                Guid typeGuid = VersionGuidCommonLibInfoInternalElementNodeHt[versionGuid].TypeGuid;
                IDictionary<string, TypeInfoContainer> plcHtTypeInfoHt;
                // Version guids whose type has no per-plc type info are skipped in both passes.
                if (TypeGuidPlcHtTypeInfoHt.TryGetValue(typeGuid, out plcHtTypeInfoHt))
                {
                    IDictionary<string, string> versionListHt;
                    if (typeGuidPlcLatestDisplayVersionHt.TryGetValue(typeGuid, out versionListHt))
                    {
                        foreach (string plc in plcHtTypeInfoHt.Keys)
                        {
                            string d;
                            // A plc in which this version guid has no display version leaves the
                            // stored value unchanged.
                            if (!(plcHtTypeInfoHt[plc].VersionGuidDisplayVersionHt.TryGetValue(versionGuid, out d))) continue;

                            string c;
                            if (!(versionListHt.TryGetValue(plc, out c)))
                            {
                                versionListHt.Add(plc, d);
                            }
                            else if (CompareDisplayVersions(d, c) > 0)
                            {
                                //remove and readd instead of modifying to change the order.
                                versionListHt.Remove(plc);
                                versionListHt.Add(plc, d);
                            }
                        }
                    }
                    else
                    {
                        // First version guid of this type: a fresh per-plc table is created and
                        // filled without comparing.
                        typeGuidPlcLatestDisplayVersionHt.Add(typeGuid, new PEDictionary<string, string>());
                        foreach (string plc in plcHtTypeInfoHt.Keys)
                        {
                            // A null version table drops the whole entry for the type, including
                            // plcs already added in this loop. Because the entry is gone, each
                            // later version guid of the same type enters this branch again and
                            // ends the same way.
                            if (plcHtTypeInfoHt[plc].VersionGuidDisplayVersionHt == null)
                            {
                                //Only macros have a empty dict
                                typeGuidPlcLatestDisplayVersionHt.Remove(typeGuid);
                                break;
                            }
                            string vStr;
                            if (!plcHtTypeInfoHt[plc].VersionGuidDisplayVersionHt.TryGetValue(versionGuid, out vStr)) continue;
                            typeGuidPlcLatestDisplayVersionHt[typeGuid].Add(plc, vStr);
                        }
                    }
                }
            }

            // 2) Get the next highest volume for derived elements for all supported controllers, that are
            //  marked as latest version for the typeGuid ( on the main element is its the latest version in the actual project for the typicalGuid)
            foreach (Guid versionGuid in VersionGuidCommonLibInfoInternalElementNodeHt.Keys)
            {
                // Pass 2 looks only at version guids that carry derived-from pairs (derived-from
                // version guid -> derived-from type guid). It records, per plc, the display
                // version of the derived-from element, stored under typeGuid ->
                // derivedFromTypeGuid -> plc.
                if (VersionGuidCommonLibInfoInternalElementNodeHt[versionGuid].DerivedFromVersionTypeGuidHt != null)
                {
                    Guid typeGuid = VersionGuidCommonLibInfoInternalElementNodeHt[versionGuid].TypeGuid;
                    IDictionary<string, TypeInfoContainer> plcHtTypeInfoHt;
                    if (TypeGuidPlcHtTypeInfoHt.TryGetValue(typeGuid, out plcHtTypeInfoHt))
                    {
                        foreach (Guid derivedFromVersionGuid in
                                 VersionGuidCommonLibInfoInternalElementNodeHt[versionGuid].DerivedFromVersionTypeGuidHt.Keys)
                        {
                            Guid derivedFromTypeGuid =
                                VersionGuidCommonLibInfoInternalElementNodeHt[versionGuid].DerivedFromVersionTypeGuidHt[derivedFromVersionGuid];
                            IDictionary<Guid, IDictionary<string, string>> derivedTypeGuidPlcHtLatestVersionHt;
                            if (typeGuidDerivedTypeGuidHtPlcLatestDisplayVersionHt.TryGetValue(typeGuid, out derivedTypeGuidPlcHtLatestVersionHt)) //If TypeGuid exists
                            {
                                IDictionary<string, string> derivedPlcHtLatestVersionHt;
                                if (derivedTypeGuidPlcHtLatestVersionHt.TryGetValue(derivedFromTypeGuid, out derivedPlcHtLatestVersionHt)) //If derivedTypeGuid exists
                                {
                                    // Plcs are taken from the derived-from type's table, and the
                                    // indexer requires that type to have an entry in
                                    // TypeGuidPlcHtTypeInfoHt.
                                    foreach (string plc in TypeGuidPlcHtTypeInfoHt[derivedFromTypeGuid].Keys)
                                    {
                                        // Is latest versionGuid and latest typeGuid
                                        if (plcHtTypeInfoHt.ContainsKey(plc) && plcHtTypeInfoHt[plc].VersionGuidDisplayVersionHt.ContainsKey(versionGuid) &&
                                            typeGuidPlcLatestDisplayVersionHt[typeGuid][plc] == plcHtTypeInfoHt[plc].VersionGuidDisplayVersionHt[versionGuid])
                                        {
                                            TypeInfoContainer derivedTypeInfoContainer = GetTypeInfo(plc, derivedFromTypeGuid);
                                            // A derived-from version guid with no display version
                                            // for this plc adds nothing.
                                            if (derivedTypeInfoContainer.VersionGuidDisplayVersionHt.ContainsKey(derivedFromVersionGuid))
                                            {
                                                if (!derivedPlcHtLatestVersionHt.ContainsKey(plc))
                                                {
                                                    derivedPlcHtLatestVersionHt.Add(plc,
                                                        derivedTypeInfoContainer.VersionGuidDisplayVersionHt[derivedFromVersionGuid]);
                                                }
                                                else
                                                {
                                                    string tmpDerivedVersionStr =
                                                        derivedTypeInfoContainer.VersionGuidDisplayVersionHt[derivedFromVersionGuid];
                                                    string tmpExistingVersionStr = derivedPlcHtLatestVersionHt[plc];
                                                    // When several latest versions point at different
                                                    // derived-from versions for the same plc, the one
                                                    // whose string compares greater under
                                                    // CompareDisplayVersions is kept.
                                                    if (CompareDisplayVersions(tmpDerivedVersionStr, tmpExistingVersionStr) > 0)
                                                    {
                                                        derivedPlcHtLatestVersionHt.Remove(plc);
                                                        derivedPlcHtLatestVersionHt.Add(plc, tmpDerivedVersionStr);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The derived-from table is new here, so each plc is added at
                                    // most once in this loop and no comparison is needed.
                                    derivedTypeGuidPlcHtLatestVersionHt.Add(derivedFromTypeGuid, new PEDictionary<string, string>());
                                    foreach (string plc in TypeGuidPlcHtTypeInfoHt[derivedFromTypeGuid].Keys)
                                    {
                                        // Is latest versionGuid and latest typeGuid
                                        if (plcHtTypeInfoHt.ContainsKey(plc) && plcHtTypeInfoHt[plc].VersionGuidDisplayVersionHt.ContainsKey(versionGuid) &&
                                            typeGuidPlcLatestDisplayVersionHt[typeGuid][plc] == plcHtTypeInfoHt[plc].VersionGuidDisplayVersionHt[versionGuid])
                                        {
                                            TypeInfoContainer derivedTypeInfoContainer = GetTypeInfo(plc, derivedFromTypeGuid);
                                            if (derivedTypeInfoContainer.VersionGuidDisplayVersionHt.ContainsKey(derivedFromVersionGuid))
                                            {
                                                typeGuidDerivedTypeGuidHtPlcLatestDisplayVersionHt[typeGuid][derivedFromTypeGuid].Add(plc,
                                                    derivedTypeInfoContainer.VersionGuidDisplayVersionHt[derivedFromVersionGuid]);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {																	//If TypeGuid does not exist
                                // Neither the type nor the derived-from type has an entry yet.
                                // Both levels are created, then filled under the same
                                // latest-version test as above.
                                typeGuidDerivedTypeGuidHtPlcLatestDisplayVersionHt.Add(typeGuid,
                                    new PEDictionary<Guid, IDictionary<string, string>>());
                                typeGuidDerivedTypeGuidHtPlcLatestDisplayVersionHt[typeGuid].Add(derivedFromTypeGuid, new PEDictionary<string, string>());
                                foreach (string plc in TypeGuidPlcHtTypeInfoHt[derivedFromTypeGuid].Keys)
                                {
                                    // Is latest versionGuid and latest typeGuid
                                    if (plcHtTypeInfoHt.ContainsKey(plc) && plcHtTypeInfoHt[plc].VersionGuidDisplayVersionHt.ContainsKey(versionGuid) &&
                                        typeGuidPlcLatestDisplayVersionHt[typeGuid][plc] == plcHtTypeInfoHt[plc].VersionGuidDisplayVersionHt[versionGuid])
                                    {
                                        TypeInfoContainer derivedTypeInfoContainer = GetTypeInfo(plc, derivedFromTypeGuid);
                                        if (derivedTypeInfoContainer.VersionGuidDisplayVersionHt.ContainsKey(derivedFromVersionGuid))
                                        {
                                            typeGuidDerivedTypeGuidHtPlcLatestDisplayVersionHt[typeGuid][derivedFromTypeGuid].Add(plc,
                                                derivedTypeInfoContainer.VersionGuidDisplayVersionHt[derivedFromVersionGuid]);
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
        /// Returns true only after every check passes, in this order: a non-null lib version and
        /// non-empty version guid, known type info for the plc, the major and then the minor
        /// version visible for the type, a known element node, a matching major version, and
        /// finally LibraryVersionService.
        /// </summary>
        public bool CheckIfElementIsAvailableInLibVersion(string plc, Guid typeGuid, Guid versionGuid, string libDisplayVersion)
        {
            //certain conditions terminate the check immediately
            if (libDisplayVersion == null || Guid.Empty == versionGuid)
            {
                return false;
            }

            // normally a star as suffix is used whenever the version is considered to be not fixed, eg. version su latest version of the type
            // For the innner logic '..xs block use the minor version  depending on multiple conditions of the source plc and target plc. This behavior is not
            // given for the lib version, remove the star here. Any visible wildcard for completly open types are solved when the version is requested.
            if (libDisplayVersion.EndsWith("*"))
            {
                // Example: "V16.1*" becomes "V16.1". The star-free string is also what is passed
                // to LibraryVersionService at the end.
                libDisplayVersion = libDisplayVersion.Remove(libDisplayVersion.Length - 1); //remove the star by using length-1
            }

            // split the minorversion from the majorversion and convert the strings to integer.
            string[] tempVersionParts = libDisplayVersion.Split('.');
            TypeInfoContainer tic;

            // Type info is checked before the version string is parsed, so an unknown type returns
            // false even for a version string that would not parse.
            if (!TryGetTypeInfo(plc, typeGuid, out tic))
            {
                //no typeInfoContainer available, an direct acccess of all members would cause an execption, so the check terminates.
                return false;
            }

            // Expects at least two dot-separated parts, with a one-character prefix before the
            // major number. Example: "V16.1" splits into "V16" and "1", which gives major 16 and
            // minor 1. Fewer parts or non-numeric text throws rather than returning false.
            int majorVersion = int.Parse(tempVersionParts[0].Remove(0, 1));
            int minorVersion = int.Parse(tempVersionParts[1]);

            //test if the majorVersion is visible for the typeGuid.
            //  Necessary to check corner cases of preselected elements as part of a user macro with a the wrong libversion infromation
            if (!tic.LibVersionsList.ContainsKey(majorVersion))
            {
                // ContainsKey is checked first because the indexer below would throw on a missing
                // major version.
                return false;
            }

            //test if the minorVersion is visible for the typeGuid. use the TypeInfoContainer.LibVersionsList
            //The list can be null, an indicator the main version is completly visible
            //This prevents an exception when the dictionary has not the searched entry ( wrong version 16.99*)
            if (!(tic.LibVersionsList[majorVersion] == null || tic.LibVersionsList[majorVersion].Contains(minorVersion)))
            {
                // Example: LibVersionsList[16] = {0, 2} rejects minor 1 but accepts minor 2; a
                // null list accepts any minor.
                return false;
            }
            //get the information from the InternalElement, which version is the main creation version. The information is directly created by the merging
            //code, so corner cases of typicals integration should not occour.
            InternalElementNode ien;
            if (!(VersionGuidCommonLibInfoInternalElementNodeHt.TryGetValue(versionGuid, out ien)))
            {
                return false;
            }
            // Only the first dot-separated part of the creation version is used below, compared
            // with its prefix kept (for example "V16").
            string[] tempCreatedVersionParts = ien.CreatedByLibVersion.Split('.');

            // Passes when the element was created in the requested major version, or when that
            // major version string, such as "V16", is in UsingByLibMajorVersionList.
            if (tempCreatedVersionParts[0] != tempVersionParts[0] && !ien.UsingByLibMajorVersionList.Contains(tempVersionParts[0]))
            {
                return false;
            }

            //test if the Element is available in the version.
            //The first parameter determines if minor versions are  treated as switchable for this family.
            if (LibraryVersionService.CheckIfElementVersionIsAvailable(m_LibGuidSwitchMinorHt[tic.LibGuid], libDisplayVersion, ien.CreatedByLibVersion, ien.UsingByLibVersionList, ien.UsingByLibMajorVersionList))
            {
                return true;
            }

            return false;
        }

        #endregion
        #region ILCSResourceManger interface members

        /// <summary>
        /// returns all GUIDs of imagemaps which can be requested by <see cref="GetImageResource"/> method
        /// </summary>
        public IDictionary<string, LCSImageResource> ImageResourceDict
        {
            get
            {
                WaitForReadFinished();
                return m_ImageResourceDict;
            }
        }

        public IDictionary<string, string> PrivateCompilerDict
        {
            get
            {
                WaitForReadFinished();
                return m_PrivateCompilerDict;
            }
        }

        public List<InternalNode> InternalPaletteNodeList
        {
            get
            {
                WaitForReadFinished();
                return m_InternalPaletteNodeList;
            }
        }

        /// <summary>
        /// Tries the per-plc name table of the namespace first, then the per-plc classic-name
        /// table. Example: a name found in both returns the guid from the name table. Guid.Empty
        /// means neither table for this plc holds the name.
        /// </summary>
        public Guid GetTypeGuidByName(string searchName, string plc, LibraryElementNamespace libNamespace)
        {
            IDictionary<string, Guid> hlp;
            Guid guid;
            if (PlcNameHtTypeGuidHt(libNamespace).TryGetValue(plc, out hlp))
            {
                if (hlp.TryGetValue(searchName, out guid))
                    return guid;
            }
            if (PlcClassicNameHtTypeGuidHt(libNamespace).TryGetValue(plc, out hlp))
            {
                if (hlp.TryGetValue(searchName, out guid))
                    return guid;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Returns null when no table holds the name. With searchFailsafeFirst, the failsafe tables
        /// are consulted first, and a hit there wins over a default entry with the same name.
        /// </summary>
        public TypeInfoContainer LookupTypeInfoByName(string typeName, string plc, bool searchFailsafeFirst)
        {
            PlcInfoContainer plcInfoContainer = GetPlcInfo(plc);
            TypeInfoContainer type;
            PEDictionary<string, TypeInfoContainer> data;

            if (searchFailsafeFirst)
            {
                data = plcInfoContainer.FTypeNameTypeInfoHt;
                // The per-controller cache is filled only while it is empty, so it is built on
                // first use. If the sources give nothing, the fill is tried again on every call.
                if (data.Count == 0)
                {
                    AddTypeNameAndGuid(data, plc, m_PlcFailsafeNsNameHtTypeGuidHt);
                    AddTypeNameAndGuid(data, plc, m_PlcFailsafeNsClassicNameHtTypeGuidHt);
                }
                if (data.TryGetValue(typeName, out type))
                {
                    return type;
                }
            }

            data = plcInfoContainer.TypeNameTypeInfoHt;
            if (data.Count == 0)
            {
                // Order matters: the first source that adds a name keeps it, and a later source
                // that maps the same name to another guid makes AddTypeNameAndGuid throw.
                AddTypeNameAndGuid(data, plc, m_PlcDefaultNsNameHtTypeGuidHt);
                AddTypeNameAndGuid(data, plc, m_PlcDefaultNsClassicNameHtTypeGuidHt);
                // Only the default cache also takes block names from the controller's
                // TypeBlockNameTypeGuidHt; the failsafe cache does not.
                AddTypeNameAndGuid(data, plc, plcInfoContainer.TypeBlockNameTypeGuidHt);
            }
            data.TryGetValue(typeName, out type);
            return type; // may be null
        }

        private void AddTypeNameAndGuid(PEDictionary<string, TypeInfoContainer> data, string plc, IDictionary<string, IDictionary<string, Guid>> source)
        {
            // Picks the plc's table from the per-plc source; the overload below returns early when
            // it is handed null.
            AddTypeNameAndGuid(data, plc, source.TryGetValue(plc));
        }

        private void AddTypeNameAndGuid(PEDictionary<string, TypeInfoContainer> data, string plc, IDictionary<string, Guid> source)
        {
            if (source == null)
                return;
            foreach (KeyValuePair<string, Guid> entry in source)
            {
                // ignore parsable names of type guids!
                Guid e;
                // Keys that parse as a Guid are not added, so the cache holds only names.
                if (Guid.TryParse(entry.Key, out e))
                    continue;
                TypeInfoContainer typeInfo;
                // A name already present with the same guid is skipped; with a different guid the
                // sources disagree, and NotSupportedException stops the fill.
                if (data.TryGetValue(entry.Key, out typeInfo))
                {
                    // check plausibility
                    if (typeInfo.TypeGuid != entry.Value)
                    {
                        throw new NotSupportedException();
                    }
                }
                else
                {
                    // type info not known yet
                    typeInfo = GetTypeInfo(plc, entry.Value);
                    data.Add(entry.Key, typeInfo);
                }
            }
        }

        public Guid GetTypeGuidByS7CodeBlockNameForTypes(string searchName, string plc)
        {
            // used by generic plugin to retrieve additional block infos in the DOL for AnyPb which are used for UI purposes
            return GetPlcInfo(plc).TypeBlockNameTypeGuidHt.TryGetValue(searchName);
        }

        /// <summary>
        /// Maps a block class and number to the type guid of the controller's library element.
        /// Classes outside the seven handled here give PlcLibElementTypeId.Empty. When the number
        /// is found, the extra checks below can still turn the result into Empty.
        /// </summary>
        public PlcLibElementTypeId GetTypeGuidByBlockTypeAndNumber(BlockClass blockType, int number, ICoreObject controllerTarget)
        {
            PEDictionary<int, Guid> numTypeGuidHt;
            var plcInfoContainer = GetPlcInfo(controllerTarget);

            // all code supported together with ienumvalidatebehavior usage and other places using this method.
            switch (blockType)
            {
                case BlockClass.SFB: numTypeGuidHt = plcInfoContainer.SfbNumHtTypeGuidHt; break;
                case BlockClass.SFC: numTypeGuidHt = plcInfoContainer.SfcNumHtTypeGuidHt; break;
                case BlockClass.FB: numTypeGuidHt = plcInfoContainer.FBNumHtTypeGuidHt; break;
                case BlockClass.FC: numTypeGuidHt = plcInfoContainer.FCNumHtTypeGuidHt; break;
                case BlockClass.UDT: numTypeGuidHt = plcInfoContainer.UDTNumHtTypeGuidHt; break;
                // DB numbers are looked up in the controller's SDT table.
                case BlockClass.DB: numTypeGuidHt = plcInfoContainer.SDTNumHtTypeGuidHt; break;
                case BlockClass.FBT: numTypeGuidHt = plcInfoContainer.FBTNumHtTypeGuidHt; break;
                default: return PlcLibElementTypeId.Empty;
            }

            Guid guid;
            // When the number is not in the table the checks are skipped, and the guid left by
            // TryGetValue is wrapped at the end.
            if (numTypeGuidHt.TryGetValue(number, out guid))
            {
                switch (blockType)
                {
                    case BlockClass.SFC:
                    case BlockClass.SFB:
                        // The cast requires the target info of the controller to be a
                        // VELVOTROInfo.
                        var plcInfo = (VELVOTROInfo)IecplUtilities.GetTargetInfo(controllerTarget);
                        PEDictionary<int, int> sfbSfcNumVersionHt =
                            blockType == BlockClass.SFB ?
                            plcInfo.MDD.EditAttributes.SfbVersionDictionary : plcInfo.MDD.EditAttributes.SfcVersionDictionary;
                        //A System Function Block with no entry should not be selectable
                        // (see behavior of the S7-Code Editor)
                        if (!sfbSfcNumVersionHt.ContainsKey(number))
                        {
                            return PlcLibElementTypeId.Empty;
                        }
                        break;
                    case BlockClass.FC:
                    case BlockClass.FB:
                        var setttingsService = m_WorkingContext.GetCommonService<ISettingsService>();
                        //check if suppressing is possible
                        if (setttingsService.SettingExists("Simatic/Lang/IecplPlugin/SuppressLibCall.enabled")
                            && setttingsService.GetValue<bool>("Simatic/Lang/IecplPlugin/SuppressLibCall.enabled"))
                        {
                            return PlcLibElementTypeId.Empty;
                        }
                        break;
                }
            }
            return new PlcLibElementTypeId(guid);
        }

        public IDictionary<string, IDictionary<string, Guid>> PlcNameHtTypeGuidHt(LibraryElementNamespace libNamespace)
        {
            WaitForReadFinished();
            // Any namespace other than FAILSAFE selects the default tables.
            if (libNamespace == LibraryElementNamespace.FAILSAFE)
            {
                return m_PlcFailsafeNsNameHtTypeGuidHt;
            }
            return m_PlcDefaultNsNameHtTypeGuidHt;
        }

        public IDictionary<string, IDictionary<string, Guid>> PlcClassicNameHtTypeGuidHt(LibraryElementNamespace libNamespace)
        {
            WaitForReadFinished();
            if (libNamespace == LibraryElementNamespace.FAILSAFE)
            {
                return m_PlcFailsafeNsClassicNameHtTypeGuidHt;
            }
            return m_PlcDefaultNsClassicNameHtTypeGuidHt;
        }

        /// <summary>
        /// Picks the duplicate classic-name table of the namespace. Unlike PlcNameHtTypeGuidHt and
        /// PlcClassicNameHtTypeGuidHt, it returns the field without calling WaitForReadFinished.
        /// </summary>
        public IDictionary<string, IDictionary<string, List<Guid>>> PlcDuplicateClassicNameHtTypeGuidHt(LibraryElementNamespace libNamespace)
        {
            if (libNamespace == LibraryElementNamespace.FAILSAFE)
            {
                return m_PlcFailsafeNsDuplicateClassicNameHtTypeGuidHt;
            }
            return m_PlcDefaultNsDuplicateClassicNameHtTypeGuidHt;
        }

        /// <summary>
        /// Returns a new dictionary holding only numbers present both in the target's SFB version
        /// dictionary and in the library's SFB table. Example: the target lists {1, 2}, the library
        /// has {2, 3}, and the result is {2} with the library guid. Changing the result does not
        /// touch either source.
        /// </summary>
        public PEDictionary<int, Guid> SfbNumHtTypeGuidHt(ICoreObject controllerTarget)
        {
            var result = new PEDictionary<int, Guid>();

            //Filter the Number to Guid Hashtable by the available SFB, dependend on the letest project version.
            //keep possible incompatbilities related to the used family of the controller target.
            var sfbSfcNumVersionHt = IecplUtilities.GetTargetInfo(controllerTarget).MDD.EditAttributes.SfbVersionDictionary;
            var plcNumVersionHt = GetPlcInfo(controllerTarget).SfbNumHtTypeGuidHt;
            foreach (var p in sfbSfcNumVersionHt.Keys)
            {
                Guid guid;
                if (plcNumVersionHt.TryGetValue(p, out guid))
                {
                    result.Add(p, guid);
                }
            }
            return result;
        }

        /// <summary>
        /// Gives the same intersection as the SFB variant for SFC numbers. Here the library table
        /// drives the loop and the target dictionary is only tested.
        /// </summary>
        public PEDictionary<int, Guid> SfcNumHtTypeGuidHt(ICoreObject controllerTarget)
        {
            var result = new PEDictionary<int, Guid>();

            //Filter the Number to Guid Hashtable by the available SFC, dependend on the letest project version.
            //keep possible incompatbilities related to the used family of the controller target.
            var sfbSfcNumVersionHt = IecplUtilities.GetTargetInfo(controllerTarget).MDD.EditAttributes.SfcVersionDictionary;
            var plcNumVersionHt = GetPlcInfo(controllerTarget).SfcNumHtTypeGuidHt;
            foreach (var p in plcNumVersionHt.Keys)
            {
                if (sfbSfcNumVersionHt.ContainsKey(p))
                {
                    result.Add(p, plcNumVersionHt[p]);
                }
            }
            return result;
        }


        /// <summary>
        /// Returns the value that the TryGetValue extension gives for an unknown version guid,
        /// without throwing.
        /// </summary>
        internal VersionInfoContainer GetVersionInfoContainer(ICoreObject controllerTarget, Guid vGuid)
        {
            var ht = GetPlcInfo(controllerTarget).VersionGuidVersionInfoHt;
            var v = ht.TryGetValue(vGuid);

            return v;
        }

        public IDictionary<Guid, InternalElementNode> VersionGuidCommonLibInfoInternalElementNodeHt
        {
            get
            {
                WaitForReadFinished();
                return m_VersionGuidCommonLibInfoInternalElementNodeHt;
            }
        }

        public IDictionary<Guid, IDictionary<string, InternalElementPart>>
            VersionGuidCommonLibInfoS7CodeBlockNameHtInternalElementPartHt
        {
            get
            {
                WaitForReadFinished();
                return m_VersionGuidCommonLibInfoS7CodeBlockNameHtInternalElementPartHt;
            }
        }

        public IDictionary<Guid, IDictionary<string, InternalElementPLCSpezifica>> VersionGuidCommonLibInfoPLCFamilyHtInternalElementPLCSpezificaHt
        {
            get
            {
                WaitForReadFinished();
                return m_VersionGuidCommonLibInfoPLCFamilyHtInternalElementPLCSpezificaHt;
            }
        }

        #endregion
        public IDictionary<string, IDictionary<string, Guid>> PLangNameHtVersionGuidHt
        {
            get
            {
                WaitForReadFinished();
                return m_PLangNameHtVersionGuidHt;
            }
        }

        internal PEDictionary<Guid, IDictionary<string, TypeInfoContainer>> TypeGuidPlcHtTypeInfoHt
        {
            get
            {
                WaitForReadFinished();
                return m_TypeGuidPlcHtTypeInfoHt;
            }
        }

        /// <summary>
        /// This is an iterator, so WaitForReadFinished runs at the first MoveNext, not when the
        /// method is called. It yields one tuple per type guid and plc pair, carrying the type id,
        /// the plc name and the type info.
        /// </summary>
        internal IEnumerable<Tuple<PlcLibElementTypeId, string, TypeInfoContainer>> EnumerateTypeInfos()
        {
            WaitForReadFinished();

            foreach (var kv1 in m_TypeGuidPlcHtTypeInfoHt)
            {
                var typeId = new PlcLibElementTypeId(kv1.Key);
                foreach (var kv2 in kv1.Value)
                {
                    yield return Misc.MakeTuple(typeId, kv2.Key, kv2.Value);
                }
            }
        }

        /// <summary>
        /// Returns null when the type guid is unknown; otherwise the result is whatever the per-plc
        /// table's TryGetValue leaves for the plc.
        /// </summary>
        public TypeInfoContainer GetTypeInfo(string plc, Guid typeGuid)
        {
            TypeInfoContainer container;
            TryGetTypeInfo(plc, typeGuid, out container);
            return container;
        }

        /// <summary>
        /// Two-level lookup, first by type guid and then by plc. The out value is set to null only
        /// when the type guid itself is missing.
        /// </summary>
        internal bool TryGetTypeInfo(string plc, Guid typeGuid, out TypeInfoContainer typeInfoContainer)
        {
            WaitForReadFinished();

            IDictionary<string, TypeInfoContainer> subDict;
            if (m_TypeGuidPlcHtTypeInfoHt.TryGetValue(typeGuid, out subDict))
            {
                return subDict.TryGetValue(plc, out typeInfoContainer);
            }
            typeInfoContainer = null;
            return false;


        }


        public IDictionary<Guid, string> LibGuidLatestDisplayVersionHt
        {
            get
            {
                WaitForReadFinished();
                return m_LibGuidLatestDisplayVersionHt;
            }
        }

        public IDictionary<Guid, string> LibGuidAndAssociatedProjectName
        {
            get
            {
                WaitForReadFinished();
                return m_ProjectPathToConsistingLibraryGuidsDictionary;
            }
        }

        internal IDictionary<Guid, IDictionary<string, IDictionary<long, LibMajorMinorVersion>>> LibGuidPlcHtLanguageLevelLatestDisplayVersionHt
        {
            get
            {
                WaitForReadFinished();
                return m_LibGuidPlcHtLanguageLevelLatestDisplayVersionHt;
            }
        }

        public IDictionary<Guid, bool> LibGuidSwitchMinorHt
        {
            get
            {
                WaitForReadFinished();
                return m_LibGuidSwitchMinorHt;
            }
        }

        /// <summary>
        /// Built from m_LibGuidHtMajorVersionMinorVersionHt on the first get and cached in a
        /// separate field; later gets return the same instance without rebuilding it.
        /// </summary>
        public PEDictionary<Guid, IDictionary<int, List<int>>> LibGuidHtMajorVersionMinorVersionHt
        {
            get
            {
                WaitForReadFinished();
                return m_LibGuidHtMajorVersionMinorVersion ?? (m_LibGuidHtMajorVersionMinorVersion = GetLibGuidHtMajorVersionMinorVersionHt());
            }
        }
        /// <summary>
        /// Keeps only entries whose IsCreatedBy is set and collects their Version under library and
        /// major version. Example: major 16 with entries 0 (created) and 1 (not created) gives 16
        /// -&gt; [0]. Libraries or majors with no such entry are left out entirely.
        /// </summary>
        private PEDictionary<Guid, IDictionary<int, List<int>>> GetLibGuidHtMajorVersionMinorVersionHt()
        {
            WaitForReadFinished();
            var retVal = new PEDictionary<Guid, IDictionary<int, List<int>>>();
            foreach (Guid libGuid in m_LibGuidHtMajorVersionMinorVersionHt.Keys)
            {
                foreach (int mj in m_LibGuidHtMajorVersionMinorVersionHt[libGuid].Keys)
                {
                    foreach (var infoContainter in m_LibGuidHtMajorVersionMinorVersionHt[libGuid][mj])
                    {
                        if (!infoContainter.IsCreatedBy)
                        {
                            continue;
                        }
                        if (!retVal.ContainsKey(libGuid))
                        {
                            retVal.Add(libGuid, new PEDictionary<int, List<int>>());
                        }
                        if (!retVal[libGuid].ContainsKey(mj))
                        {
                            retVal[libGuid].Add(mj, new List<int>());
                        }
                        retVal[libGuid][mj].Add(infoContainter.Version);
                    }
                }
            }
            return retVal;
        }

        public PEDictionary<PlcLibElementVersionId, List<InternalElementNode>> VersionGuidDerivesToVersionTypeGuidHt
        {
            get
            {
                WaitForReadFinished();
                return m_VersionGuidDerivesToVersionTypeGuidHt;
            }
        }

        public ISysLibResourceManagerPrivate SysLibResourceManagerInternal
        {
            get
            {
                // The resource manager is loaded through WorkingContext.LoadDlc on first access
                // unless the setter has already assigned one.
                if (m_SysLibResourceManager == null)
                {
                    m_SysLibResourceManager = WorkingContext.LoadDlc<ISysLibResourceManagerPrivate>("Siemens.Simatic.PlcLanguages.BlockLogic.SysLibResourceManager");
                }

                return m_SysLibResourceManager;
            }
            set { m_SysLibResourceManager = value; }
        }

        public IInstructionProfileService InstructionProfileService
        {
            get { return m_InstructionProfileService; }
        }


        internal string CurrentProjectDisplayVersion
        {
            get
            {
                // Built from the three m_Es fields. Example: 14, 0 and 1 give "V14.0.1".
                return "V" + m_EsMajorVersion + "." + m_EsMinorVersion + "." + m_EsSpVersion;
            }
        }

        /// <summary>
        /// Drops the first character and parses the first two dot-separated parts. Example:
        /// "V14.0.1" gives "14.0.1", so major is 14 and minor is 0, and the third part is ignored.
        /// </summary>
        public static void DisplayVersionToMajorMinorVersions(string displayVersion, out int major, out int minor)
        {
            if (displayVersion == null)
            {
                throw new ArgumentNullException("displayVersion");
            }
            // DisplayVersion allway have the syntax Vlll.uuuu.su e.g. V14.0.1
            // Need to remove the prefix and transform each part in Int, whereby minor or major part should never be negative.
            displayVersion = displayVersion.Remove(0, 1);
            var tmpArr = displayVersion.Split('.');
            // No Exception handling -> should never occour
            minor = int.Parse(tmpArr[1]);
            major = int.Parse(tmpArr[0]);
        }

    }
    #endregion
}
