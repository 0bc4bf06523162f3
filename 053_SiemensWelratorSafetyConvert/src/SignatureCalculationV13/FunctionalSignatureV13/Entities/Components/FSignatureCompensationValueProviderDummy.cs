/*
 * Compensation provider that supplies no compensation values; GetCompensationValues does nothing.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal class FSignatureCompensationValueProviderDummy : IFSignatureCompensationValueProvider
    {
        public void GetCompensationValues()
        {
            //No compensations available
        }
    }
}
