namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// A table gate with an operand.
    /// </summary>
    internal interface IFLDTabOperandGate
    {
    }
}
