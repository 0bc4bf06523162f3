/*
 * Declares a method returning delta and full signature strings with a bool.
 */
namespace Siemens.Welrator.Safety.Interface.FOM
{
  public interface IFModuleSignatureLogic
  {
    bool CalculateSignatures(out string signatureDelta, out string signatureFull);
  }
}
