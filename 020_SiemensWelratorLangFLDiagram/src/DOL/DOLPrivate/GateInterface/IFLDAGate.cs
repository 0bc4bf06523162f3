namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// An AND gate.
    /// </summary>
    internal interface IFLDAGate
    {
    }
}
