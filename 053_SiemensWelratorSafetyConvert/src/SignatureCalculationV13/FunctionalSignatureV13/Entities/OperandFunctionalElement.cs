/*
 * Wraps one operand description in a leaf element. Its instance identifiers, field name and debug
 * text are exposed through the signature calculation data provider interface, and each is read
 * from the stored description on every call.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// Leaf element that hands the operand description to the signature calculation. Its
    /// signature content is the operand data alone (see OperandDependencyResolver), so its own
    /// identity value is empty.
    /// </summary>
    internal class OperandFunctionalElement : BaseFunctionalElement, IOperandSignatureCalculationDataProvider
    {
        private readonly IOperandDescriptionData m_OperandDescription;

        protected override IFSignatureValue IdentityValue
        {
            get { return SignatureFactory.GetEmptySignatureValue(); }
        }

        /// <summary>
        /// The description is stored without a null check, so a null description only fails later,
        /// when a provider method reads from it.
        /// </summary>
        public OperandFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory, IOperandDescriptionData operandDescription)
            : base(parent, fSignatureFactory)
        {
            m_OperandDescription = operandDescription;
        }

        /// <summary>
        /// These members are explicit interface implementations, so callers reach them only through
        /// an IOperandSignatureCalculationDataProvider reference and not through the class type.
        /// </summary>
        IEnumerable<uint> IOperandSignatureCalculationDataProvider.GetOperandInstances()
        {
            return m_OperandDescription.InstanceIdentifiers;
        }

        string IOperandSignatureCalculationDataProvider.GetOperandField()
        {
            return m_OperandDescription.FieldName;
        }

        string IOperandSignatureCalculationDataProvider.GetDebugInfo()
        {
            return m_OperandDescription.DebugInfo;
        }
    }
}
