using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    /// <summary>
    /// Wraps the fixed B signature information of a variable.
    /// </summary>
    public class BSignatureData : IEquatable<BSignatureData>
    {
        /// <summary>
        /// Gets the name of the variable.
        /// </summary>
        public string VariableName { get; }

        /// <summary>
        /// Gets the type of the fixed B signature.
        /// </summary>
        public FailsafeFixedBSignatureType FixedBSignatureType { get; }

        /// <summary>
        /// Gets and sets the value of the fixed B signature.
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// Gets the index of the array, or -1 if no index was given.
        /// </summary>
        public int ArrayIndex { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BSignatureData"/> class.
        /// </summary>
        /// <param name="variableName">The name of the variable.</param>
        /// <param name="fixedBSignatureType">The type of the fixed B signature.</param>
        /// <param name="arrayIndex">The index of the array (null or empty for none).</param>
        /// <param name="value">The value of the fixed B signature.</param>
        public BSignatureData(string variableName, FailsafeFixedBSignatureType fixedBSignatureType, string arrayIndex, int value)
        {
            VariableName = variableName;
            FixedBSignatureType = fixedBSignatureType;
            Value = value;
            // Throws when the text is not a whole number or does not fit an int.
            ArrayIndex = string.IsNullOrEmpty(arrayIndex) ? -1 : int.Parse(arrayIndex);
        }

        #region Implementation of IEquatable<BSignatureData>

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.
        /// </returns>
        public bool Equals(BSignatureData other)
        {
            if (other == null)
            {
                return false;
            }

            // Value is not compared, so entries with the same name, kind and index are equal
            // whatever their values.
            return other.ArrayIndex == ArrayIndex && other.FixedBSignatureType == FixedBSignatureType && other.VariableName == VariableName;
        }

        public override bool Equals(object obj)
        {
            // A null or an object of another type becomes null here and so compares unequal.
            return Equals(obj as BSignatureData);
        }

        public override int GetHashCode()
        {
            // Since + binds tighter than ^, this is ArrayIndex ^ (7 + kind) ^ (11 + name) ^ 13.
            // Value is left out, matching Equals, so the hash stays stable when Value changes.
            return ArrayIndex.GetHashCode() ^ 7 + FixedBSignatureType.GetHashCode() ^ 11 + VariableName.GetHashCode() ^ 13;
        }

        public override string ToString()
        {
            // For example "Speed[3]_F", or "Speed_L" without an index. Any kind other than F
            // prints as L.
            return VariableName + (ArrayIndex == -1 ? string.Empty : $"[{ArrayIndex}]") + "_" + (FixedBSignatureType == FailsafeFixedBSignatureType.F ? "F" : "L");
        }

        #endregion
    }
}
