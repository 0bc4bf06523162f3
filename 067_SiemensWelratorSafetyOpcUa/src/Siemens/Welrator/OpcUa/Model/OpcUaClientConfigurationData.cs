using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.OpcUa.Model
{
    /// <summary>
    /// The relations of an OPC UA client interface (its configuration object).
    /// </summary>
    public static class OpcUaClientConfigurationData
    {
        /// <summary>The folder element the client interface stands under (its parent).</summary>
        public static readonly RelationId OpcUaClientConfigToParent = Siemens.Automation.ObjectFrame.CoreObject.Parent;

        /// <summary>The relations into a client interface.</summary>
        public static class InRelations
        {
            /// <summary>From a list container to the client interface it stands under (its parent).</summary>
            public static readonly RelationId OpcUaNodeListContainerParent = Siemens.Automation.ObjectFrame.CoreObject.Parent;
        }
    }
}
