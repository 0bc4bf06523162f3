/*
 * Declares FunctionalElementTypeIdentificator, a public class with no members beyond its default
 * constructor.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    public class FunctionalElementTypeIdentificator
    {
    }
}
