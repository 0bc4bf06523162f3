using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.OpcUa.Model
{
    /// <summary>
    /// The relations of the container of an OPC UA client interface's node lists of one list type.
    /// </summary>
    public static class OpcUaListContainerData
    {
        /// <summary>The node lists the container aggregates.</summary>
        public static readonly RelationId OpcUaNodeListAggregation = GeneratedCodeHelper.CreateRelationId(7767001);
    }
}
