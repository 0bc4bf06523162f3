/*
 * CheckNodes takes a node list, an attribute name, and check, error and optional treat delegates
 * from XmlHelper, and returns a CheckResult; GetNodes and GetNodesWithAttribute supply the node
 * lists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
    internal interface IXmlHelper
    {
        CheckResult CheckNodes(IEnumerable nodeList, string attributeName, XmlHelper.CheckStringDelegate checkString, XmlHelper.HandleErrorDelegate handleError, XmlHelper.TreatStringDelegate treatString = null);
        XmlNodeList GetNodes(XmlNode xmlDocument, string name);
        XmlNodeList GetNodesWithAttribute(XmlNode xmlDocument, string attributeName);
    }
}
