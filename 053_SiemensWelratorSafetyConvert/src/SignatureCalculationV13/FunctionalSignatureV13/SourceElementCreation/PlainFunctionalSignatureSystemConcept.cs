/*
 * Treats a data block as access to the system concept exactly when its FBlockExtension block name
 * equals BlockName.FaultIndicationConnectionData, and every other block returns false.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using IFunctionalSignatureSystemConcept = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation.IFunctionalSignatureSystemConcept;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.SourceElementCreation
{
    internal class PlainFunctionalSignatureSystemConcept : IFunctionalSignatureSystemConcept
    {
        public bool IsAccessToSystemConcept(IFDataBlock dataBlock)
        {
            return dataBlock.FBlockExtension.BlockName == BlockName.FaultIndicationConnectionData;
        }
    }
}
