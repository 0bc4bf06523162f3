/*
 * Holds the data of an XML document as classes that XmlSerializer reads and writes. The root holds
 * block entries, each block holds versions, each version holds parameters, and each parameter
 * holds an optional algorithm attribute and a list of Gctx entries. Most public properties map one
 * to one onto an element or an attribute. The BlockFlags and VariableSettings enum values sit in
 * internal properties that the serializer ignores, and public string properties convert between
 * the XML text and those enums. Constructors create the lists and set the integer defaults before
 * the serializer assigns anything.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow.CompilerGenerated
{
    #region blockInterfaceInformationDatas.xsd

    /// <summary>
    /// The root element has no namespace, and IsNullable false means the serializer will not write
    /// a nil root for a null object.
    /// </summary>
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class BlockInterfaceMemberInformationDatas
    {
        public BlockInterfaceMemberInformationDatas()
        {
            // The list is created up front so XmlSerializer adds each matching child element to
            // it; a document with no such children leaves an empty list rather than null.
            BlockInterfaceMemberInformationDataList = new List<BlockInterfaceMemberInformationData>();
        }
        
        #region Public Properties

        /// <summary>
        /// Each repeated BlockInterfaceMemberInformationData element becomes one list entry, with
        /// no wrapping container element.
        /// </summary>
        [XmlElement("BlockInterfaceMemberInformationData")]
        public List<BlockInterfaceMemberInformationData> BlockInterfaceMemberInformationDataList { get; set; }

        #endregion
    }

    /// <summary>
    /// The debugger shows DebugString's result without surrounding quotes (the nq specifier).
    /// </summary>
    [DebuggerDisplay("{DebugString(),nq}")]
    [XmlType(AnonymousType = true)]
    public class BlockInterfaceMemberInformationData
    {
        public BlockInterfaceMemberInformationData()
        {
            Versions = new List<Version>();
        }
        
        #region Public Properties

        [XmlElement("Version")]
        public List<Version> Versions { get; set; }

        [XmlAttribute()]
        public string BlockIdentifier { get; set; }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Virtual so derived types can append detail; a missing BlockIdentifier attribute leaves
        /// the text after "Block=" empty.
        /// </summary>
        protected virtual string DebugString() => GetType().GetCompactName() + " Block=" + BlockIdentifier;

        #endregion
    }

    [XmlType(AnonymousType = true)]
    public class Version
    {
        public Version()
        {
            ParameterList = new List<Parameter>();
        }
        
        #region Public Properties

        [XmlElement("Parameter")]
        public List<Parameter> ParameterList { get; set; }

        [XmlAttribute()]
        public string SafetySystemVersion { get; set; }

        [XmlAttribute()]
        public string DisplayVersion { get; set; }

        [XmlAttribute()]
        public string UseXp123 { get; set; }

        [XmlAttribute()]
        public bool IsOpcUaDiagnosticProvider { get; set; }

        [XmlElement("BlockFlag")]
        public string[] BlockFlagsString
        {
            // Writes one BlockFlag element for each flag that GetIndividualFlags returns for the
            // stored value, using the enum member name as the element text.
            get => BlockFlags.GetIndividualFlags().Select (t => t.ToString()).ToArray();
            // Reading ORs the text of every element into one value, starting from None: the texts
            // "A" and "B" give None | A | B. A null array gives None, and a text that names no
            // enum member makes Enum.Parse throw, which fails deserialization.
            set => BlockFlags = value?.Aggregate(BlockFlags.None, ( f, s ) => f | (BlockFlags)Enum.Parse(typeof(BlockFlags), s)) ?? BlockFlags.None;
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Internal, so XmlSerializer does not see it; BlockFlagsString is its only serialized
        /// form.
        /// </summary>
        internal BlockFlags BlockFlags { get; set; }

        #endregion
    }

    [XmlType(AnonymousType = true)]
    public class Parameter
    {
        public Parameter()
        {
            // The value stays -1 when the OriginalSectionIndex attribute is absent, so an absent
            // index can be told apart from index 0.
            OriginalSectionIndex = -1;
            GctxEntryList = new List<Gctx>();
        }
        
        #region Public Properties

        /// <summary>
        /// Serialized under the element name AlgorithmAttribute, not the class name; the property
        /// is null when that element is missing.
        /// </summary>
        [XmlElement("AlgorithmAttribute")]
        public AlgorithmAttr AlgorithmAttr { get; set; }

        [XmlElement("Gctx")]
        public List<Gctx> GctxEntryList { get; set; }

        [XmlAttribute()]
        public string Name { get; set; }

        [XmlAttribute()]
        public string Section { get; set; }

        [XmlAttribute()]
        public string MemberType { get; set; }

        [XmlAttribute()]
        public string WiringRestrictions { get; set; }

        [XmlAttribute()]
        public string DataType { get; set; }

        [XmlAttribute()]
        public int LowerBound { get; set; }

        [XmlAttribute()]
        public int UpperBound { get; set; }

        [XmlAttribute()]
        public string CommentTextId { get; set; }

        [XmlAttribute()]
        public string DefaultValue { get; set; }

        [XmlAttribute()]
        public string CreationCondition { get; set; }

        [XmlAttribute()]
        public string OriginalSection { get; set; }

        [XmlAttribute()]
        public int OriginalSectionIndex { get; set; }

        /// <summary>
        /// The attribute text must be a name that Enum.Parse accepts, and an unknown name or null
        /// throws. When the attribute is missing the setter is not called, so VariableSettings
        /// keeps its default.
        /// </summary>
        [XmlAttribute("VariableSettings")]
        public string VariableSettingsString { get => VariableSettings.ToString(); set => VariableSettings = (VariableSettings)Enum.Parse (typeof (VariableSettings), value); }

        #endregion

        #region Internal Properties

        internal VariableSettings VariableSettings { get; set; }

        #endregion
    }

    [XmlType(AnonymousType = true)]
    public class AlgorithmAttr
    {
        #region Public Properties

        [XmlAttribute()]
        public string Name { get; set; }

        /// <summary>
        /// Name comes from an attribute and Value from the element's text content: an
        /// AlgorithmAttribute element with Name "n" and text "v" gives Name "n" and Value "v".
        /// </summary>
        [XmlText()]
        public string Value { get; set; }

        #endregion
    }

    [XmlType(AnonymousType = true)]
    public class Gctx
    {
        public Gctx()
        {
            // All four indices start at -1, so an attribute left out of the XML reads as -1 rather
            // than 0.
            MemoryArrayIndex = -1;
            BlockMemoryArrayIndex = -1;
            CallNumber = -1;
            LocalCallNumberOfCallable = -1;
        }
             
        #region Public Properties

        [XmlAttribute()]
        public string AdditionalSignature { get; set; }

        [XmlAttribute()]
        public int MemoryArrayIndex { get; set; }

        [XmlAttribute()]
        public int BlockMemoryArrayIndex { get; set; }

        [XmlAttribute()]
        public int CallNumber { get; set; }

        [XmlAttribute()]
        public int LocalCallNumberOfCallable { get; set; }

        #endregion
    }

    #endregion
}
