using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    /// <summary>
    /// Property Adapter for the StructureSignature property.
    /// 
    /// <para>The Adapter use the property "SafetyStructureSignature" of the ISafetyProvider too identify the corresponding property and to map it.</para>
    /// </summary>
    public class StructureSignatureAdapter : ConsumerPropertyAdapterBase
    {
        /// <summary>
        /// The name must match the provider property "SafetyStructureSignature" exactly for the
        /// mapping to find it.
        /// </summary>
        public StructureSignatureAdapter(IConsumerData consumerData)
            : base(consumerData, "SafetyStructureSignature")
        {
        }

        /// <summary>
        /// Returns the current StructureSignature property value; the default value if no consumer data exists
        /// </summary>
        protected override object GetPropertyValue()
        {
            // DefaultValue is reached only when ConsumerData is null; otherwise the signature is
            // shown as its ToString text.
            return ConsumerData?.StructureSignature.ToString() ?? DefaultValue;
        }
    }

}
