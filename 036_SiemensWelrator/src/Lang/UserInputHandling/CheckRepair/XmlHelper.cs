/*
 * Finds XML elements by local name or by attribute and runs a check over one attribute of each,
 * letting a handler from the caller decide what a failure means.
 */
using System;
using System.Xml;

namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
    internal class XmlHelper : IXmlHelper
    {
        public delegate int CheckStringDelegate(String usString);
        public delegate CheckResult HandleErrorDelegate(XmlNode node, string attributeValue, int ixError);
        public delegate String TreatStringDelegate(String usString);

        /// <summary>
        /// A missing attribute or attribute collection is checked as an empty string, and
        /// treatString, when given, transforms the value before checkString runs. An index above -1
        /// marks a failure, and the handler's flags are ORed; a null list gives None.
        /// </summary>
        public CheckResult CheckNodes(System.Collections.IEnumerable nodeList, string attributeName,
                                      CheckStringDelegate checkString, 
                                      HandleErrorDelegate handleError, TreatStringDelegate treatString = null)
        {
            var checkResult = CheckResult.None;
            if (nodeList != null)
            {
                foreach (XmlNode lineCommentNode in nodeList)
                {
                    var comment = lineCommentNode.Attributes?[attributeName]?.Value ?? String.Empty;
                    comment = treatString == null ? comment : treatString(comment);
                    var ixError = checkString(comment);
                    if (ixError > -1)
                    {
                        checkResult |= handleError(lineCommentNode, comment, ixError);
                    }
                }
            }
            return checkResult;
        }

        public XmlNodeList GetNodes(XmlNode xmlDocument, string name)
        {
            if (xmlDocument == null)
                throw new ArgumentNullException("xmlDocument");
            if (name == null)
                throw new ArgumentNullException("name");
         
            // local-name() matches the element name in any namespace and at any depth below the
            // given node.
            var xPath = "//*[local-name()='" + name + "']";
            return xmlDocument.SelectNodes(xPath);
        }

        public XmlNodeList GetNodesWithAttribute(XmlNode xmlDocument, String attributeName)
        {
            if (xmlDocument == null)
                throw new ArgumentNullException("xmlDocument");
            if (attributeName == null)
                throw new ArgumentNullException("attributeName");

            // Selects elements of any name that have the attribute, at any depth.
            var xPath = "//*[@" + attributeName + "]";
            return xmlDocument.SelectNodes(xPath);
        }
    }
}
