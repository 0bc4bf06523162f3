/*
 * Hands out two compensation value providers: one for F signatures and one for interface
 * compensation data looked up per block.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories
{
    internal interface ICompensationValueProviderFactory
    {
        IFSignatureCompensationValueProvider GetFSignatureCompensationValueProvider();

        IInterfaceCompensationValueProvider GetInterfaceCompensationValueProvider();
    }
}
