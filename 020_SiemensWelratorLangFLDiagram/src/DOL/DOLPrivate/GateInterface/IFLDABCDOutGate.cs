namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// A gate with the outputs A, B, C and D: the A, B, C gate with one output more.
    /// </summary>
    internal interface IFLDABCDOutGate : IFLDABCOutGate
    {
    }
}
