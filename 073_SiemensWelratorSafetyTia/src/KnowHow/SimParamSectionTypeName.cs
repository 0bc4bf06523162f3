/*
 * Enum of six values, numbered 0 to 5 in declaration order.
 */
namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    public enum SimParamSectionTypeName
    {
        BO_OU,
        DI_IN,
        DI_OU,
        I_IN,
        I_OU,
        RESERVED
    }
}
