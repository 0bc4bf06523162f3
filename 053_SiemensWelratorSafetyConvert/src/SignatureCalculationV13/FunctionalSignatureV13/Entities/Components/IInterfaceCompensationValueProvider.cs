/*
 * Looks up compensation data by block identifier and returns false when none exists for that
 * block.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface IInterfaceCompensationValueProvider
    {
        bool TryGetCompensationData(string blockIdentifier, out IInterfaceCompensationData compensationData);
    }
}
