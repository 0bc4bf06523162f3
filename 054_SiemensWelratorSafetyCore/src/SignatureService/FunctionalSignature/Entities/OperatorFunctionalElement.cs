/*
 * Leaf element that passes an operator description's data to signature calculation. That data is
 * the operator identifier, the related macro interface identifier, and the source and destination
 * type identifiers with a flag saying whether they are relevant. Every member forwards to the
 * stored description, which also serves as debug info.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class OperatorFunctionalElement : BaseFunctionalElement, IOperatorSignatureCalculationDataProvider, IDebugDataProvider
    {

        private readonly IOperatorDescriptionData m_OperatorDescriptionData;

        public OperatorFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory, IOperatorDescriptionData operatorDescriptionData) : base(parent, fSignatureFactory)
        {
            this.m_OperatorDescriptionData = operatorDescriptionData;
        }
      
        #region IOperatorSignatureCalculationDataProvider

        public uint GetRelatedMacroInterfaceIdentifier()
        {
            // Public, unlike the explicit operator identifier member, and it calls a method on the
            // description rather than reading a property.
            return this.m_OperatorDescriptionData.GetRelatedMacroInterfaceIdentifier();
        }

        uint IOperatorSignatureCalculationDataProvider.GetOperatorIdentifier()
        {
            return this.m_OperatorDescriptionData.OperatorIdentifier;
        }

        public bool TypeIdentifiersAreRelevant
        {
            get {  
         
                // When this is false, the source and destination identifiers below are still
                // returned exactly as the description holds them.
                return this.m_OperatorDescriptionData.TypeIdentifiersAreRelevant;
            }
        }

        public uint SourceTypeIdentifier
        {
            get { return this.m_OperatorDescriptionData.SourceTypeIdentifier; }
        }

        public uint DestinationTypeIdentifier
        {
            get { return this.m_OperatorDescriptionData.DestinationTypeIdentifier; }
        }

        IDebugInfoData IDebugDataProvider.GetDebugInfo()
        {
            return this.m_OperatorDescriptionData;
        }
        #endregion
    }
}
