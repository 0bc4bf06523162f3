namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// An IEC timer gate (TP, TON, TOF, TONR boxes).
    /// </summary>
    internal interface IFLDIECTimerGate
    {
    }
}
