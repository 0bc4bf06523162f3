using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    /// <summary>
    /// Property Adapter for the PubSubImplemented property.
    /// 
    /// <para>The Adapter use the property "SafetyPubSubImplemented" of the ISafetyProvider too identify the corresponding property and to map it.</para>
    /// </summary>
    public class PubSubImplementedAdapter : ConsumerPropertyAdapterBase
    {
        /// <summary>
        /// The name string must match the provider property exactly, since the base class uses it
        /// to find and map that property.
        /// </summary>
        public PubSubImplementedAdapter(IConsumerData consumerData)
            : base(consumerData, "SafetyPubSubImplemented")
        {
        }

        /// <summary>
        /// Returns the current PubSubImplemented property value; the default value if no consumer data exists
        /// </summary>
        protected override object GetPropertyValue()
        {
            // The null check covers only ConsumerData; when it exists, ToString always yields a
            // text, so DefaultValue is used only without consumer data.
            return ConsumerData?.PubSubImplemented.ToString() ?? DefaultValue;
        }
    }

}
