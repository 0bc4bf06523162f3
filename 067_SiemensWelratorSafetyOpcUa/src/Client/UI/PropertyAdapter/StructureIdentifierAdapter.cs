using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    /// <summary>
    /// Property Adapter for the StructureIdentifier property.
    /// 
    /// <para>The Adapter use the property "SafetyStructureIdentifier" of the ISafetyProvider  too identify the corresponding property and to map it.</para>
    /// </summary>
    public class StructureIdentifierAdapter : ConsumerPropertyAdapterBase
    {
        /// <summary>
        /// The name must match the provider property "SafetyStructureIdentifier" exactly for the
        /// mapping to find it.
        /// </summary>
        public StructureIdentifierAdapter(IConsumerData consumerData)
            : base(consumerData, "SafetyStructureIdentifier")
        {
        }

        /// <summary>
        /// Returns the current StructureIdentifier property value; the default value if it doesnt exist
        /// </summary>
        protected override object GetPropertyValue()
        {
            // Unlike the other adapters, the value is not converted to text, so a null identifier
            // also falls back to DefaultValue.
            return ConsumerData?.StructureIdentifier ?? DefaultValue;
        }
    }
}
