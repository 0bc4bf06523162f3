using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI.PropertyAdapter
{
    /// <summary>
    /// The adapter for the StructureSignature property on the safety provider.
    /// </summary>
    public class StructureSignatureAdapter : ProviderPropertyAdapterBase
    {
        /// <summary>
        /// Instantiates this object with the given <see cref="IProviderData"/>.
        /// </summary>
        /// <param name="providerData">The provider object relevant for this property.</param>
        public StructureSignatureAdapter(IProviderData providerData)
            : base(providerData, "SafetyStructureSignature")
        {
        }

        /// <summary>
        /// Gets the current value of the property.
        /// </summary>
        protected override object GetPropertyValue() => ProviderData?.StructureSignature.ToString() ?? DefaultValue;
    }
}
