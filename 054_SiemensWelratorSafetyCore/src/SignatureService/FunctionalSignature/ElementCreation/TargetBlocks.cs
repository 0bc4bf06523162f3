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
    CurrentCoverSupplements
  }
}
