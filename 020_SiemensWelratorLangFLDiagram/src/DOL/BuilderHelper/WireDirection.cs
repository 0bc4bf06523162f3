namespace Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper
{
  /// <summary>
  /// Direction of the indicated information flow in a wire.
  /// </summary>
  public enum WireDirection
  {
    /// <summary>
    /// Information flow is undefined.
    /// </summary>
    Undef,
    /// <summary>
    /// Information flow is indicated from the reference to the connection.
    /// </summary>
    InformationFlowFromReferenceToWireToConnection,
    /// <summary>
    /// Information flow is indicated from the connection to the reference.
    /// </summary>
    InformationFlowFromConnectionToWireToReference,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    Out = 3,
  }
}
