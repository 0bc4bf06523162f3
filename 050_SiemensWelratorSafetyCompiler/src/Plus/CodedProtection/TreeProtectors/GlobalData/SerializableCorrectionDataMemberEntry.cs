/*
 * Holds one member's correction record as three XML attributes, two strings and a flag. It gives
 * the record value equality, so that lists containing it can be compared with SequenceEqual and
 * hashed.
 */
using System;
using System.Xml.Serialization;


namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    [Serializable]
    public class SerializableCorrectionDataMemberEntry : IEquatable<SerializableCorrectionDataMemberEntry>
    {
        [XmlAttribute()]
        public string EvtalinbleValue { get; set; }

        [XmlAttribute()]
        public string CorrectionValue { get; set; }

        [XmlAttribute()]
        public bool IsEnabled { get; set; }

        #region Equals and GetHashCode implementations
        /// <summary>
        /// CorrectionValue and EvtalinbleValue are called with Equals on other, so both must be set
        /// there.
        /// </summary>
        public bool Equals(SerializableCorrectionDataMemberEntry other)
        {
            return other != null &&
                (other.IsEnabled == this.IsEnabled &&
                 other.CorrectionValue.Equals(this.CorrectionValue) &&
                 other.EvtalinbleValue.Equals(this.EvtalinbleValue));
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as SerializableCorrectionDataMemberEntry);
        }

        public override int GetHashCode()
        {
            // Each field is multiplied by a different factor before the XOR, so swapping the two
            // string values usually gives a different hash, which a plain XOR with equal weights
            // would not.
            return (int)(this.IsEnabled.GetHashCode() * 3) ^ (this.CorrectionValue.GetHashCode() * 5) ^ (this.EvtalinbleValue.GetHashCode() * 7);
        }
        #endregion
    }
}
