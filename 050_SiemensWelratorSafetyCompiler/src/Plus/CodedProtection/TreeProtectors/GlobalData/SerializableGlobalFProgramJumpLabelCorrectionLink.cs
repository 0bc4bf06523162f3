using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;


namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    /// <summary>
    /// Two links are equal only when the label name, the three indices, the flag and both entry
    /// lists match, with the lists in the same order.
    /// </summary>
    [Serializable]
    public class SerializableGlobalFProgramJumpLabelCorrectionLink : IEquatable<SerializableGlobalFProgramJumpLabelCorrectionLink>
    {
        /// <summary>
        /// The absolute name of the jump label itself
        /// </summary>
        [XmlAttribute()]
        public string CorrectionLabelName { get; set; }

        /// <summary>
        /// The index of the block context within its thing FB/DB - dBlockNameFlashing_0_4724
        /// </summary>
        [XmlAttribute()]
        public UInt32 CorrectionBlockNumberIndex { get; set; }

        /// <summary>
        /// Index into the DB vars of the global db for absoulte correction value
        /// </summary>
        [XmlAttribute()]
        public UInt32 CorrectionDbNumberIndex { get; set; }
        /// <summary>
        /// Index into the DB vars for the start offset use for the dbPropagation, as this also contains the local offset of the call computed using ComputeActualLocalCallingContextOffset
        /// </summary>
        [XmlAttribute()]
        public UInt32 CorrectionStartOffsetInDbIndex { get; set; }

        /// <summary>
        /// Indicates whether this jump label is inside a propagation area
        /// </summary>
        [XmlAttribute()]
        public bool ContainsBlockCalls { get; set; }

        /// <summary>
        /// Contains all entries for this block
        /// </summary>
        [XmlElement()]
        public List<SerializableCorrectionDataBlockEntry> CorrectionDataBlockEntries { get; } = new List<SerializableCorrectionDataBlockEntry>();

        /// <summary>
        /// Contains all entries for this block
        /// </summary>
        [XmlElement()]
        public List<SerializableCorrectionDataMemberEntry> CorrectionDataMemberEntries { get; } = new List<SerializableCorrectionDataMemberEntry>();

        /// <summary>
        /// Append only
        /// </summary>
        /// <param name="entry"></param>
        public void Add(SerializableCorrectionDataMemberEntry entry)
        {
            // Entries build up in the order they are added, and that order decides equality.
            this.CorrectionDataMemberEntries.Add(entry);
        }

        /// <summary>
        /// Append only
        /// </summary>
        /// <param name="entry"></param>
        public void Add(SerializableCorrectionDataBlockEntry entry)
        {
            this.CorrectionDataBlockEntries.Add(entry);
        }

        public bool Equals(SerializableGlobalFProgramJumpLabelCorrectionLink other)
        {
            // CorrectionLabelName is called with Equals on other, so it must be set there.
            return other != null && (other.ContainsBlockCalls.Equals(this.ContainsBlockCalls) &&
                other.CorrectionLabelName.Equals(this.CorrectionLabelName) &&
                other.CorrectionBlockNumberIndex.Equals(this.CorrectionBlockNumberIndex) &&
                other.CorrectionDbNumberIndex.Equals(this.CorrectionDbNumberIndex) &&
                other.CorrectionStartOffsetInDbIndex.Equals(this.CorrectionStartOffsetInDbIndex) &&
                other.CorrectionDataBlockEntries.SequenceEqual(CorrectionDataBlockEntries) &&
                other.CorrectionDataMemberEntries.SequenceEqual(CorrectionDataMemberEntries));
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as SerializableGlobalFProgramJumpLabelCorrectionLink);
        }

        public override int GetHashCode()
        {
            // The ContainsBlockCalls flag hashes to 1 or 0, so it adds 11 or 0.
            int hash =
                (this.CorrectionBlockNumberIndex.GetHashCode() * 3) ^
                (this.CorrectionDbNumberIndex.GetHashCode() * 5) ^
                (this.CorrectionStartOffsetInDbIndex.GetHashCode() * 7) ^
                (this.ContainsBlockCalls.GetHashCode() * 11) ^
                (this.CorrectionLabelName.GetHashCode() * 13);

            // With XOR, an entry added twice cancels itself: a list [a, a] hashes like an empty
            // one, yet it compares unequal to it.
            if (this.CorrectionDataBlockEntries.Any())
            {
                hash ^= this.CorrectionDataBlockEntries.Select(t => t.GetHashCode()).Aggregate((x, y) => x ^ y);
            }

            if (this.CorrectionDataMemberEntries.Any())
            {
                hash ^= this.CorrectionDataMemberEntries.Select(t => t.GetHashCode()).Aggregate((x, y) => x ^ y);
            }

            return hash;
        }
    }
}
