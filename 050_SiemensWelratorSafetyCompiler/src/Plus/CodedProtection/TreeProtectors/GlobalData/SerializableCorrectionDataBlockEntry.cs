/*
 * Holds one block's correction data for XML serialization: a list of member entries, an enabled
 * flag and a name, with value equality over all three. Entries are appended through Add. Equals
 * compares the list element by element in order, so the same entries in a different order make two
 * blocks unequal. GetHashCode ignores order and so still agrees with Equals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;


namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    [Serializable]
    public class SerializableCorrectionDataBlockEntry : IEquatable<SerializableCorrectionDataBlockEntry>
    {
        /// <summary>
        /// Contains all entries for this block
        /// </summary>
        [XmlElement()]
        public List<SerializableCorrectionDataMemberEntry> CorrectionDataMemberEntries { get; } = new List<SerializableCorrectionDataMemberEntry>();

        /// <summary>
        /// States that this db has members that require post processing, set this flag!
        /// </summary>
        [XmlElement()]
        public bool IsEnabled { get; set; } = false;

        /// <summary>
        /// For Debug purpose: db name / absolute name, and optional member path
        /// </summary>
        [XmlAttribute()]
        public string DataBlockName { get; set; }

        /// <summary>
        /// Appends without checking for duplicates or null, so insertion order is the order Equals
        /// later compares in.
        /// </summary>
        public void Add(SerializableCorrectionDataMemberEntry entry)
        {
            this.CorrectionDataMemberEntries.Add(entry);
        }


        #region Equals and GetHashCode implementations
        public bool Equals(SerializableCorrectionDataBlockEntry other)
        {
            return other != null &&
                (other.IsEnabled == this.IsEnabled &&
                other.DataBlockName.Equals(this.DataBlockName) &&
                other.CorrectionDataMemberEntries.SequenceEqual(this.CorrectionDataMemberEntries));
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as SerializableCorrectionDataBlockEntry);
        }

        public override int GetHashCode()
        {
            int hash = (this.IsEnabled.GetHashCode() * 3) ^ (this.DataBlockName.GetHashCode() * 5);
            // Aggregate without a seed throws on an empty sequence, so this guard leaves the hash
            // built from name and flag alone.
            if (this.CorrectionDataMemberEntries.Any())
            {
                hash ^= this.CorrectionDataMemberEntries.Select(t => t.GetHashCode()).Aggregate((x, y) => x ^ y);
            }
            return hash;
        }
        #endregion
    }
}
