/*
 * Maps a calculated signature descriptor to an int signature value.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface {
  internal interface IFailsafeBSignatureCalculator {

    int Calculate(ICalculatedSignatureDescriptor calculatedSignatureDescriptor);
  }
}
