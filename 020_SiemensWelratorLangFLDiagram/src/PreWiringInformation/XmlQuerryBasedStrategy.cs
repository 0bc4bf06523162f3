/*
 * Finds the ident of the operand wired to a named parameter of a block call by running XPath
 * queries over a compile unit's FLD XML. First it locates the call part and reads its RefId, then
 * it checks through the ident manager that the called block's interface has the parameter. Finally
 * it follows the wires from the call's pin either straight to an operand or through a contact fed
 * from the power rail, and returns that operand's RefId. Every failed step returns false, leaving
 * identRefId at -1 unless the last parse failed.
 */
namespace Siemens.Welrator.Lang.FLDiagram.PreWiringInformation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.XPath;

    using Siemens.Automation.Basics.Xml;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    internal class XmlQuerryBasedStrategy : IPreWiringInformationStrategy
    {
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Parameter validation will be done by being sure that we do not call this function after construction of this module")]
        public bool TryToGetOperandIdentRefId(ICompileUnit compileUnit, int callUId, string parameterName, out int identRefId)
        {
            identRefId = -1;

            // The XML is loaded and parsed again on every call, and the defns prefix is bound here
            // so that each query below can name elements in the default namespace.
            XmlQuerryBasedStrategy.XDoc cuDocument =
                new XmlQuerryBasedStrategy.XDoc(
                    SecureXDocument.Load(compileUnit.XmlReader),
                    defaultNamespacePrefix: "defns",
                    defaultNamespace: "http://www.siemens.com/automation/2015/FunctionLadderDiagram");

            // callUId is matched against the UId of the ORef or CodeBlock child of a CRef, not
            // against the CRef itself.
            XElement callPart = FindCallElement(cuDocument, callUId);
            if (callPart == null)
            {
                return false;
            }

            int calleeOperandIdentRefId;
            if (!TryToGetBlockInterfaceIdentRefId(callPart, out calleeOperandIdentRefId))
            {
                return false;
            }

            // check is again at the corresponding ident if parameter is found
            if (((IBlockInterfaceInfo)compileUnit.Parent.IdentManager.Get(calleeOperandIdentRefId)).BlockParameterInfos.FindIndex(param => param.GenericName == parameterName || param.Name == parameterName) < 0)
            {
                return false;
            }

            // The wires refer to the CRef's own UId, so it is read here instead of reusing
            // callUId.
            if (!TryToGetOperandIdentRefId(cuDocument, GetCallUId(callPart), parameterName, out identRefId))
            {
                return false;
            }

            return true;
        }

        private XElement FindCallElement(XDoc cuDocument, int calleeOperandUId)
        {
            // The query requires both @UId and @RefId on the CRef, which lets the two readers
            // below call First() without finding the attribute missing, and the first match in
            // document order wins.
            return cuDocument.XPathSelectElements("//defns:Parts/defns:CRef[@UId][defns:ORef[@UId='" + calleeOperandUId + "']|defns:CodeBlock[@UId='" + calleeOperandUId + "']][@RefId]").FirstOrDefault();
        }

        private bool TryToGetBlockInterfaceIdentRefId(XElement callPart, out int identRefId)
        {
            return Int32.TryParse(((IEnumerable<object>)callPart.XPathEvaluate("@RefId")).Cast<XAttribute>().First().Value, out identRefId);
        }

        private int GetCallUId(XElement callElement)
        {
            // Int32.Parse throws on a non-numeric UId, unlike the TryParse used for RefId.
            return Int32.Parse(((IEnumerable<object>)callElement.XPathEvaluate("@UId")).Cast<XAttribute>().First().Value);
        }

        private bool TryToGetOperandIdentRefId(XDoc cuDocument, int callUId, string pinName, out int identRefId)
        {
            identRefId = -1;
            // The expression selects the OCon UIds of every wire that has a PCon with the call's
            // UId and the requested pin name.
            string wireWithCalleeUidToParameterXPathExpression
                = "//defns:Wires/defns:Wire"
                + "[defns:PCon[@UId='" + callUId + "']" +
                   "[@PinName='" + pinName + "']]"
                + "/defns:OCon/@UId";

            // An XPath = against a node-set is true if any member matches, so an ORef whose UId
            // equals any of those OCon UIds is selected, and it must carry a RefId.
            string potentiallyMCREquivalentExpression
                = "//defns:Parts/defns:ORef[@RefId][@UId=" + wireWithCalleeUidToParameterXPathExpression + "]";

            // The expression covers a call pin that is wired to the 'out' pin of a Contact part
            // whose 'in' pin sits on a power rail wire. It then selects the ORef reached by a wire
            // from that contact's UId to an OCon.
            string potentiallyMCPEquivalentExpression
                = "//defns:Parts/defns:ORef[@UId="
                +  "../../defns:Wires/defns:Wire[defns:PCon/@UId="
                +  "../../defns:Parts/defns:Part[@Gate='Contact'][../../defns:Wires/defns:Wire[defns:Powerrail]/defns:PCon[@PinName='in']/@UId=@UId]"
                + "[../../defns:Wires/defns:Wire[defns:PCon[@UId='" + callUId + "']" +
                                              "[@PinName='" + pinName + "']]" +
                     "/defns:PCon[@PinName='out']/@UId=@UId]/@UId]/defns:OCon/@UId]";

            // The union returns its nodes in document order, so the first element found by either
            // expression is used, with no priority between them.
            XElement potentiallyEquivalentElement
                = cuDocument.XPathSelectElements(potentiallyMCREquivalentExpression
                + "|" + potentiallyMCPEquivalentExpression).FirstOrDefault();

            // The short-circuit keeps a null element from reaching the RefId read, and a RefId
            // that is not numeric also returns false.
            if (potentiallyEquivalentElement == null
                || !Int32.TryParse(((IEnumerable<object>)potentiallyEquivalentElement.XPathEvaluate("@RefId")).Cast<XAttribute>().First().Value, out identRefId))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The class pairs a document with a namespace manager so that every query resolves the
        /// defns prefix in the same way.
        /// </summary>
        private class XDoc
        {
            private readonly XDocument m_Document;
            private XmlNamespaceManager m_NamespaceManager;

            public XDoc(XDocument document, string defaultNamespacePrefix, string defaultNamespace)
            {
                m_Document = document;
                m_NamespaceManager = new XmlNamespaceManager(new NameTable());
                m_NamespaceManager.AddNamespace(defaultNamespacePrefix, defaultNamespace);
            }

            public IEnumerable<XElement> XPathSelectElements(string expression)
            {
                return m_Document.XPathSelectElements(expression, m_NamespaceManager);
            }
        }
    }
}
