/*
 * Lists the sources an operand can come from, numbered explicitly from zero to five.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    public enum OperandSource
    {
        Wire = 0,
        FupLabel = 1,
        SourceOne = 2,
        SourceTwo = 3,
        MinInt = 4,
        MaxInt = 5
    }
}
