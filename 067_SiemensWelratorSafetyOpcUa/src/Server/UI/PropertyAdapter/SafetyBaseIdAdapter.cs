using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI.PropertyAdapter
{
    /// <summary>
    /// The adapter for the SafetyBaseId property at the associated block.
    /// </summary>
    public class SafetyBaseIdAdapter : ProviderPropertyAdapterBase
    {
        /// <summary>
        /// Initializes this object with the specified <see cref="IProviderData"/>.
        /// </summary>
        /// <param name="providerData">The provider object relevant for this property.</param>
        public SafetyBaseIdAdapter(IProviderData providerData)
            : base(providerData, "SafetyBaseID")
        {
        }

        protected override object GetPropertyValue()
        {
            // An empty string counts as unset, so both null and "" display the default value.
            var value = ProviderData?.ObjectMapping.SafetyBaseId;
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }

            return DefaultValue;
        }
    }
}
