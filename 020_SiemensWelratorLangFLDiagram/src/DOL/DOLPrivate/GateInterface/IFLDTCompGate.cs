namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// A compare gate of the time/type compare family.
    /// </summary>
    internal interface IFLDTCompGate
    {
    }
}
