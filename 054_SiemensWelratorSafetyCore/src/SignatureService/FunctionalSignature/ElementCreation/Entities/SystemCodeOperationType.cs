namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities
{
  /// <summary>
  /// Operation kinds; they match the members of OperatorType.
  /// </summary>
  enum SystemCodeOperationType
  {
    Call,
    PlainMove,
    PlainComConverter,
    Reference,
    CodedComConverter,
    // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
    WpcReadX = 5,
}
}
