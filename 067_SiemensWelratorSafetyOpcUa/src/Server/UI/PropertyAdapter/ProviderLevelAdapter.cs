using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI.PropertyAdapter
{
    /// <summary>
    /// The adapter for the ProviderLevel property on the safety provider.
    /// </summary>
    public class ProviderLevelAdapter : ProviderPropertyAdapterBase
    {
        /// <summary>
        /// Instantiates this object with the given <see cref="IProviderData"/>.
        /// </summary>
        /// <param name="providerData">The provider object relevant for this property.</param>
        public ProviderLevelAdapter(IProviderData providerData)
            : base(providerData, "SafetyProviderLevel")
        {
        }

        /// <summary>
        /// Gets the current value of the property.
        /// </summary>
        protected override object GetPropertyValue()
        {
            // A level of 0 is shown as the default value, the same as having no provider data.
            if (ProviderData == null || ProviderData.ProviderLevel == 0)
            {
                return DefaultValue;
            }

            // Any non-zero level is shown as its decimal text, for example 2 becomes "2".
            return ProviderData.ProviderLevel.ToString();
        }
    }
}
