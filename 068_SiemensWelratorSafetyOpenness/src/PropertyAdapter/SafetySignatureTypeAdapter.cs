using Siemens.Welrator.Safety.Openness.Browsable;

namespace Siemens.Welrator.Safety.Openness.PropertyAdapter
{
    /// <summary>
    /// Property adapter for SafetySignatureType type
    /// </summary>
    internal class SafetySignatureTypeAdapter : BaseOpennessPropertyAdapter<SafetySignatureType>
    {
        /// <summary>
        /// SafetySignatureType value
        /// </summary>
        private readonly SafetySignatureType m_SafetySignatureType;

        /// <summary>
        /// Creates new instance of <see cref="SafetySignatureTypeAdapter" />.
        /// </summary>
        /// <param name="propertyOwner">
        /// Signature provider
        /// </param>
        /// <param name="type">
        /// Signature type
        /// </param>
        public SafetySignatureTypeAdapter(object propertyOwner, SafetySignatureType type)
            : base(propertyOwner, "Siemens.Simatic.Safety.Openness.PropertyAdapter.SafetySignatureType", true)
        {
            // The type is fixed when the adapter is built and is read-only, so the property always
            // reports the type it was created with.
            this.m_SafetySignatureType = type;
        }

        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <returns>The property value.</returns>
        protected override SafetySignatureType GetPropertyValue()
        {
            return m_SafetySignatureType;
        }
    }
}
