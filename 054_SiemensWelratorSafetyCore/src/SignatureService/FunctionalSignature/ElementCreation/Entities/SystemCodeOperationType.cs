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
    CodedComConverter
  }
}
