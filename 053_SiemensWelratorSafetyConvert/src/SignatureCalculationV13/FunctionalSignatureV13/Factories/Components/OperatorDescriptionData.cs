/*
 * Describes an operator by a single numeric identifier, with optional debug text passed on to
 * DebugInfoData; both values are fixed at construction and read-only afterwards.
 */
using IOperatorDescriptionData = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components.IOperatorDescriptionData;
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.Components
{
    internal class OperatorDescriptionData: DebugInfoData, IOperatorDescriptionData
    {
        public OperatorDescriptionData(uint operatorIdentifier, string debugInfo = "")
            :base(debugInfo)
        {
            OperatorIdentifier = operatorIdentifier;
        }

        public uint OperatorIdentifier { get; }
        
    }
}
