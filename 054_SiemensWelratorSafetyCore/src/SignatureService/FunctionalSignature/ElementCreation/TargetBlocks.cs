namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
  /// <summary>
  /// The blocks a template can target.
  /// </summary>
  public enum TargetBlocks
  {
    Cover,
    CoverSH,
    FOB,
    CurrentCoverSupplements,
    // Members the OPC UA parts (067) name that this copy lacked: a spelling of a member it has names that member; the others take the values after the last.
    Any,
    Local,
    Provider,
    OpcUaConsumerResponse
  }
}
