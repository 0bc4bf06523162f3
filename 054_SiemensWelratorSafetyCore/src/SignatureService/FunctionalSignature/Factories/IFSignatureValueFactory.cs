/*
 * Creates signature values, either empty or from an int, uint or ulong, with overload resolution
 * picking the method by the argument's static type.
 */
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories
{
  internal interface IFSignatureValueFactory
  {
    IFSignatureValue GetEmptySignatureValue();

    IFSignatureValue CreateFSignatureValue(int value);

    IFSignatureValue CreateFSignatureValue(uint value);

    IFSignatureValue CreateFSignatureValue(ulong value);
  }
}
