// Stand-in for the host framework: Siemens.Automation.OMSPlus.AttributeIntType, an attribute value of an OMS+ object
// kept as an unsigned integer.
namespace Siemens.Automation.OMSPlus
{
    public struct AttributeIntType
    {
        public AttributeIntType(uint value)
        {
            Value = value;
        }

        public uint Value { get; }

        public static explicit operator uint(AttributeIntType attribute)
        {
            return attribute.Value;
        }
    }
}
