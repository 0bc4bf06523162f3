/*
 * Rewrites RefId attributes in an XML document for operand updates flagged as refactoring changes.
 * It first builds a map from old to new RefIds from the qualifying updates. It then visits every
 * descendant element of the root that has a RefId attribute and replaces values found in the map.
 * It returns whether any attribute changed.
 */
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using System;
using System.Xml.XPath;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Class for replacing RefIds in xml in case idents are updated.
    /// </summary>
    internal static class ReplaceRefIdsInXML
    {
        // Example: <attribute RefId="3">

        // Replaces all RefId occurences in iXml as specified in OldRefIds
        // dictionary with refIds from NewRefIds dictionary.
        // Returns true if something has been changed
        public static bool ReplaceOldRefIdInXml(XmlDocument xmlDocument, 
            IEnumerable<OperandUpdateInfo> operandUpdateInfos)
        {
            // A null document reports no change, but null update infos throw
            // ArgumentNullException.
            if (xmlDocument == null)
                return false;
            if (operandUpdateInfos == null)
                throw new ArgumentNullException("operandUpdateInfos");

            XPathNavigator nav = xmlDocument.CreateNavigator();
            if (nav == null)
                return false;

            bool anythingChanged = false;
            Dictionary<int, int> oldToNewRefIds = new Dictionary<int, int>();
            foreach (OperandUpdateInfo updateInfo in operandUpdateInfos)
            {
                // Only updates with the REFACTORING_CHANGE flag set and a positive NewRefId enter
                // the map. Two qualifying updates with the same OldRefId make Add throw
                // ArgumentException.
                if (((updateInfo.Reason &
                    Siemens.Welrator.PlcLanguages.PLInterface.SyntaxCheckReason.REFACTORING_CHANGE) ==
                    Siemens.Welrator.PlcLanguages.PLInterface.SyntaxCheckReason.REFACTORING_CHANGE) &&
                    (updateInfo.NewRefId>0))
                {
                    oldToNewRefIds.Add(updateInfo.OldRefId, updateInfo.NewRefId);
                }
            }

            // With an empty map the document is not searched and the result is false.
            if (oldToNewRefIds.Count > 0)
            {
                string attributeName = "RefId";
                // The query selects descendant elements of the root carrying a RefId attribute;
                // the root element's own RefId is not matched.
                string xpathQuery = String.Format(".//*[@{0}]", attributeName);
                XmlNodeList nodesToChange = xmlDocument.DocumentElement.SelectNodes(xpathQuery);
                foreach (XmlNode node in nodesToChange)
                {
                    if (node is XmlAttribute)
                    {
                        int val;
                        if (int.TryParse(((XmlAttribute)node).Value, out val)
                            && oldToNewRefIds.ContainsKey(val))
                        {
                            ((XmlAttribute)node).Value = oldToNewRefIds[val].ToString();
                            anythingChanged = true;
                        }
                    }
                    else if (node is XmlElement)
                    {
                        // Attribute is Element, replace it
                        XmlAttribute refIdAttribute = node.Attributes[attributeName];
                        // Values that are empty, not numeric or absent from the map stay as they
                        // are. Replacement is a single pass, so with 3→7 and 7→9 a RefId of 3
                        // becomes 7, not 9.
                        int val;
                        if ((refIdAttribute != null)
                            && (!String.IsNullOrEmpty(refIdAttribute.Value))
                            && int.TryParse(refIdAttribute.Value, out val)
                            && oldToNewRefIds.ContainsKey(val))
                        {
                            refIdAttribute.Value = oldToNewRefIds[val].ToString();
                            anythingChanged = true;
                        }
                    }
                }
            }
            return anythingChanged;
        }
    }
}
