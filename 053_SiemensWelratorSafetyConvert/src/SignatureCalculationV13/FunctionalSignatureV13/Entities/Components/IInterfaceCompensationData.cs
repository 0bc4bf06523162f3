/*
 * Both values are nullable, and HasContent lets callers check for data before reading them.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface IInterfaceCompensationData
    {
        int? CrcByteDelta { get; }

        uint? CompensationValue { get; }

        bool HasContent { get; }
    }
}
