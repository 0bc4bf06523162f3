namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// A coil gate that resets an IEC timer.
    /// </summary>
    internal interface IFLDResetIECTimerCoilGate
    {
    }
}
