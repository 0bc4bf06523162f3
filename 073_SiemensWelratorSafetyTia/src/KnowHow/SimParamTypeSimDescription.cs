/*
 * Enum of three values, numbered 0 to 2 in declaration order.
 */
namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    public enum SimParamTypeSimDescription
    {
        SimOn,
        SimVal,
        SimPerm
    }
}
