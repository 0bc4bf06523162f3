// Stands in for the host framework's Siemens.Automation.CommonServices.BasicTypes struct SiByte: a byte of the
// framework's basic type system, as device description properties (e.g. a configuration string) hold them.
namespace Siemens.Automation.CommonServices.BasicTypes
{
    public struct SiByte
    {
        public SiByte(byte value)
        {
            Value = value;
        }

        public byte Value { get; }

        public static implicit operator byte(SiByte value)
        {
            return value.Value;
        }

        public static implicit operator SiByte(byte value)
        {
            return new SiByte(value);
        }

        public override string ToString()
        {
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
