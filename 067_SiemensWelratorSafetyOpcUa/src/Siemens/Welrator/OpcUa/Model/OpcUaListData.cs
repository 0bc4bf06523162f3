using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.OpcUa.Model
{
    /// <summary>
    /// The relations of a node list of an OPC UA client interface.
    /// </summary>
    public static class OpcUaListData
    {
        /// <summary>The list container the list stands under (its parent).</summary>
        public static readonly RelationId OpcUaNodeListToParent = Siemens.Automation.ObjectFrame.CoreObject.Parent;
    }
}
