using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI.PropertyAdapter
{
    /// <summary>
    /// The adapter for the PubSubImplemented property on the safety provider.
    /// </summary>
    public class PubSubImplementedAdapter : ProviderPropertyAdapterBase
    {
        /// <summary>
        /// Instantiates this object with the given <see cref="IProviderData"/>.
        /// </summary>
        /// <param name="providerData">The provider object relevant for this property.</param>
        public PubSubImplementedAdapter(IProviderData providerData)
            : base(providerData, "SafetyPubSubImplemented")
        {
        }

        /// <summary>
        /// Gets the current value of the property.
        /// </summary>
        protected override object GetPropertyValue() => ProviderData?.PubSubImplemented.ToString() ?? DefaultValue;
    }
}
