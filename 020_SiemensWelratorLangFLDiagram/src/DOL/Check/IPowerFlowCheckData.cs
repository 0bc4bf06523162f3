namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check
{
  /// <summary>
    /// Data used when checking the power flow through the net.
    /// </summary>
    internal interface IPowerFlowCheckData
    {
        /// <summary>
        /// The powerflow number defines the order of power flow evaluation.
        /// </summary>
        int PowerFlowNumber { get; set; }
    }
}
