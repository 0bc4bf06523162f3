namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// A table gate.
    /// </summary>
    internal interface IFLDTabGate
    {
    }
}
