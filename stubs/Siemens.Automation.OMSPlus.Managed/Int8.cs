// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed struct Int8, as the parts name it:
// the signed 8-bit scalar of the OMS+ object model (ScalarValueType.Int8), read through Value.GetValue.
namespace Siemens.Automation.OMSPlus.Managed
{
    public struct Int8 : System.IEquatable<Int8>
    {
        public Int8(sbyte value)
        {
            Value = value;
        }

        /// <summary>The signed 8-bit value.</summary>
        public sbyte Value { get; }

        public static implicit operator sbyte(Int8 value) => value.Value;

        public static implicit operator Int8(sbyte value) => new Int8(value);

        public bool Equals(Int8 other) => Value == other.Value;

        public override bool Equals(object obj) => obj is Int8 other && Equals(other);

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
