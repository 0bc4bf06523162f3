using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories
{
    /// <summary>
    /// The factory for system signatures (FSignatureCalculation.CalculateSystemFSignature): the program and its
    /// runtime groups get their system signature calculators, which visit the runtime groups, global references and
    /// system blocks and no F-OB; every other element the default calculator.
    /// </summary>
    internal class FSystemSignatureCalculatorFactory : FSignatureCalculatorFactory
    {
        public FSystemSignatureCalculatorFactory(IFunctionalSignatureBlFactory blFactory) : base(blFactory)
        {
        }

        /// <inheritdoc/>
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
