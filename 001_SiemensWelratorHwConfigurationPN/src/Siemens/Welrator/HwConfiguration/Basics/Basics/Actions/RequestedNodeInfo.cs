using System.Xml;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// The tree node a property page asks for in the tree of its dialog: either its text, accessible name and
    /// section, or the XML node it is made from.
    /// </summary>
    public class RequestedNodeInfo : IRequestedNodeInfo
    {
        public RequestedNodeInfo(MultiLanguageString text, string accessibleName, string section)
        {
            Text = text;
            AccessibleName = accessibleName;
            Section = section;
        }

        public RequestedNodeInfo(XmlNode templateNode)
        {
            TemplateNode = templateNode;
            Section = templateNode?.Attributes?["Id"]?.Value;
        }

        public MultiLanguageString Text { get; }

        public string AccessibleName { get; }

        public string Section { get; }

        public XmlNode TemplateNode { get; }
    }
}
