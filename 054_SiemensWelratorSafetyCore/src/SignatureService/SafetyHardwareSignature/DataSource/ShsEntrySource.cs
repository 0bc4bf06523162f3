using System.ComponentModel;

namespace Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature.DataSource
{
    /// <summary>
    /// Encapsulates detail information for an SHS entry.
    /// </summary>
    public class ShsEntrySource
    {
        /// <summary>   Default constructor for XML serialization.    </summary>
        public ShsEntrySource()
        {
            // Matches the DefaultValue below, so a non-inverted source is left out of the XML when
            // serialized.
            Inverted = false;
        }

        /// <summary>
        /// Gets or sets the type of the source.
        /// </summary>
        /// <value>   The type.  </value>
        public SourceType Type { get; set; }

        /// <summary>
        /// Gets or sets the value describing the source according to the <see cref="Type"/> property.
        /// </summary>
        public string Value { get; set; }

        /// <summary>   Gets or sets a value indicating whether the result produced by the source should be inverted.   </summary>
        /// <value> True if inverted, false if not. </value>
        [DefaultValue(false)]
        public bool Inverted { get; set; }
    }
}
