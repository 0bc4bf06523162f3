/*
 * Holds a settable element that this element substitutes.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface ISubstitute
    {
        IFunctionalElement SubstitutedElement { get; set; }
    }
}
