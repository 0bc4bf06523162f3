using System.ComponentModel;
using System.Collections.Generic;

using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Convert help class among attribute info(bool value)
    /// </summary>
    internal class EqualGridCellIconCoverter : TypeConverter
    {
        private readonly Dictionary<bool, ImageResource> m_CompareDictionary;

        /// <summary>
        /// Constructor, initialize the compare dictionary.
        /// </summary>
        public EqualGridCellIconCoverter()
        {
            // Maps equal (true) and different (false) to their icons; any other key cannot occur
            // because only these two exist.
            this.m_CompareDictionary = new Dictionary<bool, ImageResource>
            {
                { true, IconExtractor.GetPeIcon("ICO_PE_CompareOffEqual") },
                { false, IconExtractor.GetPeIcon("ICO_PE_CompareOnDiffsBelow") }
            };
        }

        /// <summary>
        /// The can convert to.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="destinationType">The destination type(must be Icon).</param>
        /// <returns>True, if destination type is Icon</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            return destinationType == typeof(System.Drawing.Icon);
        }

        /// <summary>
        /// Convert boolean to the image.
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="culture">The culture</param>
        /// <param name="value">The value must be boolean type.</param>
        /// <param name="destinationType">the destination type (Not used)</param>
        /// <returns>The image, based on true/false.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
        {
            // The value is cast directly; a null or non-bool value throws, and destinationType is
            // not checked.
            return this.m_CompareDictionary[(bool)value];
        }
    }
}
