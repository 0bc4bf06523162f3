/*
 * Contract that decides whether a signature type belongs to a type group and which order algorithm
 * that group uses.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IFSignatureTypeGroupMappings
    {
        bool IsSignatureTypeInGroup(FSignatureType signatureType, FSignatureTypeGroup signatureTypeGroup);
        FSignatureOrderAlgorithm GetOrderAlgorithm(FSignatureTypeGroup signatureTypeGroup);
    }
}
