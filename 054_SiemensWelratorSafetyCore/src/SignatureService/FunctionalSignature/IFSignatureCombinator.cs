/*
 * Declares IFSignatureCombinator, an interface with no members, so implementing it requires
 * nothing.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    public interface IFSignatureCombinator
    {
    }
}
