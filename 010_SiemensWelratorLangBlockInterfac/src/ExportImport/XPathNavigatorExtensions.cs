/*
 * Provides XPathNavigator helpers for reading typed attribute-list entries and flag attributes
 * from imported XML, resolving the SPL prefix through OpennessXmlHandling.Instance. AttributeTypes
 * maps bool, int and string to the element name expected for each and to a parser that yields null
 * when the text does not parse. GetAttributeListEntry finds the single entry with a given Name.
 * ParseAttribute checks that entry's element name, reads its Informative and SystemDefined flags
 * and converts its text, and ParseAttributeListEntry chains the two. Problems are raised as
 * RecoverableOpennessXmlException located at the member passed in.
 */
using System;
using System.Linq;
using System.Xml.XPath;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.XmlExtensions;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
    internal static class XPathNavigatorExtensions
    {
        /// <summary>
        /// Only these three types can be used as T in ParseAttribute and its callers; the parsers
        /// box to nullable, so a failed parse comes back as null and can be told apart from a
        /// parsed false or 0.
        /// </summary>
        internal static readonly PEDictionary<Type, ListParser> AttributeTypes = new PEDictionary<Type, ListParser>
        {
            { typeof(bool), new ListParser { Type = "BooleanAttribute", Parser = new Func<string, object>(value => { bool boolVal; return bool.TryParse(value, out boolVal) ? (bool?)boolVal : null; }) } },
            { typeof(int), new ListParser { Type = "IntegerAttribute", Parser = new Func<string, object>(value => { int intVal; return int.TryParse(value, out intVal) ? (int?)intVal : null; }) } },
            { typeof(string), new ListParser { Type = "StringAttribute", Parser = new Func<string, object>(value => value) } },
        };

        public static XPathNavigator SelectSingleNodeOrThrow(this XPathNavigator xpn, string xpathExpr)
        {
            var node = xpn.SelectSingleNode(xpathExpr, OpennessXmlHandling.Instance);
            if (node == null)
            {
                throw new XPathNotFoundException(xpathExpr, xpn.Name);
            }

            return node;
        }

        public static T ParseAttributeListEntry<T>(this XPathNavigator node, IMemberContainer member, string name,  out bool? isInformative, out bool? isSystemDefined)
        {
            isInformative = isSystemDefined = null;

            var attrList = GetAttributeListEntry(node, member, name);
            if (attrList == null)
            {
                // A missing entry yields default(T), so here false, 0 or null look the same as an
                // absent entry, and both flags stay null.
                return default(T);
            }
            return ParseAttribute<T>(attrList, member, out isInformative, out isSystemDefined);
        }
        
        /// <summary>
        /// Gets an attribute node of the attribute list.
        /// </summary>
        /// <param name="attributeListNode">The node that contains the 'AttributeList' node: i.e. IntVarDecl or Parameter or ...</param>
        /// <param name="memberContainer">The section member or type to resolve in case an exception occures</param>
        /// <param name="attributeName">Name of the requested attribute.</param>
        /// <returns>The node of the required attribute; can be null if the attribute list does not contain the requested element.</returns>
        /// <exception cref="RecoverableOpennessXmlException">If attribute list contains more then one attribute with the name of the requested attribute</exception>
        public static XPathNavigator GetAttributeListEntry(this XPathNavigator attributeListNode, IMemberContainer memberContainer, string attributeName)
        {
            // The null-conditional lets a missing attribute list, such as a null from
            // GetAttributeList, count as no entry; any element type with a matching Name is
            // matched, and the type is checked later in ParseAttribute.
            var xpn = attributeListNode?.Select(string.Format("SPL:*[@Name=\"{0}\"]", attributeName), OpennessXmlHandling.Instance);
            if (xpn == null || xpn.Count == 0)
            {
                return null;
            }

            // Duplicates make the name ambiguous, so they are rejected instead of picking one.
            if (xpn.Count > 1)
            {
                throw new RecoverableOpennessXmlException(OfficialImportUtil.ExceptionBaseMessage,
                    XmlExportImport.CreateExceptionLocation(memberContainer),
                    OfficialImportUtil.GetOpennessString("MsgInvalidAttribute", attributeName));
            }

            // The iterator starts before its first node, so MoveNext is needed before Current
            // refers to the match.
            xpn.MoveNext();
            return xpn.Current;
        }

        public static T GetAttributeValue<T>(this XPathNavigator node, IMemberContainer memberContainer)
        {
            bool? isInformative;
            bool? isSystemDefined;
            return node.ParseAttribute<T>(memberContainer, out isInformative, out isSystemDefined);
        }
        public static T ParseAttribute<T>(this XPathNavigator node, IMemberContainer member, out bool? isInformative, out bool? isSystemDefined)
        {
            isInformative = isSystemDefined = null;
            // The element name must match the requested type, e.g. asking for int on a
            // BooleanAttribute node fails here even if its text is numeric.
            if (node.Name != AttributeTypes[typeof(T)].Type)
            {
                throw new RecoverableOpennessXmlException(OfficialImportUtil.ExceptionBaseMessage,
                    XmlExportImport.CreateExceptionLocation(member),
                    OfficialImportUtil.GetOpennessString("MsgInvalidAttributeType", node.GetAttribute("Name", ""), node.Name));
            }

            // Passing false makes a malformed flag read as null instead of aborting the parse.
            isInformative = node.IsInformative(member, false);
            isSystemDefined = node.IsSystemDefined(member, false);

            var value = AttributeTypes[typeof(T)].Parser(node.Value);
            // Only the bool and int parsers can give null, e.g. the text "yes" in a
            // BooleanAttribute ends up here.
            if (value == null)
            {
                {
                    throw new RecoverableOpennessXmlException(OfficialImportUtil.ExceptionBaseMessage,
                        XmlExportImport.CreateExceptionLocation(member),
                        OfficialImportUtil.GetOpennessString("MsgAttributeValueInvalid", node.GetAttribute("Name", "")));
                }
            }

            return (T) value;
        }
       
        public static T? ParseAttributeEnum<T>(this XPathNavigator xpn, IMemberContainer member, string name) where T : struct
        {
            var value = xpn.GetAttribute(name, "");
            // A missing or empty attribute means no value, not an error.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            T ret;
            // This Enum.TryParse overload is case-sensitive, so the text must match a member name
            // exactly or be a numeric string.
            if (!Enum.TryParse(value, out ret))
            {
                {
                    throw new RecoverableOpennessXmlException(OfficialImportUtil.ExceptionBaseMessage,
                        XmlExportImport.CreateExceptionLocation(member),
                        OfficialImportUtil.GetOpennessString("MsgAttributeValueInvalid", name));
                }
            }

            return ret;
        }

        public static XPathNavigator SelectNamedNode(this XPathNavigator node, string nodeName, string requiredAttributeName)
        {
            return node.SelectSingleNode(string.Format("SPL:{0}[@Name=\"{1}\"]", nodeName, requiredAttributeName),
                OpennessXmlHandling.Instance);
        }

        public static bool HasAnyAttributeListEntries(this XPathNavigator node, params string[] requiredAttributeNames)
        {
            // Every element type is checked against every name until the first hit; with no names
            // given the result is false.
            string[] types = {"IntegerAttribute", "BooleanAttribute", "StringAttribute"};
            foreach (var t in types)
            {
                foreach (var name in requiredAttributeNames)
                {

                    var child = SelectNamedNode(node, t, name);
                    if (child != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool? IsInformative(this XPathNavigator xpn, IMemberContainer member, bool throwException = true)
        {
            return GetAttributeFlag(xpn, member, "Informative", throwException);
        }

        public static bool? IsSystemDefined(this XPathNavigator xpn, IMemberContainer member, bool throwException = true)
        {
            return GetAttributeFlag(xpn, member, "SystemDefined", throwException);
        }

        public static bool? GetAttributeFlag(this XPathNavigator xpn, IMemberContainer member, string attributeName, bool throwException = true)
        {
            var value = xpn.GetAttribute(attributeName, "");
            // An absent flag gives null, so callers can tell a flag that is not stated from one
            // set to false.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            bool boolValue;
            // bool.TryParse accepts true and false in any letter case; any other text either
            // throws or, with throwException false, reads as null.
            if (!bool.TryParse(value, out boolValue))
            {
                if (throwException)
                {
                    throw new RecoverableOpennessXmlException(OfficialImportUtil.ExceptionBaseMessage,
                        XmlExportImport.CreateExceptionLocation(member),
                        OfficialImportUtil.GetOpennessString("MsgAttributeValueInvalid", attributeName));
                }

                return null;
            }

            return boolValue;
        }

        public static XPathNavigator GetAttributeList(this XPathNavigator xpn)
        {
            var attributeList = xpn.SelectSingleNode("SPL:AttributeList", OpennessXmlHandling.Instance);
            return attributeList;
        }

        public static XPathNavigator GetAttributeAny(this XPathNavigator xpn, string name)
        {
            // Types are tried in this order, so if the same Name exists under more than one
            // element type, the IntegerAttribute one is returned.
            string[] types = { "IntegerAttribute", "BooleanAttribute", "StringAttribute"};
            foreach(var type in types)
            {
                var attrib = xpn.SelectNamedNode(type, name);
                if (attrib != null)
                    return attrib;
            }

            return null;
        }
        /// <summary>
        /// Pairs the expected element name with the text parser for one CLR type in AttributeTypes.
        /// </summary>
        internal struct ListParser
        {
            public string Type;
            public Func<string, object> Parser;
        }
    }
    
}
