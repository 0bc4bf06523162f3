/*
 * Holds one signature entry, keyed by variable name, optional array index and fixed type, with a
 * settable integer value. Equality and hashing leave Value out, so entries for the same slot match
 * even when their values differ.
 */
using System;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess
{
  public class BSignatureData : IEquatable<BSignatureData>
  {
    public string VariableName
    {
      get;
    }

    public FailsafeFixedBSignatureType FixedBSignatureType
    {
      get;
    }

    public int Value
    {
      get;
      set;
    }

    public int ArrayIndex
    {
      get;
    }

    public BSignatureData(
      string variableName,
      FailsafeFixedBSignatureType fixedBSignatureType,
      string arrayIndex,
      int value)
    {
      this.VariableName = variableName;
      this.FixedBSignatureType = fixedBSignatureType;
      this.Value = value;
      // A null or empty index becomes -1, meaning the entry is not an array element. Non-numeric
      // text makes int.Parse throw.
      this.ArrayIndex = string.IsNullOrEmpty(arrayIndex) ? -1 : int.Parse(arrayIndex);
    }

    public bool Equals(BSignatureData other) => other != null && other.ArrayIndex == this.ArrayIndex && other.FixedBSignatureType == this.FixedBSignatureType && other.VariableName == this.VariableName;

    public override bool Equals(object obj) => this.Equals(obj as BSignatureData);

    /// <summary>
    /// Because + binds tighter than ^, this evaluates as ArrayIndex hash ^ (7 + type hash) ^ (11 +
    /// name hash) ^ 13 ^ 17.
    /// </summary>
    public override int GetHashCode() => this.ArrayIndex.GetHashCode() ^ 7 + this.FixedBSignatureType.GetHashCode() ^ 11 + this.VariableName.GetHashCode() ^ 13 ^ 17;

    public override string ToString()
    {
      string str1 = this.VariableName + (this.ArrayIndex == -1 ? string.Empty : string.Format("[{0}]", (object) this.ArrayIndex));
      FailsafeFixedBSignatureType signatureType = this.FixedBSignatureType;
      // Example: name "Speed", index 2 and type Free give "Speed[2]_F". Any other type gives the
      // suffix "_L".
      return str1 + "_" + (signatureType == FailsafeFixedBSignatureType.Free ? "F" : "L");
    }
  }
}
