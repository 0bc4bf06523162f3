/*
 * Swaps in the system signature's rule set. FProgramFunctionalElement and
 * RuntimegroupFunctionalElement get their system calculators and BaseFunctionalElement gets the
 * default one, each handed this factory. With no FobFunctionalElement rule here, that type is
 * resolved through its base types by the inherited GetCalculator. The part calculator choice is
 * inherited unchanged.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories
{
    /// <summary>
    /// The calculator factory of the system signature: the F-program and runtime groups take
    /// their system calculators, every other element the default one.
    /// </summary>
    internal class FSystemSignatureCalculatorFactory : FSignatureCalculatorFactory
    {
        public FSystemSignatureCalculatorFactory(IFunctionalSignatureBlFactory blFactory) : base(blFactory)
        {
        }

        /// <summary>
        /// Runs from the base constructor after m_BLFactory is set and before this class's
        /// constructor body, so these rules can use the BL factory.
        /// </summary>
        protected override void InitSignatureCalculatorDecisionLogic()
        {
            m_SignatureCalculatorCreationHandler = new CreationHandler<Type, IFSignatureCalculator>(3);
            m_SignatureCalculatorCreationHandler.AddDecisionRule(
                type => type == typeof(FProgramFunctionalElement),
                type => new FProgramSystemSignatureCalculator(m_BLFactory, this));
            m_SignatureCalculatorCreationHandler.AddDecisionRule(
                type => type == typeof(RuntimegroupFunctionalElement),
                type => new RuntimegroupSystemSignatureCalculator(m_BLFactory, this));
            m_SignatureCalculatorCreationHandler.AddDecisionRule(
                type => type == typeof(BaseFunctionalElement),
                type => new DefaultFSignatureCalculator(m_BLFactory, this));
        }
    }
}
