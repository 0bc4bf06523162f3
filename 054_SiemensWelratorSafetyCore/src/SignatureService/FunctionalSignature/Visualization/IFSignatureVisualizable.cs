/*
 * Exposes the signature type, reference type and name of an element being visualized.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization
{
  internal interface IFSignatureVisualizable
  {
    FSignatureType SigType { get; }
    FReferenceType RefType { get; }
    string Name { get; }
   }
}
