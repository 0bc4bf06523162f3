// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class ValueType, as the PLC languages name it:
// the type of a value, its scalar type and whether it is an array of it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class ValueType
    {
        public ValueType()
        {
        }

        public ValueType(ScalarValueType scalarType)
            : this(scalarType, ArrayValueType.None)
        {
        }

        public ValueType(ScalarValueType scalarType, ArrayValueType arrayType)
        {
            ScalarType = scalarType;
            ArrayType = arrayType;
        }

        public ScalarValueType ScalarType { get; }

        public ArrayValueType ArrayType { get; }

        /// <summary>The scalar type, under the name the PLC languages read it by.</summary>
        public ScalarValueType ScalarVT => ScalarType;
    }
}
