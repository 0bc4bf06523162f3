/*
 * Returns a version GUID as a string, not as System.Guid.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface ILibElementGUIDProvider
    {
        string GetVersionGuid();
    }
}
