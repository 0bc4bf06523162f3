/*
 * Reads an FPlusLibraries XML document of one exact version into an ILibraryDataSetPlus. An
 * XmlReader walks the document once, and each known top-level section goes to its own parser
 * through ReadSubtree. Block versions, their identity assignments, value supply definitions and
 * system signature definitions are parsed by a tree of small methods. Most of these consume only
 * the subtree they are given and return a model object. Links from block data to value supply
 * infos and signature infos are first stored as ids and resolved after the whole document has been
 * read, so definitions may appear before or after the blocks that use them. OnSetDataSet must
 * succeed before reading, because the section readers write straight into the stored data set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;
using Siemens.Welrator.Safety.Interface.KnowHow.DataSets;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Tia.KnowHow.Assignment;
using SelectorBuildInTypeEnum = global::Siemens.Welrator.Safety.Interface.KnowHow.SelectorBuildInTypeEnum;
using SelectorTypeEnum = global::Siemens.Welrator.Safety.Interface.KnowHow.SelectorTypeEnum;
using SelectorNameEnum = global::Siemens.Welrator.Safety.Interface.KnowHow.SelectorNameEnum;
using RelatedGateTypeEnum = global::Siemens.Welrator.Safety.Interface.KnowHow.RelatedGateTypeEnum;
using PropagationExpectationType = global::Siemens.Welrator.Safety.Interface.KnowHow.PropagationExpectationType;

namespace Siemens.Welrator.Safety.Tia.KnowHow.Reader
{
    /// <summary>
    /// Implements the reader hooks of KnowHowReaderAbstract. The base class decides when the On...
    /// members run, while this class keeps the per-document state that ties the parsed objects
    /// together until the final resolution step.
    /// </summary>
    internal sealed class FLibraryKnowHowXmlReaderPlus : KnowHowReaderAbstract
    {
        /// <summary>
        /// Target of all parsed data. It is assigned by OnSetDataSet and dereferenced by the
        /// section readers, so it must be non-null before OnUseXmlReader runs.
        /// </summary>
        private ILibraryDataSetPlus m_LkbDataSet;
        /// <summary>
        /// Pending links from a block's data object to the ids listed in its ValueSupplyInfos
        /// element. They are filled while blocks are read and consumed by
        /// ResolveLinksToValueSupplyInfos once the document has ended.
        /// </summary>
        private readonly Dictionary<ILibElementInfo, List<String>> m_ValueSupplyInfoLinks = new Dictionary<ILibElementInfo, List<String>>();
        /// <summary>
        /// Pending link from a block's data object to the text id of its
        /// SystemElreViatemSignatureInfo element. At the end of OnUseXmlReader it is looked up in
        /// m_SystemElreViatemSignatureInfos.
        /// </summary>
        private readonly Dictionary<ILibElementInfo, String> m_SystemElreViatemSignatureLinks = new Dictionary<ILibElementInfo, String>();
        /// <summary>
        /// Signature definitions keyed by their Id attribute. A second definition with the same Id
        /// makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private readonly Dictionary<String, ISystemElreViatemSignatureInfo> m_SystemElreViatemSignatureInfos = new Dictionary<String, ISystemElreViatemSignatureInfo>();

        /// <summary>
        /// The only version string OnCanReadXmlStructure accepts. The comparison is exact, so
        /// "12.0" or the same digits with a different last group are rejected.
        /// </summary>
        private const String VersionV12 = "12.00.00.00.00";
        private const String LkbRootTag = "FPlusLibraries";
        private const String Block = "Block";
        private const String BlockIdentities = "BlockIdentities";
        private const String Identity = "Identity";
        private const String Identities = "Identities";
        private const String ValueSupplyInfosTag = "ValueSupplyInfos";
        private const String SystemElreViatemSignatureInfosTag = "SystemElreViatemSignatureInfos";
        private const String ValueSupplyInfoTag = "ValueSupplyInfo";
        /// <summary>
        /// Trailing marker on a Block Id. IdEndsWithWildCard allows it only as the last character,
        /// and RemovePossibleWildCard strips it before the id is stored.
        /// </summary>
        private const String WildCard = "*";
        private const String Version = "Version";
        private const String LegacyGuids = "LegacyGuids";
        private const String VersionGuid = "VersionGuid";

        /// <summary>
        /// Accepts the data set only when it implements ILibraryDataSetPlus. For any other type, or
        /// for null, the as-cast yields null, the method returns false and the field stays null.
        /// </summary>
        protected override Boolean OnSetDataSet(IDataSetBase dataSetBase)
        {
            m_LkbDataSet = dataSetBase as ILibraryDataSetPlus;
            return (m_LkbDataSet != null);
        }

        /// <summary>
        /// Returns false on every call, because the class keeps no finished flag of its own.
        /// </summary>
        protected override Boolean ReadingFinished
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Both arguments are required, and null throws ArgumentNullException before any comparison
        /// is made.
        /// </summary>
        protected override Boolean OnCanReadXmlStructure(String topTag, String version)
        {
            if (topTag == null)
            {
                throw new ArgumentNullException("topTag");
            }
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // String.Equals with a single string argument is ordinal and case-sensitive, so a root
            // named "fplusLibraries" or a version with surrounding spaces does not match.
            if (topTag.Equals(LkbRootTag) && version.Equals(VersionV12))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans the whole document in one pass, dispatches the known top-level sections and then
        /// resolves the stored links. It returns true whenever it finishes; malformed content
        /// surfaces as exceptions from the section readers instead of a false result.
        /// </summary>
        protected override bool OnUseXmlReader(XmlReader xmlReader)
        {            
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // Elements not named in the switch, including the root itself, are passed over one
            // node at a time. Their children are still visited by this loop, so a known section
            // nested inside an unknown element is still read.
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    switch (xmlReader.Name)
                    {
                        case LkbRootTag:
                            
                            break;

                        case BlockIdentities:
                            // The section goes to its parser through ReadSubtree. Once that
                            // subtree reader is disposed, this reader sits on the section's end
                            // tag, so the outer loop never sees the inner elements. This matters
                            // because ValueSupplyInfos and SystemElreViatemSignatureInfo also
                            // appear inside block versions, where they mean something else.
                            ReadBlockClass(xmlReader.ReadSubtree());
                            break;

                        case ValueSupplyInfosTag:
                            // At this level ValueSupplyInfos holds the definitions, each with an
                            // Id attribute. The same tag inside a block version only lists ids
                            // that refer to these definitions.
                            ReadValueSupplyInfos(xmlReader.ReadSubtree());
                            break;

                        case SystemElreViatemSignatureInfosTag:
                            ReadSystemElreViatemSignatureInfos(xmlReader.ReadSubtree());
                            break;

                        default:
                            
                            break;
                    }
                }
            }

            // Resolution runs only after the full pass, so a block may come before or after the
            // definitions it refers to.
            ResolveLinksToValueSupplyInfos();

            // Throws KeyNotFoundException if any block refers to a signature id that no top-level
            // definition supplied.
            ResolveLinksToSystemElreViatemSignatureInfos();

            return true;
        }

        /// <summary>
        /// Parses one BlockIdentities section. Block elements become library inputs, an Identities
        /// element is attached to the version GUIDs of the inputs collected before it, and
        /// LegacyGuids adds further GUIDs for the same identities.
        /// </summary>
        private void ReadBlockClass(XmlReader reader)
        {
            // Collected locally and appended to the data set in one step after the whole section
            // has been read.
            var outputs = new List<ILibElementInput>();
            // Starts empty, so a LegacyGuids element that comes before any Identities element maps
            // its GUIDs to an empty list.
            var identities = new List<IFBlockIdentityAssignment>();

            using (reader)
            {
                reader.Read(); // read root node            
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals(Block))
                        {                           
                            string id = reader.GetAttribute("Id");
                            // For example, Id "FB_Mix*" gives true and is stored as "FB_Mix",
                            // while Id "FB_*Mix" throws XmlSchemaException. A Block without an Id
                            // attribute yields null here.
                            var idEndsWithWildCard = IdEndsWithWildCard(id);
                            id = RemovePossibleWildCard(id, idEndsWithWildCard);

                            // One Block may hold several Version elements, and each of them yields
                            // its own input with the same id and wildcard flag.
                            outputs.AddRange(ReadVersion(reader.ReadSubtree(), id, idEndsWithWildCard));
                        }
                        else if (reader.Name.Equals(Identities))
                        {
                            // Replaces the current identity list, so order within the section
                            // matters. Only inputs from Block elements read before this point are
                            // mapped to it.
                            identities = ReadIdentities(reader.ReadSubtree());
                            // Inputs without a version GUID are skipped. The same list instance is
                            // stored for every GUID, so all those GUIDs share one identity list.
                            foreach (var output in outputs.Where(p => !p.BlockData.VersionGuid.IsNullOrEmpty()))
                            {
                                AddVersionGuid(output.BlockData.VersionGuid, identities);
                            }
                        }
                        else if (reader.Name.Equals(LegacyGuids))
                        {
                            // Legacy GUIDs receive whichever identity list this section read last.
                            var legacyGuids = ReadLegacyGuids(reader.ReadSubtree());
                            foreach (var legacyGuid in legacyGuids)
                            {
                                AddVersionGuid(legacyGuid, identities);
                            }
                        }
                    }
                }
            }

            m_LkbDataSet.LkbInputs.AddRange(outputs);
        }

        /// <summary>
        /// Builds one LibElementInput for every Version element in the Block subtree. Its
        /// attributes come from the Version element and its block data from that element's
        /// children.
        /// </summary>
        private List<ILibElementInput> ReadVersion(XmlReader reader, String id, Boolean idEndsWithWildCard)
        {
            var output = new List<ILibElementInput>();

            using (reader)
            {
                reader.Read(); // read root node
                while (reader.Read())
                {
                    if (reader.Name.Equals(Version) && reader.NodeType == XmlNodeType.Element)
                    {
                        // TargetFamilies is split on commas and spaces with empty parts dropped,
                        // so "A, B" gives ["A", "B"] and a missing attribute gives an empty array.
                        // A missing SafetySystemVersion or DisplayVersion stays null.
                        ILibElementInput outDataSet = new LibElementInput
                        {
                            Id = id,
                            IdEndsWithWildCard = idEndsWithWildCard,
                            TargetFamilies = reader.GetAttribute("TargetFamilies")?.Split(new[] {",", " "},
                                                 StringSplitOptions.RemoveEmptyEntries) ?? new String[] { },
                            SafetySystemVersion = reader.GetAttribute("SafetySystemVersion"),
                            DisplayVersion = reader.GetAttribute("DisplayVersion"),
                            BlockData = ReadBlockData(reader.ReadSubtree())
                        };

                        output.Add(outDataSet);
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Registers a GUID only the first time it is seen. A later registration for the same GUID,
        /// from this section or any other BlockIdentities section, keeps the first identity list.
        /// </summary>
        private void AddVersionGuid(String versionGuid, List<IFBlockIdentityAssignment> identities)
        {
            if (!m_LkbDataSet.BlockIdentityMap.ContainsKey(versionGuid))
            {
                m_LkbDataSet.BlockIdentityMap.Add(versionGuid, identities);
            }
        }

        /// <summary>
        /// Collects the text of VersionGuid elements. The text is taken from the node directly
        /// after the start tag.
        /// </summary>
        private IEnumerable<string> ReadLegacyGuids(XmlReader reader)
        {
            var retVal = new List<string>();
            using (reader)
            {
                reader.Read(); // read root node
                while (reader.Read())
                {
                    if (reader.Name.Equals(VersionGuid) && reader.NodeType == XmlNodeType.Element)
                    {
                        reader.Read();
                        retVal.Add(reader.Value);
                    }

                    reader.Read();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Fills one data object from the children of a Version element. The children may come in
        /// any order, and unknown ones are skipped.
        /// </summary>
        private ILibElementInfo ReadBlockData(XmlReader reader)
        {
            using (reader)
            {
                reader.Read(); // read root node
                var blockData = new LibElementInfo();
                // Starts empty, so a version without a ValueSupplyInfos child registers no pending
                // link.
                var valueSupplyInfoIds = new List<string>();
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "GUID":
                                // The GUID values come from attributes, not text. An empty or
                                // missing attribute leaves the matching property as it was.
                                SetGuids(reader.GetAttribute("Type"), reader.GetAttribute(Version), blockData);
                                break;

                            case "Selectors":
                                blockData.Selectors = ReadSelectors(reader.ReadSubtree());
                                break;

                            case "RelatedGates":
                                blockData.RelatedGates = ReadRelatedGates(reader.ReadSubtree());
                                break;

                            case "TracerSettings":
                                blockData.TracerSettings = ReadTracerSettings(reader.ReadSubtree());
                                break;

                            case "FunctionalSignatures":
                                blockData.FunctionalSignatureInfo = ReadFunctionalSignatures(reader.ReadSubtree());
                                break;

                            case ValueSupplyInfosTag:
                                // A second ValueSupplyInfos child in the same version would
                                // replace the ids gathered from the first one.
                                valueSupplyInfoIds = ReadValueSupplyInfoLinks(reader.ReadSubtree());
                                break;

                            case "Propagations":
                                blockData.Propagations = ReadPropagations(reader.ReadSubtree());
                                break;

                            case "SystemElreViatemSignatureInfo":
                                // Stores only the id. The definition object is assigned after the
                                // whole document has been read.
                                ReadSystemElreViatemSignatureInfoLink(reader.ReadSubtree(), blockData);
                                break;

                            case "SubMinorVersion":
                                // Moves to the text node. ReadSubMinorVersion turns text that does
                                // not parse into null instead of throwing.
                                reader.Read();
                                blockData.SubMinorVersion = ReadSubMinorVersion(reader.Value);
                                break;

                            case "CodedIdentification":
                                blockData.CodedIdentificationInfo = ReadCodedIdentificationInfo(reader.ReadSubtree());
                                break;

                            default:

                                break;
                        }
                    }
                }

                // Only versions with at least one id are registered, so the resolution step does
                // not touch the ValueSupplyInfos property of a version without links.
                if (valueSupplyInfoIds.Count > 0)
                {
                    m_ValueSupplyInfoLinks.Add(blockData, valueSupplyInfoIds);
                }

                return blockData;
            }
        }

        /// <summary>
        /// For example, Type "abc" with an empty Version attribute sets only TypeGuid and leaves
        /// VersionGuid unchanged.
        /// </summary>
        private static void SetGuids(String typeGuid, String versionGuid, ILibElementInfo blockData)
        {
            if (!String.IsNullOrEmpty(typeGuid))
            {
                blockData.TypeGuid = typeGuid;
            }
            if (!String.IsNullOrEmpty(versionGuid))
            {
                blockData.VersionGuid = versionGuid;
            }
        }

        /// <summary>
        /// Builds an identity assignment for each Identity element in the list. Intent is
        /// mandatory, while CoverSchemaType and HiddenFromUser are optional and become null when
        /// absent.
        /// </summary>
        private List<IFBlockIdentityAssignment> ReadIdentities(XmlReader reader)
        {
            List<IFBlockIdentityAssignment> blockIdentityAssignment = new List<IFBlockIdentityAssignment>();
            using (reader)
            {
                reader.Read(); // read root node
                while (reader.Read())
                {
                    if (reader.Name == Identity)
                    {
                        var intent = reader.GetAttribute("Intent");
                        var coverSchemaType = reader.GetAttribute("CoverSchemaType");
                        var hidden = reader.GetAttribute("HiddenFromUser");

                        if (String.IsNullOrEmpty(intent))
                        {
                            throw new ArgumentException("Missing Intent statement in the Identity node");
                        }

                        CoverSchemaType? schema = null;
                        // The parse is case-sensitive. A missing or unknown value leaves the
                        // schema null instead of failing, and Enum.TryParse also accepts numeric
                        // strings.
                        if (Enum.TryParse(coverSchemaType, false, out CoverSchemaType cst))
                        {
                            schema = cst;
                        }

                        bool? hiddenFromUser = null;
                        if (!string.IsNullOrEmpty(hidden))
                        {
                            // Boolean.Parse accepts "true" or "false" in any letter case and
                            // throws FormatException for anything else, such as "1" or "yes".
                            hiddenFromUser = Boolean.Parse(hidden);
                        }
                        // The subtree starts at this same Identity element, so ReadBlockIdentity
                        // reads this element's attributes and not those of a child.
                        blockIdentityAssignment.Add(new FBlockIdentityAssignment(intent, schema, hiddenFromUser, ReadBlockIdentity(reader.ReadSubtree())));
                    }
                }
            }

            return blockIdentityAssignment;
        }

        /// <summary>
        /// Reads the four role attributes from the first node of the subtree. If that node is not
        /// an Identity element, every part keeps the enum value 0.
        /// </summary>
        private FBlockIdentity ReadBlockIdentity(XmlReader reader)
        {
            BlockMainRole mainRole = 0;
            BlockOrigin blockOrigin = 0;
            BlockGroup blockGroup = 0;
            BlockName blockName = 0;

            using (reader)
            {
                reader.Read();
                string name = reader.Name;
                if (name == Identity && reader.NodeType == XmlNodeType.Element)
                {
                    mainRole = ParseEnum<BlockMainRole>(reader.GetAttribute("BlockMainRole"), name);
                    blockOrigin = ParseEnum<BlockOrigin>(reader.GetAttribute("BlockOrigin"), name);
                    blockGroup = ParseEnum<BlockGroup>(reader.GetAttribute("BlockGroup"), name);
                    blockName = ParseEnum<BlockName>(reader.GetAttribute("BlockName"), name);
                }                
            }

            return new FBlockIdentity(mainRole, blockOrigin, blockGroup, blockName);
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException when a linked id has no definition. Value supply
        /// links behave differently and skip unknown ids.
        /// </summary>
        private void ResolveLinksToSystemElreViatemSignatureInfos()
        {
            foreach (var item in m_SystemElreViatemSignatureLinks)
            {
                item.Key.SystemElreViatemSignatureInfo = m_SystemElreViatemSignatureInfos[item.Value];
            }
        }

        /// <summary>
        /// Gives each linked block data object a new ValueSupplyInfos collection and fills it in
        /// the order of its id list. Ids without a definition in the data set are left out without
        /// error.
        /// </summary>
        private void ResolveLinksToValueSupplyInfos()
        {
            foreach (KeyValuePair<ILibElementInfo, List<String>> item in m_ValueSupplyInfoLinks)
            {
                List<string> valueSupplyInfoIds;
                if (m_ValueSupplyInfoLinks.TryGetValue(item.Key, out valueSupplyInfoIds))
                {
                    item.Key.ValueSupplyInfos = new ValueSupplyInfos();
                    foreach (var valueSupplyInfoId in valueSupplyInfoIds)
                    {
                        IValueSupplyInfo valueSupplyInfo;
                        // For example, links ["A", "B"] with only "B" defined yield a collection
                        // that holds just the info for "B".
                        if (m_LkbDataSet.ValueSupplyInfos.TryGetValue(valueSupplyInfoId, out valueSupplyInfo))
                        {
                            item.Key.ValueSupplyInfos.Add(valueSupplyInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For example, "Block" gives false, and "Block*" and "*" give true. "Bl*ock" and "Block**"
        /// throw, because the first wildcard is not the last character. The id must not be null.
        /// </summary>
        private static Boolean IdEndsWithWildCard(String id)
        {
            if (id.Contains(WildCard))
            {
                if (id.IndexOf(WildCard, StringComparison.InvariantCulture) != id.Length - 1)
                {
                    throw new XmlSchemaException(id + " contains a wild card, but does not end with it!");
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replace removes every "*", but only the trailing one can be present, because
        /// IdEndsWithWildCard has already rejected any other position. An Id of "*" alone becomes
        /// an empty id that still carries the wildcard flag.
        /// </summary>
        private String RemovePossibleWildCard(String id, Boolean idEndsWithWildCard)
        {
            if (idEndsWithWildCard)
            {
                id = id.Replace(WildCard, String.Empty);
            }
            return id;
        }

        /// <summary>
        /// Reads a link element whose text is the id of a top-level signature definition. The text
        /// must directly follow the start tag.
        /// </summary>
        private void ReadSystemElreViatemSignatureInfoLink(XmlReader reader, ILibElementInfo output)
        {
            using (reader)
            {
                // The first Read lands on the element itself, so the name check rejects a subtree
                // that starts with any other element.
                reader.Read();

                if (!reader.Name.Equals("SystemElreViatemSignatureInfo"))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadSystemElreViatemSignatureInfoLink cannot handle passed tag:{0}", reader.Name));
                }

                reader.Read();

                // A block data object can hold only one link; a second
                // SystemElreViatemSignatureInfo element in the same Version throws from Add.
                m_SystemElreViatemSignatureLinks.Add(output, reader.Value);
            }
        }

        /// <summary>
        /// Parses the top-level container of signature definitions. Each definition needs an Id
        /// attribute, and the link texts inside block versions must later match it exactly.
        /// </summary>
        private void ReadSystemElreViatemSignatureInfos(XmlReader reader)
        {
            using (reader)
            {
                reader.Read();

                if (!reader.Name.Equals(SystemElreViatemSignatureInfosTag))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadSystemElreViatemSignatureInfos cannot handle passed tag:{0}", reader.Name));
                }

                while (reader.Read())
                {
                    // In this container the element carries an Id and child elements. Inside a
                    // block version the same element name holds only a link id as text.
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("SystemElreViatemSignatureInfo"))
                    {
                        var id = reader.GetAttribute("Id");

                        if (String.IsNullOrEmpty(id))
                        {
                            throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadSystemElreViatemSignatureInfos cannot found id for SystemElreViatemSignatureInfo: ", reader.Name));
                        }

                        var systemElreViatemSignatureInfo = ReadSystemElreViatemSignatureInfo(reader.ReadSubtree());

                        m_SystemElreViatemSignatureInfos.Add(id, systemElreViatemSignatureInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one definition and requires both an InstanceIdentification child and a Grouping
        /// child. If either is missing, it throws XmlSchemaException after the subtree has been
        /// read.
        /// </summary>
        private ISystemElreViatemSignatureInfo ReadSystemElreViatemSignatureInfo(XmlReader reader)
        {
            var systemElreViatemSignatureInfo = new SystemElreViatemSignatureInfo();
            var foundInstanceIdentification = false;
            var foundGrouping = false;

            using (reader)
            {
                reader.Read();

                if (!reader.Name.Equals("SystemElreViatemSignatureInfo"))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadSystemElreViatemSignatureInfo cannot handle passed tag:{0}", reader.Name));
                }

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("InstanceIdentification"))
                        {
                            foundInstanceIdentification = true;

                            ReadInstanceIdentification(reader.ReadSubtree(), systemElreViatemSignatureInfo);
                        }
                        else if (reader.Name.Equals("Grouping"))
                        {
                            foundGrouping = true;

                            ReadGrouping(reader.ReadSubtree(), systemElreViatemSignatureInfo);
                        }
                    }
                }
            }

            if (!foundInstanceIdentification)
            {
                throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadSystemElreViatemSignatureInfo is missing the InstanceIdentification at:{0}", reader.Name));
            }

            if (!foundGrouping)
            {
                throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadSystemElreViatemSignatureInfo is missing the Grouping at:{0}", reader.Name));
            }

            return systemElreViatemSignatureInfo;
        }

        /// <summary>
        /// Reads the grouping part. CallGroup is required, DataMemberGroup entries are keyed by
        /// their DataMemberName attribute, and CallCardinalityRecognition is optional.
        /// </summary>
        private void ReadGrouping(XmlReader reader, SystemElreViatemSignatureInfo systemElreViatemSignatureInfo)
        {
            var callGroupFound = false;

            using (reader)
            {
                reader.Read();

                if (!reader.Name.Equals("Grouping"))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadGrouping cannot handle passed tag:{0}", reader.Name));
                }

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("CallGroup"))
                        {
                            callGroupFound = true;

                            reader.Read();
                            // Enum.Parse is case-sensitive here and throws ArgumentException for a
                            // name the enum does not define.
                            systemElreViatemSignatureInfo.CallGroup = (SystemElreViatemSignatureCodeGroup)Enum.Parse(typeof(SystemElreViatemSignatureCodeGroup), reader.Value);
                        }
                        else if (reader.Name.Equals("DataMemberGroup"))
                        {
                            // The attribute is read before the move to the text node, because
                            // after Read the reader no longer sits on the element that carries it.
                            var dataMemberName = reader.GetAttribute("DataMemberName");

                            if (String.IsNullOrEmpty(dataMemberName))
                            {
                                throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadGrouping cannot read DataMemberName for DataMemberGroup:{0}", reader.Name));
                            }

                            reader.Read();

                            var dataMemberGroup = (SystemElreViatemSignatureCodeGroup)Enum.Parse(typeof(SystemElreViatemSignatureCodeGroup), reader.Value);

                            systemElreViatemSignatureInfo.DataMemberGroups.Add(dataMemberName, dataMemberGroup);
                        }
                        else if (reader.Name.Equals("CallCardinalityRecognition"))
                        {
                            reader.Read();
                            systemElreViatemSignatureInfo.CallCardinalityRecognition = (SafetySystemSignatureCallCardinalityRecognition)Enum.Parse(typeof(SafetySystemSignatureCallCardinalityRecognition), reader.Value);
                        }
                    }
                }
            }

            if (!callGroupFound)
            {
                throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadGrouping is missing the CallGroup at:{0}", reader.Name));
            }
        }

        /// <summary>
        /// The Type child is required and is parsed into an identificator type. The Arguments child
        /// is optional and adds id/value pairs to the same definition.
        /// </summary>
        private void ReadInstanceIdentification(XmlReader reader, SystemElreViatemSignatureInfo systemElreViatemSignatureInfo)
        {
            var foundInstanceIdentificationType = false;

            using (reader)
            {
                reader.Read();

                if (!reader.Name.Equals("InstanceIdentification"))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadInstanceIdentification cannot handle passed tag:{0}", reader.Name));
                }

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("Type"))
                        {
                            foundInstanceIdentificationType = true;

                            reader.Read();
                            systemElreViatemSignatureInfo.IdentificationType = (SystemElreViatemSignatureIdentificatorType)Enum.Parse(typeof(SystemElreViatemSignatureIdentificatorType), reader.Value);
                        }
                        else if (reader.Name.Equals("Arguments"))
                        {
                            ReadArguments(reader.ReadSubtree(), systemElreViatemSignatureInfo);
                        }
                    }
                }
            }

            if (!foundInstanceIdentificationType)
            {
                throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadInstanceIdentification is missing the InstanceIdentificationType Type attribute at :{0}", reader.Name));
            }
        }

        /// <summary>
        /// Each Argument element needs an Id attribute, and its text becomes the value stored under
        /// that id.
        /// </summary>
        private void ReadArguments(XmlReader reader, SystemElreViatemSignatureInfo systemElreViatemSignatureInfo)
        {
            using (reader)
            {
                reader.Read();

                if (!reader.Name.Equals("Arguments"))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadArguments cannot handle passed tag:{0}", reader.Name));
                }

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("Argument"))
                        {
                            var argId = reader.GetAttribute("Id");

                            if (String.IsNullOrEmpty(argId))
                            {
                                throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadArguments cannot read id for argument:{0}", reader.Name));
                            }

                            reader.Read();

                            systemElreViatemSignatureInfo.IdentificationArguments.Add(argId, reader.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers value supply definitions in the data set under their Id. Elements with a
        /// missing or empty Id are skipped without error, so their sources are never read.
        /// </summary>
        private void ReadValueSupplyInfos(XmlReader reader)
        {
            using (reader)
            {
                reader.Read();

                if (!reader.Name.Equals(ValueSupplyInfosTag))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadValueSupplyInfos cannot handle passed tag:{0}", reader.Name));
                }

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals(ValueSupplyInfoTag))
                    {
                        var id = reader.GetAttribute("Id");
                        if (!String.IsNullOrEmpty(id))
                        {
                            var valueSupplyInfo = new ValueSupplyInfo
                            {
                                SourceList = ReadValueSupplyInfo(reader.ReadSubtree())
                            };
                            m_LkbDataSet.ValueSupplyInfos.Add(id, valueSupplyInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns each Selector element into a Selector. Missing attributes fall back to fixed
        /// defaults, but an attribute that is present and names an unknown member throws from
        /// Enum.Parse.
        /// </summary>
        private List<ISelector> ReadSelectors(XmlReader reader)
        {
            var selectorsList = new List<ISelector>();

            using (reader)
            {
                reader.Read();

                if (!reader.Name.Equals("Selectors"))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadSelectors cannot handle passed tag:{0}", reader.Name));
                }

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Selector"))
                    {
                        var selector = new Selector();

                        var selectorType = reader.GetAttribute("Type");
                        if (selectorType != null)
                        {
                            selector.SelectorType = (SelectorTypeEnum)Enum.Parse(typeof(SelectorTypeEnum), selectorType);
                        }
                        else
                        {
                            selector.SelectorType = SelectorTypeEnum.D09_1;
                        }

                        // The same local is reused for all three attributes. Each one is read
                        // while the reader still sits on the Selector element.
                        selectorType = reader.GetAttribute("SelectorNameInLibElement");
                        if (selectorType != null)
                        {
                            selector.SelectorName = (SelectorNameEnum)Enum.Parse(typeof(SelectorNameEnum), selectorType);
                        }
                        else
                        {
                            selector.SelectorName = SelectorNameEnum.CallGroupA;
                        }

                        selectorType = reader.GetAttribute("BuildInType");
                        if (selectorType != null)
                        {
                            selector.SelectorBuildInType = (SelectorBuildInTypeEnum)Enum.Parse(typeof(SelectorBuildInTypeEnum), selectorType);
                        }
                        else
                        {
                            selector.SelectorBuildInType = SelectorBuildInTypeEnum.None;
                        }

                        // Moves to the text node so the selector value is the element's text.
                        reader.Read();

                        selector.SelectorValue = reader.Value;

                        selectorsList.Add(selector);
                    }
                }
            }

            return selectorsList;
        }

        /// <summary>
        /// Collects TracerBSignature entries. A missing Type attribute leaves the Type property
        /// unset instead of giving it a default, unlike selectors.
        /// </summary>
        private ITracerSettings ReadTracerSettings(XmlReader reader)
        {
            var tracerBSignatureList = new List<ITracerBSignature>();

            using (reader)
            {
                reader.Read();

                if (!reader.Name.Equals("TracerSettings"))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadTracerSettings cannot handle passed tag:{0}", reader.Name));
                }

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("TracerBSignature"))
                    {
                        var tracerBSignature = new TracerBSignature();
                        var selectorType = reader.GetAttribute("Type");
                        if (selectorType != null)
                        {
                            tracerBSignature.Type = (SelectorTypeEnum)Enum.Parse(typeof(SelectorTypeEnum), selectorType);
                        }

                        reader.Read();
                        tracerBSignature.BSignature = reader.Value;

                        tracerBSignatureList.Add(tracerBSignature);
                    }
                }
            }

            return new TracerSettings(tracerBSignatureList);
        }

        /// <summary>
        /// Reads related gates. Without a Type attribute the gate type defaults to
        /// FlexibleCallerCallee, and the gate name comes from the element text.
        /// </summary>
        private List<IRelatedGate> ReadRelatedGates(XmlReader reader)
        {
            var relatedGatesList = new List<IRelatedGate>();

            using (reader)
            {
                reader.Read();

                if (!reader.Name.Equals("RelatedGates"))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadRelatedGates cannot handle passed tag:{0}", reader.Name));
                }

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("RelatedGate"))
                    {
                        var relatedGate = new RelatedGate();

                        var relatedGateType = reader.GetAttribute("Type");
                        if (relatedGateType != null)
                        {
                            relatedGate.RelatedGateType = (RelatedGateTypeEnum)Enum.Parse(typeof(RelatedGateTypeEnum), relatedGateType);
                        }
                        else
                        {
                            relatedGate.RelatedGateType = RelatedGateTypeEnum.FlexibleCallerCallee;
                        }

                        reader.Read(); // read pass and get to node data
                        relatedGate.RelatedGateName = reader.Value;

                        relatedGatesList.Add(relatedGate);
                    }
                }
            }

            return relatedGatesList;
        }

        /// <summary>
        /// Reads functional signatures and their corrections into one info object. String
        /// attributes that are missing become empty strings, so the constructors never receive null
        /// for them.
        /// </summary>
        private ILibElementFunctionalSignatureInfo ReadFunctionalSignatures(XmlReader reader)
        {
            ILibElementFunctionalSignatureInfo libElementFunctionalSignatureInfo = new LibElementFunctionalSignatureInfo();

            using (reader)
            {
                reader.Read();

                if (!reader.Name.Equals("FunctionalSignatures"))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadFunctionalSignatures cannot handle passed tag:{0}", reader.Name));
                }

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("FunctionalSignature"))
                        {
                            var name = reader.GetAttribute("ExtName") ?? String.Empty;
                            var srcType = reader.GetAttribute("SrcType") ?? String.Empty;
                            var dstType = reader.GetAttribute("DstType") ?? String.Empty;
                            // TryParse yields false for a missing or invalid attribute, so
                            // EnoIsEnabled is true only for text such as "true" or "True".
                            Boolean.TryParse(reader.GetAttribute("EnoIsEnabled"), out var enoIsEnabled);

                            reader.Read();

                            // For example, "42" parses, while "-1" and "0x2A" fail and throw
                            // InvalidOperationException, so one bad signature stops the whole
                            // read.
                            if (!UInt32.TryParse(reader.Value, out var signatureValue))
                            {
                                throw new InvalidOperationException("The specified functional signature value is not valid uint! " + reader.Value);
                            }

                            libElementFunctionalSignatureInfo.FunctionalSignatures.Add(new LibElementFunctionalSignature(name, signatureValue, enoIsEnabled, srcType, dstType));
                        }
                        else if (reader.Name.Equals("FunctionalSignatureCorrection"))
                        {
                            var signatureType = reader.GetAttribute("SignatureType") ?? String.Empty;
                            var calculationPath = reader.GetAttribute("CalculationPath") ?? String.Empty;

                            reader.Read();

                            var value = reader.Value;

                            // The constructor takes the calculation path before the signature
                            // type, the reverse of the order in which they are read above.
                            libElementFunctionalSignatureInfo.Corrections.Add(new LibElementFunctionalSignatureCorrection(calculationPath, signatureType, value));
                        }
                    }
                }
            }

            return libElementFunctionalSignatureInfo;
        }

        /// <summary>
        /// Builds a map from each Context attribute to its coded identification input. The root
        /// element name is not checked here, and a repeated Context throws ArgumentException from
        /// Dictionary.Add.
        /// </summary>
        private ICodedIdentificationInfo ReadCodedIdentificationInfo(XmlReader reader)
        {
            var codedIdentificationInputs = new Dictionary<CodedIdentificationContext, ICodedIdentificationInput>();
            using (reader)
            {
                reader.Read();
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("CodedIdentificationInput"))
                    {
                        var context = ParseEnumAttribute<CodedIdentificationContext>(reader, "Context");
                        codedIdentificationInputs.Add(context, ReadCodedIdentificationInput(reader.ReadSubtree()));
                    }
                }
            }

            return new CodedIdentificationInfo { CodedIdentificationInputs = codedIdentificationInputs };
        }

        /// <summary>
        /// For example, "3" gives 3, while "", "x" or a null value give null.
        /// </summary>
        private Int32? ReadSubMinorVersion(string value)
        {
            if (Int32.TryParse(value, out var subMinorVersion))
            {
                return subMinorVersion;
            }

            return null;
        }

        /// <summary>
        /// Reads the id list under a version's ValueSupplyInfos element. Each id is the text of a
        /// ValueSupplyInfo child, and ids that IsNullOrEmpty reports as empty are dropped.
        /// </summary>
        private List<String> ReadValueSupplyInfoLinks(XmlReader reader)
        {
            var valueSupplyInfos = new List<string>();
            using (reader)
            {
                reader.Read();

                if (!reader.Name.Equals(ValueSupplyInfosTag))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadValueSupplyInfoLinks cannot handle passed tag:{0}", reader.Name));
                }

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals(ValueSupplyInfoTag))
                    {
                        reader.Read();
                        var valueSupplyInfoId = reader.Value;
                        if (!valueSupplyInfoId.IsNullOrEmpty())
                        {
                            valueSupplyInfos.Add(valueSupplyInfoId);                            
                        }
                    }
                }
            }

            return valueSupplyInfos;
        }

        /// <summary>
        /// Fills a coded identification input from its child elements in any order. The two enum
        /// members go through ParseEnum, and the member names are kept as raw text.
        /// </summary>
        private ICodedIdentificationInput ReadCodedIdentificationInput(XmlReader reader)
        {
            var codedIdentificationInput = new CodedIdentificationInput();
            using (reader)
            {
                reader.Read();
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("CodedIdentificationType"))
                        {
                            reader.Read();
                            codedIdentificationInput.CodedIdentificationType = ParseEnum<CodedIdentificationType>(reader.Value, "CodedIdentificationType");
                        }
                        else if (reader.Name.Equals("RelevantModuleDriverMember"))
                        {
                            reader.Read();
                            codedIdentificationInput.RelevantModuleDriverMember = ParseEnum<CodedIdentificationModuleDriverMemberType>(reader.Value, "RelevantModuleDriverMember");
                        }
                        else if (reader.Name.Equals("RelevantMember"))
                        {
                            reader.Read();
                            codedIdentificationInput.RelevantMember = reader.Value;
                        }
                        else if (reader.Name.Equals("RelevantPduMember"))
                        {
                            reader.Read();
                            codedIdentificationInput.RelevantPduMember = reader.Value;
                        }
                        else if (reader.Name.Equals("StartValues"))
                        {
                            codedIdentificationInput.StartValues = ReadCodedIdentificationStartValues(reader.ReadSubtree());
                        }
                    }
                }
            }

            return codedIdentificationInput;
        }

        /// <summary>
        /// Keeps the start values in document order. The root element name is not checked here.
        /// </summary>
        private IList<CodedIdentificationContentValue> ReadCodedIdentificationStartValues(XmlReader reader)
        {
            var startValues = new List<CodedIdentificationContentValue>();
            using (reader)
            {
                reader.Read();
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("StartValue"))
                    {
                        reader.Read();
                        var startValue = ParseEnum<CodedIdentificationContentValue>(reader.Value, "StartValue");
                        startValues.Add(startValue);
                    }
                }
            }

            return startValues;
        }

        /// <summary>
        /// Passes each PropagationExpectation child to AddExpectation in document order, and
        /// ignores other children.
        /// </summary>
        private IPropagations ReadPropagations(XmlReader reader)
        {
            var propagations = new Propagations();
            using (reader)
            {
                reader.Read();

                if (!reader.Name.Equals("Propagations"))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadPropagations cannot handle passed tag:{0}", reader.Name));
                }

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("PropagationExpectation"))
                        {
                            propagations.AddExpectation(ReadPropagationExpectation(reader.ReadSubtree()));
                        }
                    }
                }
            }

            return propagations;
        }

        private IPropagationExpectation ReadPropagationExpectation(XmlReader reader)
        {
            var propagationExpectation = new PropagationExpectation();
            using (reader)
            {
                reader.Read();

                if (!reader.Name.Equals("PropagationExpectation"))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadPropagation cannot handle passed tag:{0}", reader.Name));
                }

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("CallType"))
                        {
                            reader.Read();
                            // The call type must name a member of PropagationExpectationType
                            // exactly, otherwise Enum.Parse throws.
                            propagationExpectation.ExpectationType = (PropagationExpectationType)Enum.Parse(typeof(PropagationExpectationType), reader.Value);
                        }
                        else if (reader.Name.Equals("Index"))
                        {
                            reader.Read();
                            // Int32.Parse throws FormatException for non-numeric text and
                            // OverflowException for values outside the Int32 range.
                            propagationExpectation.Index = Int32.Parse(reader.Value);
                        }
                    }
                }
            }

            return propagationExpectation;
        }

        /// <summary>
        /// Reads the Source elements of one value supply definition. MemberName stays null when the
        /// attribute is absent.
        /// </summary>
        private IEnumerable<IValueSupplySource> ReadValueSupplyInfo(XmlReader reader)
        {
            var valueSupplySources = new List<IValueSupplySource>();

            using (reader)
            {
                reader.Read();

                if (!reader.Name.Equals(ValueSupplyInfoTag))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ValueSupplyInfo cannot handle passed tag:{0}", reader.Name));
                }

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Source"))
                    {
                        var valueSupplySource = new ValueSupplySource
                        {
                            MemberName = reader.GetAttribute("MemberName")
                        };

                        List<IAlgorithmAttribute> algorithmAttributes;
                        // The attribute list comes back through an out parameter and is assigned
                        // afterwards, because the nested readers fill the source object and the
                        // list separately.
                        ReadInnerValueSupplySource(reader.ReadSubtree(), valueSupplySource, out algorithmAttributes);
                        valueSupplySource.AlgorithmAttributes = algorithmAttributes;

                        valueSupplySources.Add(valueSupplySource);
                    }
                }
            }

            return valueSupplySources;
        }

        /// <summary>
        /// Requires the node directly after the Source start tag to be Algorithm, so whitespace or
        /// any other child in front of it throws XmlSchemaException. Only that first Algorithm
        /// element is read.
        /// </summary>
        private void ReadInnerValueSupplySource(XmlReader reader, ValueSupplySource valueSupplySource, out List<IAlgorithmAttribute> algorithmAttributes)
        {
            using (reader)
            {
                reader.Read();

                if (!reader.Name.Equals("Source"))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadInnerValueSupplySource cannot handle passed tag:{0}", reader.Name));
                }

                reader.Read();

                if (!reader.Name.Equals("Algorithm"))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadInnerValueSupplySource cannot handle passed tag:{0}", reader.Name));
                }

                ReadValueSupplySourceAlgorithm(reader.ReadSubtree(), valueSupplySource, out algorithmAttributes);
            }
        }

        /// <summary>
        /// Reads the algorithm name, its target and its attributes. The out list is created first,
        /// so the caller gets an empty list when no AlgorithmAttribute appears.
        /// </summary>
        private void ReadValueSupplySourceAlgorithm(XmlReader reader, ValueSupplySource valueSupplySource, out List<IAlgorithmAttribute> algorithmAttributes)
        {
            algorithmAttributes = new List<IAlgorithmAttribute>();

            using (reader)
            {
                reader.Read();

                if (!reader.Name.Equals("Algorithm"))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadValueSupplySourceAlgorithm cannot handle passed tag:{0}", reader.Name));
                }

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("Name"))
                        {
                            // For "<Name></Name>" this Read lands on the end tag, whose Value is
                            // empty, so the algorithm becomes None.
                            reader.Read();
                            var algorithm = reader.Value;
                            if (!String.IsNullOrEmpty(algorithm))
                            {
                                valueSupplySource.Algorithm =
                                    (FailsafeLibraryPlusBlockParamType)
                                        Enum.Parse(typeof(FailsafeLibraryPlusBlockParamType), algorithm);
                            }
                            else
                            {
                                valueSupplySource.Algorithm = FailsafeLibraryPlusBlockParamType.None;
                            }
                        }
                        else if (reader.Name.Equals("Target"))
                        {
                            // Target has a Name child of its own. Reading it through ReadSubtree
                            // keeps that inner Name from being taken as the algorithm name.
                            valueSupplySource.Target = ReadValueSupplyTarget(reader.ReadSubtree());
                        }
                        else if (reader.Name.Equals("AlgorithmAttribute"))
                        {
                            var attributeName = AlgorithmAttributeType.None;                            
                            // Without a Name attribute the attribute type stays None, and the
                            // value is still taken from the element text.
                            var attributeId = reader.GetAttribute("Name");
                            if (!string.IsNullOrEmpty(attributeId))
                            {
                                attributeName = (AlgorithmAttributeType) Enum.Parse(typeof(AlgorithmAttributeType), attributeId);
                            }

                            var algorithmAttribute = new AlgorithmAttribute
                            {
                                Type = attributeName
                            };

                            reader.Read();
                            algorithmAttribute.Value = reader.Value;

                            algorithmAttributes.Add(algorithmAttribute);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the target's Name and MemberName from the text nodes after their start tags.
        /// Either child may be absent, which leaves that property unset.
        /// </summary>
        private IValueSupplyTarget ReadValueSupplyTarget(XmlReader reader)
        {
            var valueSupplyTarget = new ValueSupplyTarget();

            using (reader)
            {
                reader.Read();

                if (!reader.Name.Equals("Target"))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadValueSupplyTarget cannot handle passed tag:{0}", reader.Name));
                }

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("Name"))
                        {
                            reader.Read();
                            string name = reader.Value;
                            valueSupplyTarget.Name = name;
                        }
                        else if (reader.Name.Equals("MemberName"))
                        {
                            reader.Read();
                            var memberName = reader.Value;
                            valueSupplyTarget.MemberName = memberName;
                        }
                    }
                }
            }

            return valueSupplyTarget;
        }
    }
}
