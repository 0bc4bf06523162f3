namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// A gate with the outputs A, B, C and D.
    /// </summary>
    internal interface IFLDABCDOutGate
    {
    }
}
