using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;


namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    [Serializable]
    // The propagation context
    public class SerializableCalculationFormulaContext : IEquatable<SerializableCalculationFormulaContext>
    {
        /// <summary>
        /// XmlSerializer fills a getter-only list by adding to the instance that already exists, so
        /// the index list must be created here before deserialization.
        /// </summary>
        public SerializableCalculationFormulaContext()
        {
            DataMemberCorrectionIndices = new List<uint>();
        }

        /// <summary>
        /// Just for debug purpose, Variable name / MEMBER Path
        /// </summary>
        [XmlAttribute()]
        public string DebugName { get; set; }

        /// <summary>
        /// Needed for safe checking operation
        ///  DataMemberCorrectionIndex -> DataMemberCorrectionValue
        /// </summary>
        [XmlElement()]
        public List<UInt32> DataMemberCorrectionIndices { get; }

        /// <summary>
        /// C_Corr part, to distinguish between == or XOR == Combination for signedness, is added first --> "DataMemberCorrectionIndices"
        /// </summary>
        [XmlAttribute()]
        public String CCorrCorrectionMemberName { get; set; }

        /// <summary>
        /// Value 
        /// </summary>
        [XmlAttribute()]
        public string CorrectionValue { get; set; }

        /// <summary>
        /// Type1 or Type2 signeness or "Unknown" in case of Gating Point
        /// </summary>
        [XmlAttribute()]
        public string DirectionTypes { get; set; }


        #region Equals and GetHashCode implementations
        public bool Equals(SerializableCalculationFormulaContext other)
        {
            // DebugName and CorrectionValue are called with Equals on other, so both must be set
            // there. The member name and direction use == and may be null. The indices must match
            // in the same order, and DebugName takes part even though it is only for debugging.
            return other != null &&
                (other.CorrectionValue.Equals(this.CorrectionValue) &&
                 other.DataMemberCorrectionIndices.SequenceEqual(this.DataMemberCorrectionIndices) &&
                 other.CCorrCorrectionMemberName == this.CCorrCorrectionMemberName &&
                 other.DebugName.Equals(DebugName)) &&
                 other.DirectionTypes == DirectionTypes;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as SerializableCalculationFormulaContext);
        }

        public override int GetHashCode()
        {
            int hash = 0;
            hash += (this.DebugName.GetHashCode() * 3);
            hash ^= (this.CorrectionValue.GetHashCode() * 5);
            // Enumerable.Sum over int is checked, so a total beyond the int range throws
            // OverflowException.
            hash ^= (this.DataMemberCorrectionIndices.Sum(t => t.GetHashCode() * 13)).GetHashCode() * 7;
            // DirectionTypes enters the hash only when CCorrCorrectionMemberName is null, and in
            // that case it must be set. Equal contexts still hash alike because Equals compares
            // both fields.
            hash ^= (CCorrCorrectionMemberName != null ? (this.CCorrCorrectionMemberName.GetHashCode() * 11) : (13 ^ DirectionTypes.GetHashCode() * 17));

            return hash;
        }
        #endregion
    }
}
