using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI.PropertyAdapter
{
    /// <summary>
    /// The adapter for the StructureSignatureVersion property on the safety provider.
    /// </summary>
    public class StructureSignatureVersionAdapter : ProviderPropertyAdapterBase
    {
        /// <summary>
        /// Instantiates this object with the given <see cref="IProviderData"/>.
        /// </summary>
        /// <param name="providerData">The provider object relevant for this property.</param>
        public StructureSignatureVersionAdapter(IProviderData providerData)
            : base(providerData, "SafetyStructureSignatureVersion")
        {
        }

        /// <summary>
        /// Gets the current value of the property.
        /// </summary>
        protected override object GetPropertyValue() => ProviderData?.StructureSignatureVersion.ToString() ?? DefaultValue;
    }
}
