using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    /// <summary>
    /// Property Adapter for the StructureSignatureVersion property.
    /// 
    /// <para>The Adapter use the property "SafetyStructureSignatureVersion" of the ISafetyProvider too identify the corresponding property and to map it.</para>
    /// </summary>
    public class StructureSignatureVersionAdapter : ConsumerPropertyAdapterBase
    {
        /// <summary>
        /// The name must match the provider property "SafetyStructureSignatureVersion" exactly for
        /// the mapping to find it.
        /// </summary>
        public StructureSignatureVersionAdapter(IConsumerData consumerData)
            : base(consumerData, "SafetyStructureSignatureVersion")
        {
        }

        /// <summary>
        /// Returns the current StructureSignatureVersion property value; the default value if no consumer data exists
        /// </summary>
        protected override object GetPropertyValue()
        {
            // DefaultValue is reached only when ConsumerData is null; otherwise the version is
            // shown as its ToString text.
            return ConsumerData?.StructureSignatureVersion.ToString() ?? DefaultValue;
        }
    }
}
