/*
 * Supplies operator and related macro interface identifiers, plus source and destination type
 * identifiers flagged by TypeIdentifiersAreRelevant.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    interface IOperatorSignatureCalculationDataProvider : IFSignatureCalculationDataProvider, IDebugDataProvider
    {
        uint GetRelatedMacroInterfaceIdentifier();

        uint GetOperatorIdentifier();

        bool TypeIdentifiersAreRelevant { get; }

        uint SourceTypeIdentifier { get; }

        uint DestinationTypeIdentifier { get; }
    }
}
