/*
 * Leaf element that exposes a stored operand description to signature calculation and debugging.
 * The instance identifiers and field name come straight from the description, and the description
 * itself serves as debug info.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class OperandFunctionalElement : BaseFunctionalElement,IOperandSignatureCalculationDataProvider,IDebugDataProvider
    {

        private readonly IOperandDescriptionData m_OperandDescription;

        public OperandFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory, IOperandDescriptionData operandDescription) :base(parent,fSignatureFactory)
        {
            // Stored as given; each accessor reads it at call time.
            this.m_OperandDescription = operandDescription;
        }

        #region IOperandSignatureCalculationDataProvider
        IEnumerable<uint> IOperandSignatureCalculationDataProvider.GetOperandInstances()
        {
            return this.m_OperandDescription.InstanceIdentifiers;
        }

        string IOperandSignatureCalculationDataProvider.GetOperandField()
        {
            return m_OperandDescription.FieldName;
        }

        IDebugInfoData IDebugDataProvider.GetDebugInfo()
        {
            // Returned without wrapping, which compiles because the operand description type
            // converts implicitly to IDebugInfoData.
            return this.m_OperandDescription;
        }
        #endregion
    }
}
