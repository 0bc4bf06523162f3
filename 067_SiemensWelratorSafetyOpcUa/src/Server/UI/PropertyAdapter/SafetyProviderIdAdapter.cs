using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI.PropertyAdapter
{
    /// <summary>
    /// The adapter for the SafetyProviderId property on the associated block.
    /// </summary>
    public class SafetyProviderIdAdapter : ProviderPropertyAdapterBase
    {
        /// <summary>
        /// Initializes this object with the specified <see cref="IProviderData"/>.
        /// </summary>
        /// <param name="providerData">The provider object relevant for this property.</param>
        public SafetyProviderIdAdapter(IProviderData providerData)
            : base(providerData, "SafetyProviderID")
        {
        }

        protected override object GetPropertyValue()
        {
            // Null or empty mapping text is reported as the default value rather than as an empty
            // string.
            var value = ProviderData?.ObjectMapping.SafetyProviderId;
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }

            return DefaultValue;
        }
    }
}
