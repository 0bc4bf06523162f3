namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// A coil gate of the GRAPH drawing layer.
    /// </summary>
    internal interface IFLDGraphDrawingLayerCoilGate
    {
    }
}
