/*
 * Operator kinds with implicit values; PlainMove is 0 and Call is 1, the reverse of
 * SystemCodeOperationType.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
  public enum OperatorType
  {
      PlainMove,
      Call,
      PlainComConverter,
      Reference,
      CodedComComverter
  }
}
