using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories
{
    /// <summary>
    /// Gives the signature calculator of a functional element by its type (its own rule, else the rule of
    /// its nearest base type) and the part calculator of an order algorithm.
    /// </summary>
    internal class FSignatureCalculatorFactory : IFSignatureCalculatorFactory
    {
        protected readonly IFunctionalSignatureBlFactory m_BLFactory;

        protected CreationHandler<Type, IFSignatureCalculator> m_SignatureCalculatorCreationHandler;

        public FSignatureCalculatorFactory(IFunctionalSignatureBlFactory blFactory)
        {
            m_BLFactory = blFactory ?? throw new ArgumentNullException(nameof(blFactory));
            InitSignatureCalculatorDecisionLogic();
        }

        /// <summary>
        /// The rules of the functional signature; the last one takes every element no other rule knows.
        /// </summary>
        protected virtual void InitSignatureCalculatorDecisionLogic()
        {
            m_SignatureCalculatorCreationHandler = new CreationHandler<Type, IFSignatureCalculator>(4);
            m_SignatureCalculatorCreationHandler.AddDecisionRule(
                type => type == typeof(FProgramFunctionalElement),
                type => new FProgramSignatureCalculator(m_BLFactory, this));
            m_SignatureCalculatorCreationHandler.AddDecisionRule(
                type => type == typeof(RuntimegroupFunctionalElement),
                type => new RuntimegroupSignatureCalculator(m_BLFactory, this));
            m_SignatureCalculatorCreationHandler.AddDecisionRule(
                type => type == typeof(FobFunctionalElement),
                type => new FOrganisationBlockSignatureCalculator(m_BLFactory, this));
            m_SignatureCalculatorCreationHandler.AddDecisionRule(
                type => type == typeof(BaseFunctionalElement),
                type => new DefaultFSignatureCalculator(m_BLFactory, this));
        }

        public IFSignatureCalculator GetCalculator(Type elementType)
        {
            for (Type type = elementType; type != null; type = type.BaseType)
            {
                if (m_SignatureCalculatorCreationHandler.TryCreateTarget(type, out IFSignatureCalculator calculator))
                {
                    return calculator;
                }
            }
            throw new ArgumentException("No signature calculator for " + elementType, nameof(elementType));
        }

        /// <summary>
        /// An order-invariant part adds the values of its children, an order-variant one takes their CRC.
        /// </summary>
        public IFSignaturePartCalculator GetPartCalculator(FSignatureOrderAlgorithm order)
        {
            return order == FSignatureOrderAlgorithm.OrderInvariant
                ? (IFSignaturePartCalculator)new AdditionFSignaturePartCalculator(this, m_BLFactory.GetFSignatureFactory())
                : new CrcFSignaturePartCalculator(this, m_BLFactory.GetFSignatureFactory());
        }
    }
}
