/*
 * Reads the feature, derivation, compatibility and argument sections of library element XML into
 * InternalElementNode objects, and builds the per-library and per-PLC version and language-level
 * tables of LcsResourceManager. Each Read_ method advances a shared XmlReader until the closing
 * tag of its own section, so the caller continues right after it. SaveLibVersionsForLibGuid and
 * SaveLanguageLevelForLibVersion record each element's major/minor version and its highest needed
 * language level. HashVersions then turns these into the latest display version per library and a
 * per-PLC, per-language-level version table, which ExtendHashedLibDisplayVersionForLanguageLevel
 * completes with the missing levels. m_LibGuidSwitchMinorHt is read by indexer for each library
 * Guid and decides whether minors are kept apart or folded into one entry per major. Further
 * helpers register block numbers and code block names per PLC, compare versions and collect
 * warnings about outdated derived elements.
 */
namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml;

    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Welrator.Lang.CrossReference.Impl;
    using Siemens.Welrator.Lang.Definitions;
    using Siemens.Welrator.Lang.Interface.PLInternal;
    using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
    using Siemens.Welrator.Lang.SystemLibrary.PLInternal;
    using Siemens.Welrator.Lang.SystemLibrary.PLInternal.LibraryContentService;
    using Siemens.Welrator.Lang.SystemLibrary.SystemLibraryTypeReference;
    using Siemens.Welrator.Lang.Toolbox;
    using Siemens.Welrator.Lang.Toolbox.DotNet;
    using Siemens.Welrator.Lang.Types;
    using Siemens.Welrator.Lang.SwTarget;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.Platform;

    internal sealed partial class LcsResourceManager : ILCSResourceManagerPrivate, ILCSResourceManagerInternal, IDlc
    {
        /// <summary>
        /// Decides by substring tests, not by exact names, so any family string that merely
        /// contains one of the markers counts. For example "S71500" matches none and gives false,
        /// while a string containing "S7400" anywhere gives true.
        /// </summary>
        private static bool IsClassicPlcByFamily(string controllerTargetFamily)
        {
            if (controllerTargetFamily.Contains("S7300"))
                return true;

            if (controllerTargetFamily.Contains("S7400"))
                return true;

            // A family containing "WinAC1500" skips the "PC" test but can still return true
            // through the "Unspecific" test below.
            if (!controllerTargetFamily.Contains("WinAC1500")) // WinAC1500 also contains PC, hence must exclusively be tested above for WinAC1500.
                if (controllerTargetFamily.Contains("PC"))
                    return true;

            if (controllerTargetFamily.Contains("Unspecific"))
                return true;

            return false;
        }

        /// <summary>
        /// Consumes nodes until the closing PLCFeature tag and hands each PLC start element, with
        /// its needed language level, to Read_Element_PLC. That branch calls no reader.Read itself,
        /// so Read_Element_PLC must move the reader on, or the loop would see the same node again.
        /// </summary>
        private void Read_Element_PLCFeature(XmlReader reader, InternalElementNode internalElementNodeElement, List<string> plcFamilyList)
        {
            while ((XmlNodeType.EndElement != reader.NodeType ||
                        !("PLCFeature" == reader.Name)))
            {
                if ((XmlNodeType.Element == reader.NodeType) && ("PLC" == reader.Name))
                {
                    var languageLevelString = reader.GetAttribute("NeededLanguageLevel");
                    // A missing or empty NeededLanguageLevel attribute means level 1, so
                    // NeededLanguageLevel="3" gives 3L and an absent attribute gives 1L. A
                    // non-numeric value makes long.Parse throw.
                    var languageLevel = !string.IsNullOrEmpty(languageLevelString) ? long.Parse(languageLevelString) : 1L;
                    Read_Element_PLC(reader, internalElementNodeElement, plcFamilyList, languageLevel);
                }
                else
                {
                    // Tested on any node type, so an opening or closing ProgrammingLanguages tag
                    // inside PLCFeature ends parsing with an exception.
                    if ("ProgrammingLanguages" == reader.Name)
                    {
                        string errorMessage = "This is a legacy not longer supported library format. Take a look at the new scheme and correct your file.";
                        throw new BlockLogicException(errorMessage);
                    }

                    reader.Read();
                }
            }
        }

        /// <summary>
        /// Fills the element's map from parent VersionGuid to parent TypeGuid and, in the shared
        /// reverse index m_VersionGuidDerivesToVersionTypeGuidHt, adds this element under each
        /// parent VersionGuid. Reading stops at the closing DerivedFrom tag.
        /// </summary>
        private void Read_DerivedFrom(XmlReader reader, InternalElementNode internalElementNodeElement)
        {
            if (internalElementNodeElement.IsLibraryElement != "LibType" &&
                    internalElementNodeElement.IsLibraryElement != "LibBasicType")
            {
                throw new BlockLogicException("Element DerivedFrom ist not allowed, when attribute IsLibraryElement != 'LibType' or 'LibBasicType'!");
            }
            else
            {
                // A new map replaces any map this element already had, so only the last
                // DerivedFrom section read for the element is kept in it.
                internalElementNodeElement.DerivedFromVersionTypeGuidHt = new PEDictionary<Guid, Guid>();
                while ((XmlNodeType.EndElement != reader.NodeType ||
                            !("DerivedFrom" == reader.Name)))
                {
                    // Any node named Element that is not an end tag counts as a parent reference;
                    // its TypeGuid and VersionGuid attributes are read before the reader moves on.
                    if ((XmlNodeType.EndElement != reader.NodeType) && ("Element" == reader.Name))
                    {
                        var parentTypeGuid = reader.ParseGuidAttribute("TypeGuid");
                        var parentVersionGuid = reader.ParseAttribute("VersionGuid", PlcLibElementVersionId.Parse);
                        internalElementNodeElement.DerivedFromVersionTypeGuidHt.Add((Guid)parentVersionGuid, parentTypeGuid);

                        List<InternalElementNode> elementsDerivingFrom;
                        // The reverse index maps a parent version to every element deriving from
                        // it; the list is created on first use, so two elements deriving from the
                        // same parent version end up in one list.
                        if (!m_VersionGuidDerivesToVersionTypeGuidHt.TryGetValue(parentVersionGuid, out elementsDerivingFrom))
                        {
                            elementsDerivingFrom = new List<InternalElementNode>();
                            m_VersionGuidDerivesToVersionTypeGuidHt.Add(parentVersionGuid, elementsDerivingFrom);
                        }

                        elementsDerivingFrom.Add(internalElementNodeElement);
                    }

                    reader.Read();
                }
            }
        }

        /// <summary>
        /// Shared reader for needed-feature sections: xmlNodeName is the closing tag that ends the
        /// loop. BooleanFeature entries go into booleanFeatures and IntegerFeature entries into
        /// integerFeatures, both keyed by their Name attribute; all other nodes are skipped.
        /// </summary>
        private static void Read_Element_NeededFeatures(XmlReader reader, String xmlNodeName, IDictionary<string, bool> booleanFeatures, IDictionary<string, InternalElementIntegerFeature> integerFeatures)
        {
            while ((XmlNodeType.EndElement != reader.NodeType ||
                        !(xmlNodeName == reader.Name)))
            {
                if ((XmlNodeType.EndElement != reader.NodeType))
                {
                    switch (reader.Name)
                    {
                        case "BooleanFeature":
                            // Boolean.Parse accepts "true"/"false" in any letter case and throws
                            // on anything else, so an invalid Value stops the whole read.
                            booleanFeatures.Add(reader.GetAttribute("Name"), Boolean.Parse(reader.GetAttribute("Value")));
                            reader.Read();
                            break;

                        case "IntegerFeature":
                            // The Relation attribute is kept as the raw string next to the parsed
                            // Value; a non-numeric Value makes Int32.Parse throw.
                            var integerFeature = new InternalElementIntegerFeature(
                            reader.GetAttribute("Relation"),
                                                                                                              Int32.Parse(reader.GetAttribute("Value")));
                            integerFeatures.Add(reader.GetAttribute("Name"), integerFeature);
                            reader.Read();
                            break;

                        default:
                            reader.Read();
                            break;
                    }
                }
                else
                    reader.Read();
            }
        }

        /// <summary>
        /// Collects every CompatibilityKey Key/Value pair up to the closing CompatibilityKeys tag
        /// and stores them for the given target. PlcSpecificaHt must already hold an entry for
        /// target when the copy starts.
        /// </summary>
        private static void Read_Element_CompatibilityKeys(XmlReader reader, string target, InternalElementNode internalElementNodeElement)
        {
            var keyValueSet = new List<KeyValuePair<string, string>>();
            while ((XmlNodeType.EndElement != reader.NodeType ||
                        !("CompatibilityKeys" == reader.Name)))
            {
                if ((XmlNodeType.EndElement != reader.NodeType))
                {
                    switch (reader.Name)
                    {
                        case "CompatibilityKey":
                            keyValueSet.Add(Misc.MakePair(reader["Key"], reader["Value"]));
                            reader.Read();
                            break;

                        default:
                            reader.Read();
                            break;
                    }
                }
                else
                    reader.Read();
            }

            // copy it to the HT
            internalElementNodeElement.PlcSpecificaHt[target].CompatibilityKeys = new string[keyValueSet.Count, 2];
            // Row i holds pair i, with column 0 as Key and column 1 as Value. With no keys the
            // array is 0 by 2 rather than null, so readers can always loop over its rows.
            for (int i = 0; i < keyValueSet.Count; i++)
            {
                internalElementNodeElement.PlcSpecificaHt[target].CompatibilityKeys[i, 0] = keyValueSet[i].Key;
                internalElementNodeElement.PlcSpecificaHt[target].CompatibilityKeys[i, 1] = keyValueSet[i].Value;
            }
        }

        /// <summary>
        /// Same pattern as Read_Element_CompatibilityKeys, but the pairs come from
        /// AdditionalArgument nodes and are stored on the element itself, not per target.
        /// </summary>
        private static void Read_Element_AdditionalArguments(XmlReader reader, InternalElementNode internalElementNodeElement)
        {
            var keyValueSet = new List<KeyValuePair<string, string>>();
            while ((XmlNodeType.EndElement != reader.NodeType ||
                        !("AdditionalArguments" == reader.Name)))
            {
                if ((XmlNodeType.EndElement != reader.NodeType))
                {
                    switch (reader.Name)
                    {
                        case "AdditionalArgument":
                            keyValueSet.Add(Misc.MakePair(reader["Key"], reader["Value"]));
                            reader.Read();
                            break;

                        default:
                            reader.Read();
                            break;
                    }
                }
                else
                    reader.Read();
            }

            // copy it to the HT
            internalElementNodeElement.AdditionalArguments = new string[keyValueSet.Count, 2];
            // Two arguments give a 2 by 2 array in document order; an empty section leaves a 0 by
            // 2 array.
            for (int i = 0; i < keyValueSet.Count; i++)
            {
                internalElementNodeElement.AdditionalArguments[i, 0] = keyValueSet[i].Key;
                internalElementNodeElement.AdditionalArguments[i, 1] = keyValueSet[i].Value;
            }
        }

        /// <summary>
        /// Registers typeGuid under blockNum in one dictionary per PLC, picked by dictionaryAccess
        /// from that PLC's info. The first registration wins, a repeat with the same Guid changes
        /// nothing, and a clash either throws (unique) or turns the slot into Guid.Empty.
        /// </summary>
        private void StoreNumToHt(string[] plcArray, int blockNum, Func<PlcInfoContainer, IDictionary<int, Guid>> dictionaryAccess, Guid typeGuid, Boolean unique)
        {
            foreach(var currentPlcName in plcArray)
            {
                var dictionaryToWorkOn = dictionaryAccess(GetPlcInfo(currentPlcName));

                Guid typeGuidHashedYet;
                if (dictionaryToWorkOn.TryGetValue(blockNum, out typeGuidHashedYet))
                {
                    if (typeGuid != typeGuidHashedYet)
                    {
                        if (unique)
                            throw new BlockLogicException("Type-Guid:" + typeGuid + " for BlockNum: " + blockNum + " on PLC: " + currentPlcName + " not equal with stored Type-Guid:" + typeGuidHashedYet);

                        // second use of the same BlockNum by types with different Type-Guids: Store Guid.Empty to say 'cannot be used on this PLC'
                        dictionaryToWorkOn[blockNum] = Guid.Empty;
                    }
                } else
                {
                    dictionaryToWorkOn.Add(blockNum, typeGuid);
                }
            }
        }

        /// <summary>
        /// Bug 46927: The LibraryService does not know About the Classic-Names we cannot check during the "build" we have to check with some logic here
        /// </summary>
        public void ClearNotUniqueClassicNames(IDictionary<string, IDictionary<string, Guid>> plcClassicNameHtTypeGuidHt)
        {
            // The outer null check is the only argument check; inner dictionaries are used as they
            // are.
            if (plcClassicNameHtTypeGuidHt == null)
                throw new ArgumentNullException("plcClassicNameHtTypeGuidHt");

            // Keys are copied into arrays before any removal, so the loops index the snapshots and
            // never enumerate a dictionary while it shrinks.
            var temp = plcClassicNameHtTypeGuidHt.Keys.ToArray();
            for (int i = plcClassicNameHtTypeGuidHt.Count; i > 0; i--)
            {
                // Removes every classic name whose Guid is Guid.Empty. After that, a PLC with no
                // names left is removed from the outer dictionary as well.
                var temp2 = plcClassicNameHtTypeGuidHt[temp[i - 1]].Keys.ToArray();
                for (int j = plcClassicNameHtTypeGuidHt[temp[i - 1]].Count; j > 0; j--)
                    if (Guid.Empty == plcClassicNameHtTypeGuidHt[temp[i - 1]][temp2[j - 1]])
                        plcClassicNameHtTypeGuidHt[temp[i - 1]].Remove(temp2[j - 1]);

                if (plcClassicNameHtTypeGuidHt[temp[i - 1]].Count == 0)
                    plcClassicNameHtTypeGuidHt.Remove(temp[i - 1]);
            }
        }

        /// <summary>
        /// Like StoreNumToHt with unique set, but keyed by S7 code block name in
        /// TypeBlockNameTypeGuidHt. The same name with the same Guid on a PLC is accepted again,
        /// while any other Guid throws.
        /// </summary>
        private void StoreS7CodeBlockName(string[] plcArray, String s7CodeBlockName, Guid typeGuid)
        {
            foreach (var currentPlcName in plcArray)
            {
                var dictionaryToWorkOn = GetPlcInfo(currentPlcName).TypeBlockNameTypeGuidHt;
                Guid typeGuidHashedYet;
                if (dictionaryToWorkOn.TryGetValue(s7CodeBlockName, out typeGuidHashedYet))
                {
                    if (typeGuid != typeGuidHashedYet)
                        throw new BlockLogicException("Type-Guid:" + typeGuid + " for S7CodeBlockName: " + s7CodeBlockName + " on PLC: " + currentPlcName + " not equal with stored Type-Guid:" +
                                                                        typeGuidHashedYet +
                                                                        " Partname must be unique within PLCFamily in the whole lib. Tip: Your LDT is already unique within PLCFamily. Take it as base for partname. Special for Failsafe: there are crossings with iecpl LDT-names, but we have no namespace for parts, so add the postfix 'F_' to your partname and you will have a unique one");

                }
                else
                {
                    dictionaryToWorkOn.Add(s7CodeBlockName, typeGuid);
                }
            }
        }

        /// <summary>
        /// Compares strings such as "V1.0" by major, then minor, as numbers: "V2.3" against "V2.10"
        /// gives -1, because 3 is less than 10. Parts after the minor are ignored, so "V1.0.1" and
        /// "V1.0" compare equal.
        /// </summary>
        public static int CompareDisplayVersions(String displayVersion1, String displayVersion2)
        {
            if (displayVersion1 == null)
                throw new ArgumentNullException("displayVersion1");

            if (displayVersion2 == null)
                throw new ArgumentNullException("displayVersion2");

            //Format der displayVersion  "V1.0"
            var tempVersionString1 = displayVersion1.Split('V');
            // Split('V') on "V1.0" yields an empty string and "1.0", so index 1 holds the number
            // part. A string without a 'V' makes this index throw, and a non-numeric part makes
            // int.Parse throw.
            var displayVersionSplitter1 = tempVersionString1[1].Split('.');
            var tempVersionString2 = displayVersion2.Split('V');
            var displayVersionSplitter2 = tempVersionString2[1].Split('.');

            var displayVersion1Major = int.Parse(displayVersionSplitter1[0]);
            var displayVersion1Minor = int.Parse(displayVersionSplitter1[1]);

            var displayVersion2Major = int.Parse(displayVersionSplitter2[0]);
            var displayVersion2Minor = int.Parse(displayVersionSplitter2[1]);

            if (displayVersion1Major > displayVersion2Major)
                return 1;

            if (displayVersion1Major < displayVersion2Major)
                return -1;

            // == Major
            if (displayVersion1Minor > displayVersion2Minor)
                return 1;

            if (displayVersion1Minor < displayVersion2Minor)
                return -1;

            // == Minor, additional check for Sp not possbile!
            return 0;
        }

        /// <summary>
        /// Stores the given version for the language level, if none is stored yet or the given one is newer
        /// </summary>
        private void HashLibDisplayVersionForLanguageLevelInternal(LibMajorMinorVersion majorMinorToBeStored, long languageLevel,
                                                          IDictionary<long, LibMajorMinorVersion> languageLevelLatestDisplayVersionHt)
        {
            // Keeps only the highest major/minor per language level. If 1.2 is stored, then 1.3
            // replaces it while 1.2 or 1.1 leave it unchanged.
            LibMajorMinorVersion storedMajorMinorVersion;

            if (languageLevelLatestDisplayVersionHt.TryGetValue(languageLevel, out storedMajorMinorVersion))
            {
                if ((majorMinorToBeStored.Major > storedMajorMinorVersion.Major) ||
                    ((majorMinorToBeStored.Major == storedMajorMinorVersion.Major) &&
                     (majorMinorToBeStored.Minor > storedMajorMinorVersion.Minor)))
                {
                    //delet existing element
                    languageLevelLatestDisplayVersionHt.Remove(languageLevel);
                    //and add it.
                    languageLevelLatestDisplayVersionHt.Add(languageLevel, majorMinorToBeStored);
                }
            }
            else
                languageLevelLatestDisplayVersionHt.Add(languageLevel, majorMinorToBeStored);
        }

        /// <summary>
        /// Some language levels of S71200, S71200G2 and S71500 cannot be assigned directly, e.g. Rev5.
        /// Hence the ListP holds a value, but the hash is not filled for that specific value.
        /// Problem: the hash must be filled for a correct performance of classic name mapping.
        /// In this case the the missing values are completed by using the closest lower (existing) language level.
        /// Caution: we do not overwrite existing language levels, because they are already set correctly!
        /// </summary>
        private void ExtendHashedLibDisplayVersionForLanguageLevel(Guid libGuid)
        {
            // Runs after all versions of libGuid are hashed. For each PLC it fills the levels
            // between the lowest and highest stored level with the nearest lower stored version,
            // or drops the PLC entry entirely (S71500 only).
            IDictionary<string, IDictionary<long, LibMajorMinorVersion>> plcLanguageLevelLatestDisplayVersionHt;

            if (m_LibGuidPlcHtLanguageLevelLatestDisplayVersionHt.TryGetValue(libGuid, out plcLanguageLevelLatestDisplayVersionHt))
            {
                // FastBreak: dynamically, because we may remove items
                for (int i = plcLanguageLevelLatestDisplayVersionHt.Count; i > 0; i--)
                {
                    // Counting down from Count and fetching the key by position means the loop
                    // never enumerates Keys while an entry is removed.
                    var plcTypeName = plcLanguageLevelLatestDisplayVersionHt.Keys.ElementAt(i - 1);

                    var runtimeEnvLanguageLevelAndDisplayVersionHt = plcLanguageLevelLatestDisplayVersionHt[plcTypeName];

                    // get min and max keys (language levels), to be able to proceed from the lowest to the highest key
                    long minLanguageLevel = int.MaxValue; // initialize with the maximum possible value
                    // With an empty per-PLC dictionary the bounds stay at int.MaxValue and
                    // int.MinValue, the fill loop does not run, and an "S71500" entry with no
                    // levels is removed because its max is below 6.
                    long maxLanguageLevel = int.MinValue; // initialize with the minimum possible value
                    foreach (long currentlanguageLevel in runtimeEnvLanguageLevelAndDisplayVersionHt.Keys)
                    {
                        if (currentlanguageLevel > maxLanguageLevel)
                            maxLanguageLevel = currentlanguageLevel;

                        if (currentlanguageLevel < minLanguageLevel)
                            minLanguageLevel = currentlanguageLevel;
                    }

                    // S71500 entries whose highest language level is below 6 are removed
                    if (("S71500" == plcTypeName) &&
                            (maxLanguageLevel < 6))
                        plcLanguageLevelLatestDisplayVersionHt.Remove(plcTypeName);
                    else
                    {
                        // add missing/not existing (because not assignable) language levels
                        LibMajorMinorVersion minorMajorContainer = null;
                        // Walks upward from the lowest stored level, so minorMajorContainer is set
                        // before the first gap is filled. For stored levels {3, 6}, level 5
                        // receives the version of level 3, level 4 is skipped, and level 6 is left
                        // as stored. Stored levels, including filled ones, are never overwritten.
                        for (long currentLanguageLevel = minLanguageLevel; currentLanguageLevel < maxLanguageLevel; currentLanguageLevel++)
                        {
                            // Level 4 is skipped completely: it is neither added when missing nor
                            // used as the source for higher levels.
                            if (currentLanguageLevel == 4)
                                continue;

                            if (!runtimeEnvLanguageLevelAndDisplayVersionHt.ContainsKey(currentLanguageLevel))
                                runtimeEnvLanguageLevelAndDisplayVersionHt.Add(currentLanguageLevel, minorMajorContainer);
                            else
                                minorMajorContainer = runtimeEnvLanguageLevelAndDisplayVersionHt[currentLanguageLevel];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hashes LibDisplayVersions for S71200, S71500 and S71200G2 per language level
        /// </summary>
        private void HashLibDisplayVersionForLanguageLevel(Guid libGuid, int major, int minor, IDictionary<Guid, IDictionary<int, IDictionary<int, IDictionary<String, long>>>> libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt)
        {
            // assign languageLevel to PLCs
            IDictionary<int, IDictionary<int, IDictionary<String, long>>> libGuidMajorMinorVersionHtPlcContainedLanguageLevel;

            // Walks libGuid, then major, then minor in the table built by
            // SaveLanguageLevelForLibVersionInternal. If any level is missing, nothing is stored.
            if (libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt.TryGetValue(libGuid, out libGuidMajorMinorVersionHtPlcContainedLanguageLevel))
            {
                IDictionary<int, IDictionary<string, long>> majorVersionHt;

                if (libGuidMajorMinorVersionHtPlcContainedLanguageLevel.TryGetValue(major, out majorVersionHt))
                {
                    {
                        IDictionary<string, long> plcContainedLanguageLevelHt;
                        int minorVersion = minor;
                        // Must match the key used when the table was filled: without SwitchMinor
                        // all minors of a major share the int.MaxValue slot.
                        if (!m_LibGuidSwitchMinorHt[libGuid])
                        {
                            minorVersion = int.MaxValue;
                        }
                        if (majorVersionHt.TryGetValue(minorVersion, out plcContainedLanguageLevelHt))
                        {
                            // For each PLC that has a language level for this version, the
                            // per-library and per-PLC dictionaries are created on first use, then
                            // the version is stored under that PLC's level.
                            foreach (var currentPlc in plcContainedLanguageLevelHt.Keys)
                            {
                                IDictionary<string, IDictionary<long, LibMajorMinorVersion>> plcLanguageLevelLatestDisplayVersionHt;
                                // Create and Add Hashtable if needed for PLC
                                if (!m_LibGuidPlcHtLanguageLevelLatestDisplayVersionHt.TryGetValue(libGuid, out plcLanguageLevelLatestDisplayVersionHt))
                                {
                                    plcLanguageLevelLatestDisplayVersionHt = new PEDictionary<String, IDictionary<long, LibMajorMinorVersion>>();
                                    m_LibGuidPlcHtLanguageLevelLatestDisplayVersionHt.Add(libGuid, plcLanguageLevelLatestDisplayVersionHt);
                                }

                                IDictionary<long, LibMajorMinorVersion> runtimeEnvLanguageLevelAndDisplayVersionHt;

                                // Added element was not existing before, hence has to be added
                                if (!plcLanguageLevelLatestDisplayVersionHt.TryGetValue(currentPlc, out runtimeEnvLanguageLevelAndDisplayVersionHt))
                                {
                                    runtimeEnvLanguageLevelAndDisplayVersionHt = new PEDictionary<long, LibMajorMinorVersion>();
                                    plcLanguageLevelLatestDisplayVersionHt.Add(currentPlc, runtimeEnvLanguageLevelAndDisplayVersionHt);
                                }

                                // The stored version keeps the real minor even when the lookup
                                // used the int.MaxValue slot.
                                LibMajorMinorVersion newDisplayVersion = new LibMajorMinorVersion(major, minor);

                                long languageLevelContainedByPlcLib = plcContainedLanguageLevelHt[currentPlc];

                                switch (currentPlc)
                                {
                                    case "S71200":
                                        HashLibDisplayVersionForLanguageLevelInternal(newDisplayVersion, languageLevelContainedByPlcLib, runtimeEnvLanguageLevelAndDisplayVersionHt);
                                        break;

                                    // A level below 5 is raised to 5, so a version whose S71500
                                    // elements need level 3 is filed under level 5.
                                    case "S71500":
                                        //161, the V1.0 SP1 V1.1 library of the S7-1200OS shall also be applicable within S7-1500 runtime environment
                                        if (languageLevelContainedByPlcLib < 5L)
                                            languageLevelContainedByPlcLib = 5L;


                                        HashLibDisplayVersionForLanguageLevelInternal(newDisplayVersion, languageLevelContainedByPlcLib, runtimeEnvLanguageLevelAndDisplayVersionHt);
                                        break;

                                    case "S71200G2":
                                        // Same rule with a floor of 6. Family names other than the
                                        // three listed fall through the switch and leave the newly
                                        // created dictionary empty.
                                        if (languageLevelContainedByPlcLib < 6L)
                                            languageLevelContainedByPlcLib = 6L;

                                        HashLibDisplayVersionForLanguageLevelInternal(newDisplayVersion, languageLevelContainedByPlcLib, runtimeEnvLanguageLevelAndDisplayVersionHt);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Needs SaveLibVersionsForLibGuid to have filled m_LibGuidHtMajorVersionMinorVersionHt and
        /// the language-level table first. For each library it hashes every recorded version per
        /// PLC and level, fills level gaps, and stores the latest display version.
        /// </summary>
        private void HashVersions(IDictionary<Guid, IDictionary<int, IDictionary<int, IDictionary<String, long>>>> libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt)
        {
            // assign latest versions and displayVersions to the libGuid
            // HK runtime env for: double version numbers: Lib-Version and Lib-Display-Version for each PLC and PLC-language-level.
            foreach (var currentLibGuid in m_LibGuidHtMajorVersionMinorVersionHt.Keys)
            {
                var latestMajor = 0;
                var latestMinorOfLatestMajor = 0;

                foreach (var thisMajor in m_LibGuidHtMajorVersionMinorVersionHt[currentLibGuid].Keys)
                {
                    foreach (var thisMinorContainer in m_LibGuidHtMajorVersionMinorVersionHt[currentLibGuid][thisMajor])
                    {
                        // Only versions flagged IsCreatedBy count toward the latest version, but
                        // every version is still hashed per language level below. For example, 1.0
                        // created, 1.2 not created and 2.1 created give 2.1 as the latest.
                        if (thisMinorContainer.IsCreatedBy)
                        {
                            // Remember, that this may not only be the latest displayVersion but also the one with the specific minor version creator.
                            if (thisMajor > latestMajor)
                            {
                                latestMajor = thisMajor;
                                latestMinorOfLatestMajor = thisMinorContainer.Version;
                            }
                            else if (thisMajor == latestMajor)
                            {
                                if (thisMinorContainer.Version > latestMinorOfLatestMajor)
                                {
                                    latestMinorOfLatestMajor = thisMinorContainer.Version;
                                }
                            }
                        }

                        // PLC runtime environment: storing single version numbers.
                        HashLibDisplayVersionForLanguageLevel(currentLibGuid, thisMajor, thisMinorContainer.Version, libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt);
                    }
                }

                // Extend the system library - version hash     PLC runtime environment
                // (missing or not exisitng language levels in HK)
                ExtendHashedLibDisplayVersionForLanguageLevel(currentLibGuid);

                // PLC runtime environment
                if (latestMajor == 0)
                    throw new BlockLogicException("Error getting latest major version for libGuid '" + currentLibGuid + "'");

                // HK runtime env for double version numbers: Lib-Version and Lib-Display-Version for each PLC and PLC-language-level.
                m_LibGuidLatestDisplayVersionHt.Add(currentLibGuid, MajorMinorVersionToDisplayVersion(latestMajor, latestMinorOfLatestMajor));
            }  // End LibGuid
        }

        /// <summary>
        /// Records, for libGuid, major, minor and one PLC, the highest NeededLl among all elements
        /// of that version, creating each nested dictionary on first use. plcSpecificaHt must
        /// contain plc.
        /// </summary>
        private void SaveLanguageLevelForLibVersionInternal(Guid libGuid, int major, int minor, String plc, IDictionary<String, InternalElementPLCSpezifica> plcSpecificaHt, IDictionary<Guid, IDictionary<int, IDictionary<int, IDictionary<String, long>>>> libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt)
        {
            // third dimension is PLC.
            IDictionary<int, IDictionary<int, IDictionary<string, long>>> libGuidMajorMinorVersionHtPlcContainedLanguageLevel;
            if (!libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt.TryGetValue(libGuid, out libGuidMajorMinorVersionHtPlcContainedLanguageLevel))
            {
                libGuidMajorMinorVersionHtPlcContainedLanguageLevel = new PEDictionary<int, IDictionary<int, IDictionary<string, long>>>();
                libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt.Add(libGuid, libGuidMajorMinorVersionHtPlcContainedLanguageLevel);
            }

            IDictionary<int, IDictionary<string, long>> majorVersionHt;
            if (!libGuidMajorMinorVersionHtPlcContainedLanguageLevel.TryGetValue(major, out majorVersionHt))
            {
                majorVersionHt = new PEDictionary<int, IDictionary<string, long>>();
                libGuidMajorMinorVersionHtPlcContainedLanguageLevel.Add(major, majorVersionHt);
            }

            // Without SwitchMinor every minor of a major shares one int.MaxValue slot. Elements of
            // V1.1 needing 3 and V1.2 needing 5 then give slot [1][int.MaxValue] a level of 5.
            if (!m_LibGuidSwitchMinorHt[libGuid])
            {
                minor = int.MaxValue;
            }
            IDictionary<string, long> plcContainedLanguageLevelHt;
            if (!majorVersionHt.TryGetValue(minor, out plcContainedLanguageLevelHt))
            {
                plcContainedLanguageLevelHt = new PEDictionary<string, long>();
                majorVersionHt.Add(minor, plcContainedLanguageLevelHt);
            }

            long neededLanguageLevel;
            if (plcContainedLanguageLevelHt.TryGetValue(plc, out neededLanguageLevel))
            {
                // Only a higher level replaces the stored one, so the slot ends up holding the
                // maximum needed level of all elements of that version.
                if (plcSpecificaHt[plc].NeededLl > neededLanguageLevel)
                {
                    plcContainedLanguageLevelHt.Remove(plc);
                    plcContainedLanguageLevelHt.Add(plc, plcSpecificaHt[plc].NeededLl);
                }
            }
            else
            {
                plcContainedLanguageLevelHt.Add(plc, plcSpecificaHt[plc].NeededLl);
            }
        }

        /// <summary>
        /// Loop over PLC-family-list in order to set the language level of each plc family.
        /// </summary>
        private void SaveLanguageLevelForLibVersion(Guid libGuid, int major, int minor, List<String> plcFamilyList, IDictionary<String, InternalElementPLCSpezifica> plcSpecificaHt, IDictionary<Guid, IDictionary<int, IDictionary<int, IDictionary<String, long>>>> libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt)
        {
            foreach (string plcFamily in plcFamilyList)
            {
                // Only these three families are recorded; the hashing and gap filling later work
                // on these names.
                if (plcFamily == "S71200" || plcFamily == "S71200G2" || plcFamily == "S71500")
                {
                    SaveLanguageLevelForLibVersionInternal(libGuid, major, minor, plcFamily, plcSpecificaHt, libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt);
                }
            }
        }

        /// <summary>
        /// Records the element's major/minor for its library. Externals are skipped, and the
        /// language levels are saved only when a table is passed.
        /// </summary>
        private void SaveLibVersionsForLibGuid(string treeType, int major, int minor, Guid libGuid, bool createdBy, Guid typeGuid, List<string> plcFamilyList,  IDictionary<string, InternalElementPLCSpezifica> plcSpecificaHt, IDictionary<Guid, IDictionary<int, IDictionary<int, IDictionary<string, long>>>> libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt)
        {
            // The tree type is lower-cased before comparing with ExternalsTreeType, while the "Not
            // Visible In A Tree" test below is case-sensitive.
            if (treeType.ToLowerInvariant() != LcsResourceManager.ExternalsTreeType) // externals are ignored!!
            {
                // Use different registries
                // 1. for the latest display version of a library.
                // 2. for the version in order to support older versions in the runtime.
                List<LibVersionInfoContainer> libMinorVersions;

                if (m_LibGuidSwitchMinorHt[libGuid] && treeType != "Not Visible In A Tree") // switchMinor only allowed if nothing is shown in a tree
                {
                    throw new BlockLogicException("The attribut value 'true' for SwitchMinor is only possible, when all elements of the library are not visiable, but element with type guid '" + typeGuid + "' is visible in pallete '" + treeType + "'!");
                }
                if (!m_LibGuidHtMajorVersionMinorVersionHt.ContainsKey(libGuid))
                {
                    m_LibGuidHtMajorVersionMinorVersionHt.Add(libGuid, new PEDictionary<int, List<LibVersionInfoContainer>>());
                }
                if (m_LibGuidHtMajorVersionMinorVersionHt[libGuid].TryGetValue(major, out libMinorVersions))
                {
                    //Major exists already -> minor handling: only the highest version
                    if (m_LibGuidSwitchMinorHt[libGuid])
                    {
                        bool entryExists = false;
                        // With SwitchMinor each distinct minor gets its own container. IsCreatedBy
                        // can only be switched on, never back off, by later elements of the same
                        // version.
                        foreach (LibVersionInfoContainer entry in libMinorVersions)
                        {
                            if (minor == entry.Version)
                            {
                                if (createdBy)
                                {
                                    entry.IsCreatedBy = createdBy;
                                }
                                entryExists = true;
                                break;
                            }
                        }
                        if (!entryExists)
                        {
                            var container = new LibVersionInfoContainer();
                            container.Version = minor;
                            container.IsCreatedBy = createdBy;
                            libMinorVersions.Add(container);
                        }
                       // the versions donot need to be sorted, because iterating through them is also ok..
                    }
                    else
                    {
                        // Without SwitchMinor each major holds exactly one container, raised to
                        // the highest minor seen. IsCreatedBy is set when any element of that
                        // major is created-by, even one with a lower minor: 1.2 not created, then
                        // 1.1 created, leaves Version 2 with IsCreatedBy true.
                        if (libMinorVersions.Count > 1)
                        {
                            throw new BlockLogicException("Internal error concerning count of LibGuidHtMajorVersionMinorVersionHt!");
                        }

                        if (minor > libMinorVersions.ElementAt(0).Version)
                        {
                            libMinorVersions.ElementAt(0).Version = minor;
                        }

                        if (createdBy)
                        {
                            libMinorVersions.ElementAt(0).IsCreatedBy = createdBy;
                        }
                    }
                }
                else
                {
                    // Else store first version number
                    m_LibGuidHtMajorVersionMinorVersionHt[libGuid].Add(major, new List<LibVersionInfoContainer>() { });
                    var container = new LibVersionInfoContainer();
                    container.Version = minor;
                    container.IsCreatedBy = createdBy;
                    m_LibGuidHtMajorVersionMinorVersionHt[libGuid][major].Add(container);
                }

                // Get max LL  for every plc in PLC-Family-List
                if (libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt != null)
                {
                    SaveLanguageLevelForLibVersion(libGuid, major, minor, plcFamilyList, plcSpecificaHt, libGuidMajorMinorVersionHtPlcContainedLanguageLevelHt);
                }
            }

            //this field is needed for runtime retrieval of the later on vor this lib GUID unchaneable language levle / display version hashtables.
            this.m_LibGuidHtMajorVersionMinorVersion = null;
        }

        /// <summary>
        /// Builds a type's version list. With SwitchMinor a major maps to its distinct minors;
        /// without it a major maps to null, so only the major is kept.
        /// </summary>
        private void SaveLibVersionsForTypeGuid(int major, int minor, Guid libGuid, IDictionary<int, List<int>> libVersionsList)
        {
            //Major
            if (!libVersionsList.ContainsKey(major))
            {
                if (m_LibGuidSwitchMinorHt[libGuid])
                {
                    libVersionsList.Add(major, new List<int>());
                    libVersionsList[major].Add(minor);
                }
                else
                {
                    libVersionsList.Add(major, null);
                }
            }
            else // major already existing; only interested in the version if all minor are allowed
            {
                if (m_LibGuidSwitchMinorHt[libGuid])
                {
                    //add if not existing
                    if (!libVersionsList[major].Contains(minor))
                    {
                        libVersionsList[major].Add(minor);
                    }
                }
            }
        }

        //method view a hint about alternative displayVersions if elements used are with a to be discontinued TypeGuid
        #region Minor modification for new version notifications (Bug 45078)

        public string CheckDependantElementsForNewElementVersions()
        {
            // Both tables are filled by GetDerivedAndLatestVersions: the first holds, per pair of
            // type Guids and per PLC, the version recorded for the reference; the second holds the
            // current latest version per type Guid and PLC.
            PEDictionary<Guid, IDictionary<Guid, IDictionary<String, String>>> depTypeGuidAdrepTypeGuidPlcDerivedVersionNmbrHt = new PEDictionary<Guid, IDictionary<Guid, IDictionary<String, String>>>();
            PEDictionary<Guid, IDictionary<String, String>> typeGuidPlcCurrentVersionNmbrHt = new PEDictionary<Guid, IDictionary<String, String>>();

            //fill the hashes update line by line with new elements as we get
            GetDerivedAndLatestVersions(depTypeGuidAdrepTypeGuidPlcDerivedVersionNmbrHt, typeGuidPlcCurrentVersionNmbrHt);

            StringBuilder updateMessageStringBuilder = new StringBuilder();

            foreach (var adreptyoefguid in depTypeGuidAdrepTypeGuidPlcDerivedVersionNmbrHt.Keys)
            {
                foreach (var deptypeguid in depTypeGuidAdrepTypeGuidPlcDerivedVersionNmbrHt[adreptyoefguid].Keys)
                {
                    foreach (var targetPlc in depTypeGuidAdrepTypeGuidPlcDerivedVersionNmbrHt[adreptyoefguid][deptypeguid].Keys)       //PLC
                    {
                        // A warning is considered only when the current latest version of
                        // deptypeguid on the PLC is newer than the recorded one, for example
                        // "V1.2" against "V1.1". Discontinued types are skipped, and every lookup
                        // expects its key to be present.
                        if (LcsResourceManager.CompareDisplayVersions(typeGuidPlcCurrentVersionNmbrHt[deptypeguid][targetPlc], depTypeGuidAdrepTypeGuidPlcDerivedVersionNmbrHt[adreptyoefguid][deptypeguid][targetPlc]) > 0)
                        {
                            if (!DiscontinuedTypes.Contains(adreptyoefguid))
                            {
                                var derivedTypeInfo = GetTypeInfo(targetPlc, adreptyoefguid);
                                var referencingTypeInfo = GetTypeInfo(targetPlc, deptypeguid);
                                // If both types belong to the same library that has version
                                // entries, one warning is added for each library version shared by
                                // the two current versions, so several shared versions repeat the
                                // same warning. If the library has no entries, nothing is added.
                                if (referencingTypeInfo.LibGuid == derivedTypeInfo.LibGuid)
                                {
                                    if (LibGuidHtMajorVersionMinorVersionHt.ContainsKey(derivedTypeInfo.LibGuid))
                                    {
                                        var derivedVersionVersionGuid = derivedTypeInfo.DisplayVersionVersionGuidHt[typeGuidPlcCurrentVersionNmbrHt[adreptyoefguid][targetPlc]];
                                        var referencingVersionVersionGuid = referencingTypeInfo.DisplayVersionVersionGuidHt[typeGuidPlcCurrentVersionNmbrHt[deptypeguid][targetPlc]];

                                        var derivedVersionVersionGuidLibraryVersions = VersionGuidCommonLibInfoInternalElementNodeHt[derivedVersionVersionGuid].LibraryVersions;
                                        var referencingVersionVersionGuidLibraryVersions = VersionGuidCommonLibInfoInternalElementNodeHt[referencingVersionVersionGuid].LibraryVersions;
                                        List<string> thisLibVersionsList = new List<string>(derivedVersionVersionGuidLibraryVersions);

                                        foreach (var entry in referencingVersionVersionGuidLibraryVersions)
                                        {
                                            if (thisLibVersionsList.Contains(entry))
                                            {
                                                updateMessageStringBuilder.Append("\r\n" +
                                                                                  "!!! Warning: The latest version of the derived Element with TypeGuid '" +
                                                                                  deptypeguid + "' used by Element with TypeGuid '" + adreptyoefguid + "' at PLC '" +
                                                                                  targetPlc + "' is '" +
                                                                                  depTypeGuidAdrepTypeGuidPlcDerivedVersionNmbrHt[adreptyoefguid][deptypeguid][
                                                                                      targetPlc] + "', but the latest version in system library is '" +
                                                                                  typeGuidPlcCurrentVersionNmbrHt[deptypeguid][targetPlc] +
                                                                                  "'. Check for creating a new version, which referenenzes this one!\r\n");
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Types from different libraries are warned about without
                                    // checking shared library versions.
                                    updateMessageStringBuilder.Append("\r\n" +
                                                                                                        "!!! Warning: The latest version of the derived Element with TypeGuid '" +
                                                                                                        deptypeguid + "' used by Element with TypeGuid '" + adreptyoefguid + "' at PLC '" +
                                                                                                        targetPlc + "' is '" +
                                                                                                        depTypeGuidAdrepTypeGuidPlcDerivedVersionNmbrHt[adreptyoefguid][deptypeguid][
                                                                                                            targetPlc] + "', but the latest version in system library is '" +
                                                                                                        typeGuidPlcCurrentVersionNmbrHt[deptypeguid][targetPlc] +
                                                                                                        "'. Check for creating a new version, which referenenzes this one!\r\n");
                                }
                            }
                        }
                    }
                }
            }
            // Empty string when no pair produced a warning.
            return updateMessageStringBuilder.ToString();
        }

        #endregion Minor modification for new version notifications (Bug 45078)

        private static void CheckForDuringDevelopmentRemovedVersionGuids(Guid versionGuid)
        {
            // Guid.ToString gives lower-case hex, so upper-casing is needed to match the
            // upper-case literals. Any of the three listed ids throws.
            var thisVersionId = versionGuid.ToString().ToUpperInvariant();
            if ((thisVersionId == "3E3FA1C9-84B9-4DDE-A25D-F4BD382D83BE") ||   // S7-1200 ES V1.0 SP1
                    (thisVersionId == "23875439-61D6-4338-9897-0A7D6E6C1100") ||   // S7-1200 ES V1.1
                    (thisVersionId == "BFCCB29E-8F52-4601-BDD8-4E6F915FA6D8"))     // S7-1200 ES V1.1 HF1
            {
                throw new BlockLogicException("VersionGuid '" + thisVersionId + "' was removed during current development phase from system and can not be used anymore!");
            }
        }

        /// <summary>
        /// Returns true, if the needed ES version is newer than the current ES version
        /// </summary>
        public static bool IsVersionOfFutureEs(int neededEsMajorVersion, int neededEsMinorVersion, int neededEsSpVersion,
                                               int currentEsMajorVersion, int currentEsMinorVersion, int currentEsSpVersion)
        {
            // Compares major, then minor, then service pack, so the first higher part decides.
            // Needed 2.1.0 against current 2.0.5 gives true, and equal versions give false.
            return ((neededEsMajorVersion > currentEsMajorVersion) ||
                        ((neededEsMajorVersion == currentEsMajorVersion) && (neededEsMinorVersion > currentEsMinorVersion)) ||
                        ((neededEsMajorVersion == currentEsMajorVersion) && (neededEsMinorVersion == currentEsMinorVersion) && (neededEsSpVersion > currentEsSpVersion)));
        }
    }
}
