/*
 * The values are sequential, not bits: OperandsWithAddress is 3, which equals Undefined | Defined,
 * so OR-ing those two yields OperandsWithAddress.
 */
namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic
{
    public enum OperandFilter
    {
        None = 0,
        Undefined = 1,
        Defined = 2,
        OperandsWithAddress = 3
    }
}
