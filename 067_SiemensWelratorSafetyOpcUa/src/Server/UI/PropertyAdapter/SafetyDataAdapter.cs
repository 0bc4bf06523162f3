using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI.PropertyAdapter
{
    /// <summary>
    /// The adapter for the SafetyData property at the associated block.
    /// </summary>
    public class SafetyDataAdapter : ProviderPropertyAdapterBase
    {
        /// <summary>
        /// Initializes this object with the specified <see cref="IProviderData"/>.
        /// </summary>
        /// <param name="providerData">The provider object relevant for this property.</param>
        public SafetyDataAdapter(IProviderData providerData)
            : base(providerData, "SafetyData")
        {
        }

        protected override object GetPropertyValue()
        {
            // Null and empty mappings both fall back to the default value, so an empty mapping is
            // never shown as a blank cell.
            var value = ProviderData?.ObjectMapping.SafetyData;
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }

            return DefaultValue;
        }
    }
}
