using System.Collections.Generic;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature.DataSource
{
    /// <summary>
    /// Defines a single SHS (Safety Hardware Signature) entry.
    /// An instance of this class describes a fail-safe signal and the sources for its value.
    /// </summary>
    public sealed class ShsEntry
    {
        /// <summary>
        /// Name under which the signal is represented; only carried here, no rule is applied to it
        /// in this class.
        /// </summary>
        public string RepresentationName { get; set; }

        public int Position { get; set; }

        public int DataWidthInShs { get; set; }


        /// <summary>
        /// Each source is written as a "Source" element, and null items are not emitted.
        /// </summary>
        [XmlArrayItem("Source", IsNullable = false)]
        public List<ShsEntrySource> Sources { get; set; }

        /// <summary>
        /// Tells the <see cref="System.Xml.Serialization.XmlSerializer"/> whether the <see cref="Sources"/> collection
        /// is written; a missing or empty collection is omitted.
        /// </summary>
        public bool ShouldSerializeSources()
        {
            return (Sources != null) && (Sources.Count > 0);
        }
    }
}
