using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using OpcUaInterfaces = OpcUa.Itf.Interfaces.ProductExtension.Server.MappingExtension;

namespace Siemens.Welrator.Safety.OpcUa.Server.SafetySpecificMapping
{
    /// <summary>
    /// The parser implementation for safety specific mappings.
    /// </summary>
    internal class SafetyMappingParser : OpcUaInterfaces.IOpcMappingParser
    {
        /// <summary>
        /// Namespace of the safety mapping XML. IsResponsible compares against it ignoring case and
        /// a trailing slash.
        /// </summary>
        internal const string SafetyNodeNamespace = "http://www.vendor.example/OPCUA/2019/SimaticSafetyNodeSetExtensions";

        /// <summary>
        /// Kept for the current parse call so error helpers can record error info on the node set
        /// being parsed.
        /// </summary>
        private UaNodeSet NodeSet { get; set; }

        private SafetyMappingParser()
        {
        }

        /// <summary>
        /// Static factory method for instantiating the parser.
        /// </summary>
        /// <returns>Instance of the <see cref="SafetyMappingParser"/> created.</returns>
        public static OpcUaInterfaces.IOpcMappingParser Create()
        {
           return new SafetyMappingParser();
        }

        /// <summary>
        /// Tries to parse the top-level XML element children from the given <paramref name="reader"/> as
        /// it is known by the mapping parser implementation which can choose types of
        /// mappings out of XML content. Writes the successfully resolved
        /// <see cref="OpcUaInterfaces.IOpcSpecificMapping"/> mapping in <paramref name="specificMapping"/> and
        /// sets the <see cref="bool"/> return value to <c>true</c>.
        /// If parsing failed for any reason, sets the <see cref="OpcUaInterfaces.IOpcSpecificMapping"/>
        /// mapping in <paramref name="specificMapping"/> to null and returns
        /// <c>false</c>.
        /// </summary>
        /// <returns><see cref="bool"/></returns>
        public bool TryParse(XmlReader reader, UaNode activeNode, UaNodeSet nodeSet, out OpcUaInterfaces.IOpcSpecificMapping specificMapping)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // Assigned before the extension check because that check reports its error through
            // NodeSet.
            NodeSet = nodeSet ?? throw new ArgumentNullException("nodeSet");

            // The parent SafetyObject must not contain SimaticExtentionInformation, i.e. a valid mapping for the safety object.
            // It it contains such a valid mapping the current nodeset is invalid and won't be parsed.
            AssertExtensionInfoCount(activeNode);

            // Set before loading so every failure path below returns false with a null mapping.
            specificMapping = null;
            XDocument doc = null;
            try
            {
                // Malformed XML is treated as "no mapping" instead of propagating. The
                // XmlException thrown by the length and duplicate checks is not caught here and
                // reaches the caller.
                doc = XDocument.Load(reader);
            }
            catch (XmlException)
            {
                doc = null;
            }
            catch (XmlSchemaException)
            {
                doc = null;
            }

            if (doc != null)
            {
                // SingleOrDefault throws if the document holds more than one SafetyObjectMapping
                // element; zero elements leaves the mapping null.
                var root = doc.Descendants(this.SafetyObjectMappingElement).SingleOrDefault();
                if (root != null)
                {
                    // A null active node gives a mapping with a null node id rather than failing.
                    var nodeId = activeNode?.NodeId;
                    // Each child element is optional; a missing one becomes null in the mapping.
                    specificMapping = SafetyObjectMapping.Create(this.GetMappingString(root, this.SafetyDataElement),
                                                                 this.GetMappingString(root, this.InputSignalsElement),
                                                                 this.GetMappingString(root, this.SafetyProviderIdElement),
                                                                 this.GetMappingString(root, this.SafetyBaseIdElement),
                                                                 this.GetMappingString(root, this.NonSafetyDataElement),
                                                                 this.GetMappingString(root, this.OutputSignalsElement),
                                                                 nodeId);
                }
            }

            return specificMapping != null;
        }

        /// <summary>
        /// Decides whether this <see cref="OpcUaInterfaces.IOpcMappingParser"/> is the
        /// right partner-implementation to operate on the sepcific schema model
        /// defined in <paramref name="qualifiedName"/>.
        /// </summary>
        /// <param name="qualifiedName">The XML schema qualified name.</param>
        /// <returns><c>True</c> if this <see cref="OpcUaInterfaces.IOpcMappingParser"/>
        /// is the right partner to write/parse an extended mapping instance out of/to XML or <c>false</c> if
        /// this <see cref="OpcUaInterfaces.IOpcMappingParser"/> is not responsible.</returns>
        public bool IsResponsible(XmlQualifiedName qualifiedName)
        {
            // Case of the local name matters, but the namespace comparison ignores case and
            // trailing slashes, so "…Extensions/" also matches.
            return string.Equals(qualifiedName.Name, "SafetyObjectMapping")
                   && string.Equals(qualifiedName.Namespace.TrimEnd('/'), SafetyNodeNamespace, StringComparison.InvariantCultureIgnoreCase);
        }

        private XName SafetyObjectMappingElement => s_SafetyXmlNamespace.GetName("SafetyObjectMapping");

        private XName SafetyDataElement => s_SafetyXmlNamespace.GetName("SafetyData");

        private XName InputSignalsElement => s_SafetyXmlNamespace.GetName("InputSignals");

        private XName SafetyProviderIdElement => s_SafetyXmlNamespace.GetName("SafetyProviderID");

        private XName SafetyBaseIdElement => s_SafetyXmlNamespace.GetName("SafetyBaseID");

        private XName NonSafetyDataElement => s_SafetyXmlNamespace.GetName("NonSafetyData");

        private XName OutputSignalsElement => s_SafetyXmlNamespace.GetName("OutputSignals");

        /// <summary>
        /// More than one element with the same name makes SingleOrDefault throw. Text longer than
        /// 128 characters records an error on the node set and aborts the parse; exactly 128 is
        /// accepted.
        /// </summary>
        private string GetMappingString(XElement root, XName name)
        {
            string mapping = root.Elements(name).SingleOrDefault()?.Value;
            if (mapping != null && mapping.Length > 128)
            {
                var message = OpcFeedback.GetMessage(OpcFeedbackMessage.S7FOPC_SafetyProviderMappingStringExceedsMaximum, name.LocalName);
                NodeSet.SetErrorInfo(UaNodeSet.ErrorInformation.ErrorType.NVBConfInvalidValue, message.ToString());
                throw new XmlException();
            }

            return mapping;
        }

        /// <summary>
        /// An object that already carries extension information means a second mapping for the same
        /// safety object, which is reported as a duplicate and stops parsing. Nodes that are not
        /// UaObject are not checked.
        /// </summary>
        private void AssertExtensionInfoCount(UaNode activeNode)
        {
            if (activeNode is UaObject safetyObject)
            {
                if (safetyObject?.SimaticExtensionInformation?.Count > 0)
                {
                    var message = OpcFeedback.GetMessage(OpcFeedbackMessage.S7FOPC_SafetyProviderParsingNodeSetFailedDuplicatedMapping, safetyObject?.BrowseName?.Name);
                    NodeSet.SetErrorInfo(UaNodeSet.ErrorInformation.ErrorType.NVBConfInvalidValue, message.ToString());
                    throw new XmlException();
                }
            }
        }

        /// <summary>
        /// Declared after its users, but static field initializers run before any instance exists,
        /// so the element names above always resolve.
        /// </summary>
        private static readonly XNamespace s_SafetyXmlNamespace = XNamespace.Get(SafetyNodeNamespace);
    }
}
