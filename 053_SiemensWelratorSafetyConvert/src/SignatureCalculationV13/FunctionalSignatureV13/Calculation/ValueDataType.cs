/*
 * Kinds of value data entry, numbered 0 for Block through 5 for Struct.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal enum ValueDataType
    {
        Block = 0,
        Primitive,
        MultiInstance,
        Udt,
        Array,
        Struct,
    }
}
