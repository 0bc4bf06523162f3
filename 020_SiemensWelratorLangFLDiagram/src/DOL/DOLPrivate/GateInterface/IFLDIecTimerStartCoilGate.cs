namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// A coil gate that starts an IEC timer.
    /// </summary>
    internal interface IFLDIecTimerStartCoilGate
    {
    }
}
