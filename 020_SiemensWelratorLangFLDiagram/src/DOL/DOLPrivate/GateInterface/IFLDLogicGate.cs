namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// A logic gate (AND, OR, XOR boxes).
    /// </summary>
    internal interface IFLDLogicGate
    {
    }
}
