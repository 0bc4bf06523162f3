/*
 * Picks the signature calculator for a functional element type and the part calculator for an
 * order algorithm. The constructor stores the BL factory, then calls the virtual rule setup. Each
 * rule there matches one exact type and builds a calculator that is handed the BL factory and this
 * factory. GetCalculator walks the element type's base chain until a rule matches, so a subclass
 * without its own rule uses its nearest ancestor that has one.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories
{
    /// <summary>
    /// Chooses the calculator of a V13 functional element by its type (or the nearest base type
    /// with a rule), and the part calculator by the order algorithm.
    /// </summary>
    internal class FSignatureCalculatorFactory : IFSignatureCalculatorFactory
    {
        /// <summary>
        /// Set before the rule setup runs, because the rule lambdas read it when they build a
        /// calculator.
        /// </summary>
        protected readonly IFunctionalSignatureBlFactory m_BLFactory;

        /// <summary>
        /// Not readonly, because it is assigned in the virtual setup so that a derived factory can
        /// replace the whole rule set.
        /// </summary>
        protected CreationHandler<Type, IFSignatureCalculator> m_SignatureCalculatorCreationHandler;

        public FSignatureCalculatorFactory(IFunctionalSignatureBlFactory blFactory)
        {
            if (blFactory == null)
                throw new ArgumentNullException("blFactory");
            m_BLFactory = blFactory;
            // Virtual call from the constructor: an override runs before the derived constructor's
            // body, so it may rely only on fields set here.
            InitSignatureCalculatorDecisionLogic();
        }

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
            // Example: for a type derived from RuntimegroupFunctionalElement with no rule of its
            // own, the first pass fails and the pass on RuntimegroupFunctionalElement matches.
            for (Type type = elementType; type != null; type = type.BaseType)
            {
                IFSignatureCalculator calculator;
                if (m_SignatureCalculatorCreationHandler.TryCreateTarget(type, out calculator))
                {
                    return calculator;
                }
            }
            // Reached when no type in the chain, up to object, has a rule.
            throw new ArgumentException("No signature calculator for " + elementType, "elementType");
        }

        public IFSignaturePartCalculator GetPartCalculator(FSignatureOrderAlgorithm order)
        {
            // OrderInvariant takes the addition part calculator and every other order value takes
            // the CRC one; each call builds a new calculator.
            return order == FSignatureOrderAlgorithm.OrderInvariant
                ? (IFSignaturePartCalculator)new AdditionFSignaturePartCalculator(this, m_BLFactory.GetFSignatureFactory())
                : new CrcFSignaturePartCalculator(this, m_BLFactory.GetFSignatureFactory());
        }
    }
}
