/*
 * Fills a failsafe know-how dataset from a compiler configuration XML whose root is ckb:FCompiler
 * at version 11.00.00.00.00. The base class first hands over the dataset through OnSetDataSet,
 * then asks OnCanReadXmlStructure whether the root tag and version match, and then passes an
 * XmlReader to OnUseXmlReader. OnUseXmlReader walks the top-level sections and gives each one to a
 * private reader as its own subtree. Each section reader checks its start tag, scans its children
 * and writes into the dataset's maps, sets and lists. DataTypeSets, read first under DataTypes,
 * are kept in the dataset's ExtensionMap. The later data type sections resolve their
 * DataTypeSetRef references against that stored map through GetMergedDataTypeSet.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;

using Siemens.Automation.FrameApplication.Library;
using Siemens.Automation.ObjectFrame.ApplicationBase;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.DataSets;
using Siemens.Welrator.Safety.Interface.KnowHow.Structs;

namespace Siemens.Welrator.Safety.Tia.KnowHow.Reader
{
    /// <summary>
    /// Failsafe specific reader for readout of xml configuration.
    /// </summary>
	internal sealed class FKnowHowXmlReader : KnowHowReaderAbstract
    {
		#region other
		/// <summary>
		/// Every element name is compared against its qualified Name with this prefix prepended, so
		/// the XML must use exactly the prefix ckb. Another prefix bound to the same namespace URI
		/// would not match.
		/// </summary>
		private const string XmlNamespace = "ckb:";
		/// <summary>
		/// OnCanReadXmlStructure accepts only this exact version string.
		/// </summary>
		private const string VersionV11 = "11.00.00.00.00";

		/// <summary>
		/// Names of the root element and of the top-level sections that OnUseXmlReader dispatches
		/// on.
		/// </summary>
		private const string FCompiler = "FCompiler";
		private const string AllowedOpFamilies = "AllowedOpFamilies";
		private const string AllowedFupOps = "AllowedFUPOps";
		private const string AllowedKopOps = "AllowedKOPOps";
		private const string AllowedTreeOps = "AllowedTreeOps";

		private const string TisOrder2Mode = "TISOrder2Mode";
		private const string FailsafeLibToHwcnAttributeMapping = "FailsafeLibToHwcnAttributeMapping";
		private const string BlockItfCheckRelevantS7FTypes = "BlockItfCheckRelevantS7FTypes";
		private const string BlockItfMultiInstExcludeS7FTypes = "BlockItfMultiInstExcludeS7FTypes";
		private const string AllowedAbsDataTypesOpd = "AllowedAbsDataTypesOpd";
		private const string DataTypes = "DataTypes";
		private const string FProgrammingLanguages = "FProgrammingLanguages";
		private const string SystemComponentsInfo = "SystemComponentsInfo";
		private const string WorkMemoryReducingFactors = "WorkMemoryReducingFactors";

		/// <summary>
		/// Child sections of DataTypes. ReadDataTypes expects them in the order DataTypeSets,
		/// AllowedSymDataTypesOpd, AllowedDataTypesVars, AllowedDataTypesSection,
		/// AllowedDataTypesArray.
		/// </summary>
		private const string DataTypeSets = "DataTypeSets";
		private const string AllowedSymDataTypesOpd = "AllowedSymDataTypesOpd";
		private const string AllowedDataTypesVars = "AllowedDataTypesVars";
		private const string AllowedDataTypesArray = "AllowedDataTypesArray";
		private const string AllowedDataTypesSection = "AllowedDataTypesSection";

		/// <summary>
		/// Element names found inside a DataTypeSets block and inside an AllowedDataTypesSection
		/// block.
		/// </summary>
		private const string DataTypeSet = "DataTypeSet";
		private const string Section = "Section";
		private const string Datatype = "Datatype";

		/// <summary>
		/// Element names of single entries inside op lists, the TIS order list, the data type
		/// references and the library mapping.
		/// </summary>
		private const string FupOp = "FupOp";
		private const string KopOp = "KopOp";
		private const string TreeOp = "TreeOp";
		private const string TisOrder = "TisOrder";
		private const string DataTypeSetRef = "DataTypeSetRef";
		private const string Mapping = "Mapping";

		/// <summary>
		/// Element that ReadExcludeLanguages requires as the root of each subtree it reads.
		/// </summary>
		private const string FailsafeBlockType = "FailsafeBlockType";

		/// <summary>
		/// Component element under SystemComponentsInfo, with its Id and Version child elements.
		/// </summary>
		private const string SystemComponentsInfoMap = "Component";
		private const string SystemComponentsInfoMapId = "Id";
		private const string SystemComponentsInfoMapVersion = "Version";

		/// <summary>
		/// A WorkMemoryReducingFactor element holds a LanguageLevel child and a Factor child.
		/// </summary>
		private const string WorkMemoryReducingFactor = "WorkMemoryReducingFactor";
		private const string LanguageLevel = "LanguageLevel";
		private const string Factor = "Factor";
		#endregion

		//result dataset provided to xml reader,
		private IKnowHowDataSet m_KnowHowDataSet;
		/// <summary>
		/// Set to false here and readonly, so it keeps that value and ReadingFinished reports
		/// false.
		/// </summary>
		private readonly bool m_ReadingFinished = false;

        protected override bool OnSetDataSet(IDataSetBase dataSetBase)
        {
            // Every section reader writes through this field, so this call has to succeed before
            // OnUseXmlReader runs. Any dataset that is not an IKnowHowDataSet leaves the field
            // null and makes the method return false.
            m_KnowHowDataSet = dataSetBase as IKnowHowDataSet;
            if (m_KnowHowDataSet == null)
            {
                return false;
            }
            return true;
        }

        protected override bool ReadingFinished
        {
            get { return m_ReadingFinished; }
        }

        protected override bool OnCanReadXmlStructure(string topTag, string version)
        {
            if (topTag == null) throw new ArgumentNullException("topTag");
            if (version == null) throw new ArgumentNullException("version");

            // string.Equals compares ordinally. Both the tag and the version must match exactly,
            // case included.
            if (topTag.Equals(XmlNamespace + FCompiler) && (version.Equals(VersionV11)))
            {
                return true;
            }
            return false;
        }

        //new read method of the knowhow parser
        protected override bool OnUseXmlReader(XmlReader xmlReader)
        {
            if (xmlReader == null) throw new ArgumentNullException("xmlReader");

            // Visits every node and skips those that are not elements. Each recognised section
            // gets a ReadSubtree reader, so the section method consumes the whole element with its
            // descendants. When that subtree reader is disposed, this reader stands on the
            // section's end, and the next Read continues with the following sibling.
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                switch (xmlReader.Name)
                {
                    // The root element is passed over so that its children are reached by the
                    // following Read calls.
                    case (XmlNamespace + FCompiler):
                        break;

                    case (XmlNamespace + AllowedOpFamilies):
                        ReadAllowedOpFamilies(xmlReader.ReadSubtree());
                        break;

                    case (XmlNamespace + AllowedFupOps):
                        // FUP and KOP lists share one reader and differ only in the hash set they
                        // fill.
                        ReadAllowedKOPFUPOps(xmlReader.ReadSubtree(), m_KnowHowDataSet.MapValidFUPOp);
                        break;

                    case (XmlNamespace + AllowedKopOps):
                        ReadAllowedKOPFUPOps(xmlReader.ReadSubtree(), m_KnowHowDataSet.MapValidKOPOp);
                        break;

                    case (XmlNamespace + AllowedTreeOps):
                        ReadAllowedTreeOps(xmlReader.ReadSubtree());
                        break;

                    case (XmlNamespace + TisOrder2Mode):
                        ReadTISOrder(xmlReader.ReadSubtree());
                        break;

                    case (XmlNamespace + FailsafeLibToHwcnAttributeMapping):
                        ReadLibToHwcnAttributeMapping(xmlReader.ReadSubtree());
                        break;

                    case (XmlNamespace + BlockItfCheckRelevantS7FTypes):
                        ReadBlockItfCheckRelevantS7FTypes(xmlReader.ReadSubtree());
                        break;

                    case (XmlNamespace + BlockItfMultiInstExcludeS7FTypes):
                        ReadBlockItfMultiInstExcludeS7FTypes(xmlReader.ReadSubtree());
                        break;

                    case (XmlNamespace + AllowedAbsDataTypesOpd):
                        ReadAbsDataTypes(xmlReader.ReadSubtree());
                        break;

                    case (XmlNamespace + DataTypes):
                        ReadDataTypes(xmlReader.ReadSubtree());
                        break;

                    case (XmlNamespace + FProgrammingLanguages):
                        ReadFProgrammingLanguages(xmlReader.ReadSubtree());
                        break;

                    case (XmlNamespace + SystemComponentsInfo):
                        // The system component info object is handed in here;
                        // ReadSystemComponentInfo later casts it to its concrete class.
                        ReadSystemComponentsInfo(xmlReader.ReadSubtree(), m_KnowHowDataSet.SystemComponentsInfo);
                        break;

                    case (XmlNamespace + WorkMemoryReducingFactors):
                        ReadWorkMemoryReducingFactors(xmlReader.ReadSubtree());
                        break;
                    default:

                        // Any other element at this level stops the whole read with a schema
                        // error. This also covers a section nested inside an element that was only
                        // passed over.
                        throw new XmlSchemaException(GetErrorMessage(xmlReader, "The tag {0} is not expected at this position!", new object[] { xmlReader.Name }));
                }
            }
            return true;
        }

        private void ReadWorkMemoryReducingFactors(XmlReader reader)
        {
            using (reader)
            {
                // The first Read on a subtree reader lands on the subtree's root element. The name
                // check rejects a subtree that was dispatched to the wrong method.
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + WorkMemoryReducingFactors))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadWorkMemoryReducingFactors cannot handle passed tag:{0}", new object[] { reader.Name }));
                }

                while(reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }

                    // Only WorkMemoryReducingFactor elements are read. Other elements are skipped,
                    // but their descendants are still visited.
                    if (reader.Name.Equals(XmlNamespace + WorkMemoryReducingFactor))
                    {
                        ReadWorkMemoryReducingFactor(reader.ReadSubtree());
                    }
                }

            }
        }

        private void ReadWorkMemoryReducingFactor(XmlReader reader)
        {
            using (reader)
            {
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + WorkMemoryReducingFactor))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadWorkMemoryReducingFactor cannot handle passed tag:{0}", new object[] { reader.Name }));
                }

                // Both values start empty. If an element occurs twice, the later one wins; if
                // Factor is missing, float.Parse of the empty string throws a FormatException.
                string languageLevel = string.Empty;
                string factor = string.Empty;
                //read all elements of ckb:WorkMemoryReducingFactor
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }

                    if (reader.Name.Equals(XmlNamespace + LanguageLevel))
                    {
                        // Read steps from the element to its text node, and Value takes that text.
                        // The text is expected directly inside the element.
                        reader.Read();
                        languageLevel = reader.Value;
                    }
                    else if (reader.Name.Equals(XmlNamespace + Factor))
                    {
                        reader.Read();
                        factor = reader.Value;
                    }
                }

                // Invariant culture makes a factor written as 0.75 parse as 0.75 under every
                // system locale. The language level text is used unchanged as the key.
                m_KnowHowDataSet.WorkMemoryReducingFactors.Add(languageLevel, float.Parse(factor
                    , CultureInfo.InvariantCulture));
            }
        }


        private void ReadSystemComponentsInfo(XmlReader reader
            , IFailsafeSystemComponentsInfo systemComponentsInfo)
        {
            using (reader)
            {
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + SystemComponentsInfo))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadSystemComponentsInfo cannot handle passed tag:{0}", new object[] { reader.Name }));
                }

                // Scans the children and hands each Component element to ReadSystemComponentInfo
                // as its own subtree.
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }

                    if (reader.Name.Equals(XmlNamespace + SystemComponentsInfoMap))
                    {
                        ReadSystemComponentInfo(reader.ReadSubtree(), systemComponentsInfo);
                    }
                }

            }
        }

        private void ReadSystemComponentInfo(XmlReader reader
           , IFailsafeSystemComponentsInfo systemComponentsInfo)
        {
            using (reader)
            {
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + SystemComponentsInfoMap))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadSystemComponentsInfo cannot handle passed tag:{0}", new object[] { reader.Name }));
                }

                // Id and Version start empty. A later occurrence of the same child overwrites an
                // earlier one.
                string id = string.Empty;
                string version = string.Empty;
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }

                    if (reader.Name.Equals(XmlNamespace + SystemComponentsInfoMapId))
                    {
                        reader.Read();
                        id = reader.Value;
                    }
                    else if (reader.Name.Equals(XmlNamespace + SystemComponentsInfoMapVersion))
                    {
                        reader.Read();
                        version = reader.Value;
                    }
                }
                // After the loop the subtree is exhausted. The Id text is turned into a
                // FailsafeSystemComponent by the inherited ParseEnum, together with the reader's
                // current name. The cast below requires the object from the dataset to be a
                // FailsafeSystemComponentsInfo, or it throws InvalidCastException.
                FailsafeSystemComponent key = ParseEnum<FailsafeSystemComponent>(id, reader.Name);
                ((FailsafeSystemComponentsInfo)systemComponentsInfo).Add(key, new FSystemSubComponentInfo(version));
            }
        }

        private void ReadDataTypes(XmlReader reader)
        {
            using (reader)
            {
                // The five child sections are each picked up with a single Read. Each one must be
                // the very next node after the previous child, and they must come in this order. A
                // node that does not match at its position is not processed.
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + DataTypes))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadDataTypes cannot handle passed tag:{0}", new object[] { reader.Name }));
                }

                reader.Read();
                if (reader.Name.Equals(XmlNamespace + DataTypeSets))
                {
                    // DataTypeSets is stored first because the following sections resolve their
                    // set references through this ExtensionMap entry.
                    IDictionary<string, IDictionary<string, TypeClass>> dataTypeSets = ReadDataTypeSets(reader.ReadSubtree());
                    if (dataTypeSets != null)
                    {
                        // Add DataTypeSets to ExtentionMap
                        m_KnowHowDataSet.ExtensionMap.Add(XmlNamespace + DataTypeSets, dataTypeSets);
                    }
                }

                // After the disposed subtree reader, this reader is on the end of the previous
                // child, so one Read moves to the next sibling.
                reader.Read();
                if (reader.Name.Equals(XmlNamespace + AllowedSymDataTypesOpd))
                {
                    ReadSymDataTypes(reader.ReadSubtree());
                }

                reader.Read();
                if (reader.Name.Equals(XmlNamespace + AllowedDataTypesVars))
                {
                    ReadVarsDataTypes(reader.ReadSubtree());
                }

                reader.Read();
                if (reader.Name.Equals(XmlNamespace + AllowedDataTypesSection))
                {
                    ReadAllowedDataTypesSection(reader.ReadSubtree());
                }
                
                reader.Read();
                if (reader.Name.Equals(XmlNamespace + AllowedDataTypesArray))
                {
                    ReadAllowedDataTypesArray(reader.ReadSubtree());
                }
            }
        }

        private void ReadAllowedDataTypesArray(XmlReader reader)
        {
            using (reader)
            {
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + AllowedDataTypesArray))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadAllowedDataTypesArray cannot handle passed tag:{0}", new object[] { reader.Name }));
                }

                // A second ReadSubtree on the current root gives GetMergedDataTypeSet its own
                // reader over this element's DataTypeSetRef children. Every TypeClass from the
                // referenced sets is then appended to the array list.
                var dataTypeSet = GetMergedDataTypeSet(reader.ReadSubtree());
                foreach (TypeClass dataType in dataTypeSet.Values)
                {
                    m_KnowHowDataSet.BlockItfArrayDataTypes.Add(dataType);
                }
            }
        }

        private void ReadAllowedDataTypesSection(XmlReader reader)
        {
            using (reader)
            {
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + AllowedDataTypesSection))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadAllowedDataTypesSection cannot handle passed tag:{0}", new object[] { reader.Name }));
                }

                // Only Section elements may appear here; any other element throws. A Section's own
                // DataTypeSetRef children are consumed by its subtree and never reach this loop.
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }

                    if (reader.Name.Equals(XmlNamespace + Section))
                    {
                        ReadSection(reader.ReadSubtree());
                    }
                    else
                    {
                        throw new XmlSchemaException(GetErrorMessage(reader
                            , "Tag {0} is not supporte here. Tag Section is allowed only.", new object[] { reader.Name }));
                    }
                }
            }
        }

        private void ReadSection(XmlReader reader)
        {
            using (reader)
            {
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + Section))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadSection cannot handle passed tag:{0}", new object[] { reader.Name }));
                }

                string section;
                int id;
                // On success, ReadNameIdItem moves the reader back onto the Section element. This
                // is needed so that the following ReadSubtree covers the whole Section with its
                // references.
                if (ReadNameIdItem(reader, out section, out id))
                {
                    // The numeric id has to be a defined member of the Section enum; otherwise an
                    // XmlException carrying that id is thrown.
                    if (Enum.IsDefined(typeof(Section), id))
                    {
                        Section sectionId = (Section)id;
                        var dataTypeSet = GetMergedDataTypeSet(reader.ReadSubtree());
                        // The merged type values are copied into a list, in the order they come
                        // from the dictionary, and stored under the section id.
                        IList<TypeClass> dataTypes = new List<TypeClass>();
                        foreach (TypeClass dataType in dataTypeSet.Values)
                        {
                            dataTypes.Add(dataType);
                        }
                        m_KnowHowDataSet.BlockItfSectionConfiguration.Add(sectionId, dataTypes);
                    }
                    else
                    {
                        throw new XmlException(GetErrorMessage(reader
                            , "Given Section id:{0} is not supported by the system!", new object[] { id }));
                    }
                }
                else
                {
                    // The Section element lacks a name attribute or an id attribute, or the id is
                    // not an integer.
                    throw new XmlException(GetErrorMessage(reader
                        , "Tag Section is expected to have an attribute name:string and id:int!", new object[] { }));
                }
            }
        }

        private IDictionary<string, IDictionary<string, TypeClass>> ReadDataTypeSets(XmlReader reader)
        {
            using (reader)
            {
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + DataTypeSets))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadDataTypeSets cannot handle passed tag:{0}", new object[] { reader.Name }));
                }

                // For DataTypeSets Map
                IDictionary<string, IDictionary<string, TypeClass>> dataTypeSets = new Dictionary<string, IDictionary<string, TypeClass>>();

                // The map is returned only when the closing DataTypeSets end tag is reached. A
                // self-closing <ckb:DataTypeSets/> produces no EndElement node, so the method
                // returns null and nothing is stored in ExtensionMap.
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals(XmlNamespace + DataTypeSet))
                        {
                            ReadDataTypeSet(reader.ReadSubtree(), dataTypeSets);
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement
                        && reader.Name.Equals(XmlNamespace + DataTypeSets))
                    {
                        return dataTypeSets;
                    }
                }
            }
            return null;
        }

        private void ReadDataTypeSet(XmlReader reader, IDictionary<string, IDictionary<string, TypeClass>> dataTypeSets)
        {
            using (reader)
            {
                // There is no start-tag check here. The first Read lands on the DataTypeSet
                // element itself, and its name attribute becomes the set's name.
                string name = string.Empty;
                IDictionary<string, TypeClass> types = new Dictionary<string, TypeClass>();

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals(XmlNamespace + DataTypeSet))
                        {
                            name = reader.GetAttribute("name");
                        }
                        else
                        {
                            string typeName;
                            int typeId;
                            // A Datatype element with a valid name and integer id adds an entry,
                            // with the id cast directly to TypeClass. The same type name twice in
                            // one set makes Dictionary.Add throw ArgumentException.
                            if (reader.Name.Equals(XmlNamespace + Datatype)
                                && ReadNameIdItem(reader, out typeName, out typeId))
                            {
                                TypeClass typeClass = (TypeClass)typeId;
                                types.Add(typeName, typeClass);
                            }
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement
                        && reader.Name.Equals(XmlNamespace + DataTypeSet))
                    {
                        // The set is registered only on its own end tag. A repeated set name
                        // throws, and a self-closing DataTypeSet with no end tag is never
                        // registered.
                        if (dataTypeSets.ContainsKey(name))
                        {
                            throw new XmlException("XmlError in Failsafe KnowHow DataTypeSet. Section name duplicated: " + name);
                        }
                        dataTypeSets.Add(name, types);
                        return;
                    }
                }
            }
        }

        private void ReadAllowedOpFamilies(XmlReader reader)
        {
            using (reader)
            {
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + AllowedOpFamilies))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadAllowedOpFamilies cannot handle passed tag:{0}", new object[] { reader.Name }));
                }
                // Every element with a name attribute and an integer id is taken, whatever its
                // tag. The indexer lets a repeated id overwrite the earlier name.
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        string name;
                        int id;
                        if (ReadNameIdItem(reader, out name, out id))
                        {
                            m_KnowHowDataSet.MapValidOpFamily[id] = name;
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement
                        && reader.Name.Equals(XmlNamespace + AllowedOpFamilies))
                    {
                        // Leaves as soon as the section's end tag is reached.
                        return;
                    }
                }

            }
        }

        private void ReadFProgrammingLanguages(XmlReader reader)
        {
            using (reader)
            {
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + FProgrammingLanguages))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadFProgrammingLanguages cannot handle passed tag:{0}", new object[] { reader.Name }));
                }
                // Same scheme as ReadAllowedOpFamilies. Any element with name and integer id maps
                // that id to the name, and the last name for a repeated id wins.
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        string id_name;
                        int id_Value;
                        if (ReadNameIdItem(reader, out id_name, out id_Value))
                        {
                            m_KnowHowDataSet.MapFProgLanguages[id_Value] = id_name;
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement
                        && reader.Name.Equals(XmlNamespace + FProgrammingLanguages))
                    {
                        return;
                    }
                }

            }
        }

        private void ReadAllowedKOPFUPOps(XmlReader reader, HashSet<int> opList)
        {
            using (reader)
            {
                reader.Read();
                // One method serves both lists, so either root tag is accepted. Inside it, both
                // FupOp and KopOp entries go into whichever set was passed.
                if (!reader.Name.Equals(XmlNamespace + AllowedFupOps) && !reader.Name.Equals(XmlNamespace + AllowedKopOps))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadAllowedKOPFUPOps cannot handle passed tag:{0}", new object[] { reader.Name }));
                }
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals(XmlNamespace + FupOp) || reader.Name.Equals(XmlNamespace + KopOp))
                        {
                            // The reader reaches the id attribute only when both name and FamilyID
                            // exist. Otherwise ReadContentAsInt reads the node the reader was left
                            // on: the element if name is missing, or the name attribute if
                            // FamilyID is missing.
                            if (reader.MoveToAttribute("name") && reader.MoveToAttribute("FamilyID"))
                            {
                                reader.MoveToAttribute("id");
                            }
                            int id = reader.ReadContentAsInt();
                            // HashSet.Add ignores an id that is already present.
                            opList.Add(id);
                        }
                    }
                }

            }
        }

        private void ReadAllowedTreeOps(XmlReader reader)
        {
            using (reader)
            {
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + AllowedTreeOps))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadAllowedTreeOps cannot handle passed tag:{0}", new object[] { reader.Name }));
                }


                //Mapping (from Schema to Knowhow) of TreeOp names and the enum 
                Dictionary<string, GateType> treeOpsStringMap = new Dictionary<string, GateType>
                {
                    { "TREE_OR"            , GateType.TREE_OR },
                    { "TREE_AND"           , GateType.TREE_AND },
                    { "TREE_XOR"           , GateType.TREE_XOR },
                    { "TREE_CONTACT"       , GateType.TREE_CONTACT },
                    { "TREE_CONVERT"       , GateType.TREE_CONVERT },
                    { "TREE_COIL"          , GateType.TREE_COIL },
                    { "TREE_COIL_S"        , GateType.TREE_COIL_S },
                    { "TREE_COIL_R"        , GateType.TREE_COIL_R },
                    { "TREE_SR"            , GateType.TREE_SR },
                    { "TREE_RS"            , GateType.TREE_RS },
                    { "TREE_RLO_POS"       , GateType.TREE_RLO_POS },
                    { "TREE_RLO_NEG"       , GateType.TREE_RLO_NEG },
                    { "TREE_TRIG_POS"      , GateType.TREE_TRIG_POS },
                    { "TREE_TRIG_NEG"      , GateType.TREE_TRIG_NEG },
                    { "TREE_TAB"           , GateType.TREE_TAB },
                    { "TREE_GT_INT"        , GateType.TREE_GT_INT },
                    { "TREE_LT_INT"        , GateType.TREE_LT_INT },
                    { "TREE_NE_INT"        , GateType.TREE_NE_INT },
                    { "TREE_EQ_INT"        , GateType.TREE_EQ_INT },
                    { "TREE_GE_INT"        , GateType.TREE_GE_INT },
                    { "TREE_LE_INT"        , GateType.TREE_LE_INT },
                    { "TREE_INV_INT"       , GateType.TREE_INV_INT },
                    { "TREE_NEG_INT"       , GateType.TREE_NEG_INT },
                    { "TREE_ADD_INT"       , GateType.TREE_ADD_INT },
                    { "TREE_SUB_INT"       , GateType.TREE_SUB_INT },
                    { "TREE_MULT_INT"      , GateType.TREE_MULT_INT },
                    { "TREE_DIV_INT"       , GateType.TREE_DIV_INT },
                    { "TREE_OPEN_DB"       , GateType.TREE_OPEN_DB },
                    { "TREE_MOV"           , GateType.TREE_MOV },
                    { "TREE_BOX_CALL"      , GateType.TREE_BOX_CALL },
                    { "TREE_JMP"           , GateType.TREE_JMP },
                    { "TREE_JMPN"          , GateType.TREE_JMPN },
                    { "TREE_COIL_CALL"     , GateType.TREE_COIL_CALL },
                    { "TREE_COIL_RET"      , GateType.TREE_COIL_RET },
                    { "TREE_OVL_FLAG"      , GateType.TREE_OVL_FLAG },
                    { "TREE_WAND_WORD"     , GateType.TREE_WAND_WORD },
                    { "TREE_WOR_WORD"      , GateType.TREE_WOR_WORD},
                    { "TREE_WXOR_WORD"     , GateType.TREE_WXOR_WORD }
                };

                // For each TreeOp, the name attribute can select a GateType from the map above,
                // and the Tree_ID attribute gives the numeric GateType.
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals(XmlNamespace + TreeOp))
                        {
                            FailsafeKnowhowTreeop treeOpt = new FailsafeKnowhowTreeop();
                            GateType changedTreeOpType = GateType.UNKNOWN_TREE;
                            bool hasEnEno = true;

                            string treeOpName = reader.GetAttribute("name");
                            if (treeOpName != null)
                            {
                                // Without a name attribute the replacement type stays
                                // UNKNOWN_TREE. A name found in the map yields its GateType.
                                treeOpsStringMap.TryGetValue(treeOpName, out changedTreeOpType);
                            }

                            reader.MoveToAttribute("Tree_ID");
                            GateType treeOpType = (GateType)reader.ReadContentAsInt();

                            reader.MoveToAttribute("HasENENO");
                            // A HasENENO value of 0 clears the flag; any other integer leaves it
                            // true.
                            if (reader.ReadContentAsInt() == 0)
                            {
                                hasEnEno = false;
                            }

                            treeOpt.HasEnEno = hasEnEno;

                            // if the current tree operation is known (treeOpType < UNKNOWN_TREE) add or overwrite existing tree_op with the same name in the knowhow data set
                            if (treeOpType != GateType.UNKNOWN_TREE)
                            {
                                // if the current tree operation is to be replaced by another tree op (changedTreeOpType < UNKNOWN_TREE) replace treeOpType with changedTreeOpType
                                if (changedTreeOpType != GateType.UNKNOWN_TREE && treeOpType != changedTreeOpType)
                                {
                                    // Example: a TreeOp named TREE_AND whose Tree_ID is a
                                    // different known gate is stored under the key TREE_AND,
                                    // because the mapped name takes precedence.
                                    treeOpType = changedTreeOpType;
                                }
                                treeOpt.IsValidTreeOp = 0;
                                // The key is the enum member's name. A later TreeOp that resolves
                                // to the same gate replaces the earlier description.
                                m_KnowHowDataSet.MapTreeOPDescr[treeOpType.ToString()] = treeOpt;
                            }
                        }
                    }
                }
            }
        }

        private void ReadTISOrder(XmlReader reader)
        {
            using (reader)
            {
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + TisOrder2Mode))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadTISOrder cannot handle passed tag:{0}", new object[] { reader.Name }));
                }
                // The same subtree reader is passed on, positioned on the TisOrder2Mode start tag,
                // and ReadTisJobs continues reading from there.
                this.ReadTisJobs(reader);
            }
        }

        private void ReadSymDataTypes(XmlReader reader)
        {
            using (reader)
            {
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + AllowedSymDataTypesOpd))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadSymDataTypes cannot handle passed tag:{0}", new object[] { reader.Name }));
                }

                // Each merged type adds two entries. The TypeClass is mapped to its integer value
                // in the symbolic operand map, and the type name is mapped to itself in the
                // variable type-name map.
                var dataTypeSet = GetMergedDataTypeSet(reader.ReadSubtree());
                foreach (var dataType in dataTypeSet)
                {
                    m_KnowHowDataSet.MapValidSymDataTypesOpd[dataType.Value] = (int)dataType.Value;
                    m_KnowHowDataSet.MapValidVarsDataTypeNames[dataType.Key] = dataType.Key;
                }
            }
        }

        private IDictionary<string, TypeClass> GetMergedDataTypeSet(XmlReader reader)
        {
            // Returns null when ReadDataTypes has not stored any DataTypeSets entry, or when that
            // entry is not the expected dictionary type.
            if (m_KnowHowDataSet.ExtensionMap.ContainsKey(XmlNamespace + DataTypeSets))
            {
                ICollection<string> dataTypeSetsRef = null;
                int countRefAll = 0, countRefProp = 0;
                // Map of DataTypeSets
                var dataTypeSets = m_KnowHowDataSet.ExtensionMap[XmlNamespace + DataTypeSets]
                    as IDictionary<string, IDictionary<string, TypeClass>>;
                if (dataTypeSets == null)
                    return null;

                using (reader)
                {
                    // The first Read positions the reader on the calling element. The loop then
                    // scans all of its descendants for DataTypeSetRef elements.
                    reader.Read();
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals(XmlNamespace + DataTypeSetRef))
                        {
                            string name = reader.GetAttribute("refName");
                            // Use RefAll
                            if (name.Equals("*"))
                            {
                                countRefAll++;
                                dataTypeSetsRef = dataTypeSets.Keys;
                            }
                            else
                            {
                                countRefProp++;
                                if (dataTypeSetsRef == null)
                                {
                                    dataTypeSetsRef = new Collection<string>();
                                }
                                dataTypeSetsRef.Add(name);
                            }

                            // Only *, or only DataTypeSetRef
                            if (countRefProp > 0 && countRefAll > 0)
                            {
                                // Incorrect use of both prop and all
                                return null;
                            }
                        }
                    }
                }
                // Builds the union of the referenced sets. Example: with A = {X→t1} and B = {X→t1,
                // Y→t2}, referencing A and B gives {X→t1, Y→t2}. An identical name and type pair
                // is added once. The same name with a different TypeClass makes Add throw
                // ArgumentException, and an unknown set name throws KeyNotFoundException on
                // lookup.
                if (dataTypeSetsRef != null && dataTypeSetsRef.Count > 0)
                {
                    IDictionary<string, TypeClass> dataTypeSet = new Dictionary<string, TypeClass>();
                    foreach (string name in dataTypeSetsRef)
                    {
                        foreach (var s in dataTypeSets[name])
                        {
                            if (!dataTypeSet.Contains(s))
                            {
                                dataTypeSet.Add(s);
                            }
                        }
                    }
                    return dataTypeSet;
                }
            }
            // Also reached when no DataTypeSetRef element was found, so a section without
            // references gives null.
            return null;
        }

        private void ReadLibToHwcnAttributeMapping(XmlReader reader)
        {
            using (reader)
            {
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + FailsafeLibToHwcnAttributeMapping))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadLibToHwcnAttributeMapping cannot handle passed tag:{0}", new object[] { reader.Name }));
                }
                while (reader.Read())
                {
                    // Each Mapping element must carry both LibName and HwcnName; a missing
                    // attribute throws an XmlException naming it.
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals(XmlNamespace + Mapping))
                    {
                        if (!reader.MoveToAttribute("LibName"))
                        {
                            throw new XmlException("Mandatory Attribute LibName of element Mapping cannot be found!");
                        }
                        string libName = reader.Value;
                        if (!reader.MoveToAttribute("HwcnName"))
                        {
                            throw new XmlException("Mandatory attribute HwcnName of element Mapping cannot be found!");
                        }
                        string hwcnName = reader.Value;
                        if (hwcnName != null && libName != null)
                        {
                            // Library names must be unique across the whole dataset. A repeated
                            // LibName throws instead of overwriting.
                            if (m_KnowHowDataSet.MapLibToHwcnAttribute.ContainsKey(libName))
                            {
                                throw new XmlException("LibName attribute value " + libName + " already exists in dataset! Duplicate value - review XML");
                            }
                            m_KnowHowDataSet.MapLibToHwcnAttribute.Add(libName, hwcnName);
                        }
                        else
                        {
                            throw new XmlException("Either LibName or HwcnName attribute of Mapping element is not set.");
                        }
                    }
                }
            }
        }

        private void ReadAbsDataTypes(XmlReader reader)
        {
            using (reader)
            {
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + AllowedAbsDataTypesOpd))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadAbsDataTypes cannot handle passed tag:{0}", new object[] { reader.Name }));
                }
                // Any element with a name attribute and an integer id is taken. The id is cast to
                // OperandRange as the key and also stored as the value; a repeated id just
                // rewrites its entry.
                while (reader.Read())
                {
                    string name;
                    int id;
                    if (reader.NodeType == XmlNodeType.Element
                        && ReadNameIdItem(reader, out name, out id))
                    {
                        OperandRange opd = (OperandRange)id;
                        m_KnowHowDataSet.MapValidAbsDataTypesOpd[opd] = id;
                    }
                }
            }
        }

        private void ReadVarsDataTypes(XmlReader reader)
        {
            using (reader)
            {
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + AllowedDataTypesVars))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadDataTypes cannot handle passed tag:{0}", new object[] { reader.Name }));
                }
                // Fills only the variable type map, keying each merged TypeClass by itself with
                // its integer value.
                var dataTypeSet = GetMergedDataTypeSet(reader.ReadSubtree());
                foreach (var dataType in dataTypeSet)
                {
                    m_KnowHowDataSet.MapValidDataTypesVars[dataType.Value] = (int)dataType.Value;
                }
            }
        }

        private void ReadBlockItfMultiInstExcludeS7FTypes(XmlReader reader)
        {
            using (reader)
            {
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + BlockItfMultiInstExcludeS7FTypes))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadBlockItfMultiInstExcludeS7FTypes cannot handle passed tag:{0}. Expected tag BlockItfMultiInstExcludeS7FTypes!", new object[] { reader.Name }));
                }
                // Elements whose id is not a defined FailsafeBlockType member are skipped without
                // error, as are elements without a name or integer id.
                while (reader.Read())
                {
                    string name;
                    int id;
                    if (reader.NodeType == XmlNodeType.Element
                        && ReadNameIdItem(reader, out name, out id) && Enum.IsDefined(typeof(FailsafeBlockType), id))
                    {
                        FailsafeBlockType blockType = (FailsafeBlockType)id;
                        m_KnowHowDataSet.BlockItfMultiInstExcludeS7FTypes.Add(blockType);
                    }
                }
            }
        }

        private void ReadBlockItfCheckRelevantS7FTypes(XmlReader reader)
        {
            using (reader)
            {
                reader.Read();
                if (!reader.Name.Equals(XmlNamespace + BlockItfCheckRelevantS7FTypes))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadBlockItfCheckRelevantS7FTypes cannot handle passed tag:{0}. Expected tag BlockItfCheckRelevantS7FTypes!", new object[] { reader.Name }));
                }
                while (reader.Read())
                {
                    string name;
                    int id;
                    // Each FailsafeBlockType entry with a defined id is stored together with the
                    // language list read from its children.
                    if (reader.NodeType == XmlNodeType.Element
                        && ReadNameIdItem(reader, out name, out id) && Enum.IsDefined(typeof(FailsafeBlockType), id))
                    {
                        FailsafeBlockType blockType = (FailsafeBlockType)id;
                        // ReadSubtree can only start on an element node. This puts the reader back
                        // on the entry element before its subtree is handed to
                        // ReadExcludeLanguages.
                        reader.MoveToElement();
                        var languages = ReadExcludeLanguages(reader.ReadSubtree());
                        m_KnowHowDataSet.BlockItfCheckRelevantS7FTypes.Add(blockType, languages);
                    }
                }
            }
        }

        private IList<ProgrammingLanguage> ReadExcludeLanguages(XmlReader reader)
        {
            // The list stays empty when the block type element has no valid language children.
            IList<ProgrammingLanguage> languages = new List<ProgrammingLanguage>();
            using (reader)
            {
                reader.Read();
                // The subtree root must be a FailsafeBlockType element. Any other entry in
                // BlockItfCheckRelevantS7FTypes with a valid name and id throws here.
                if (!reader.Name.Equals(XmlNamespace + FailsafeBlockType))
                {
                    throw new XmlSchemaException(GetErrorMessage(reader
                        , "Method ReadExcludeLanguages cannot handle passed tag:{0} Expected tag FailsafeBlockType!", new object[] { reader.Name }));
                }
                while (reader.Read())
                {
                    string name;
                    int id;
                    // Only children whose integer id is a defined ProgrammingLanguage member are
                    // added; the others are ignored.
                    if (reader.NodeType == XmlNodeType.Element && ReadNameIdItem(reader, out name, out id)
                        && Enum.IsDefined(typeof(ProgrammingLanguage), id))
                    {
                        ProgrammingLanguage blockType = (ProgrammingLanguage)id;
                        languages.Add(blockType);
                    }
                }
            }
            return languages;
        }

        private bool ReadNameIdItem(XmlReader reader, out string name, out int value)
        {
            // Example: <ckb:X name="Foo" id="7"/> returns true with name Foo and value 7, leaving
            // the reader back on the element. Without a name attribute it returns false, with name
            // null and value -1.
            name = null;
            value = -1;
            if (!reader.MoveToAttribute("name")) { return false; }
            name = reader.Value;
            // A missing id returns false with the name already set. The reader is then left on the
            // name attribute.
            if (!reader.MoveToAttribute("id")) { return false; }
            try
            {
                // Text that is not an integer ends in a caught exception and a false result. The
                // reader then stays on the id attribute, not on the element.
                value = reader.ReadContentAsInt();
            }
            catch (InvalidCastException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
            // Callers rely on this to call ReadSubtree or compare element names again after a
            // successful read.
            reader.MoveToElement();
            return true;
        }

        private void ReadTisJobs(XmlReader reader)
        {
            // Reads TisOrder entries following the TisOrder2Mode start tag. Example: <ckb:TisOrder
            // id="A" Mode="2"/> sets MapTisOrderToMode["A"] = 2, and a later entry with the same
            // id overwrites it.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case (XmlNamespace + TisOrder):
                            string id = reader.GetAttribute("id");
                            // An entry without an id attribute or a Mode attribute is skipped.
                            if (id != null && reader.MoveToAttribute("Mode"))
                            {
                                int mode = reader.ReadContentAsInt();
                                m_KnowHowDataSet.MapTisOrderToMode[id] = mode;
                            }
                            break;

                        default:
                            // The first element that is not a TisOrder ends the scan. Any
                            // remaining nodes of the subtree are left unread and are skipped when
                            // the caller disposes the subtree reader.
                            return;
                    }
                }
            }
        }
    }
}
