/*
 * Maps functional element types to their signature calculators by registering decision rules in a
 * creation handler when the base class asks for its decision logic. Each rule checks the requested
 * type for exact equality. On a match it builds a new calculator from the business logic factory
 * and this factory.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories
{
    /// <summary>
    /// The factory for compile signatures.
    /// </summary>
    internal class FCompileSignatureCalculatorFactory : FSignatureCalculatorFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FCompileSignatureCalculatorFactory"/> class.
        /// </summary>
        /// <param name="blFactory">The business logic factory.</param>
        public FCompileSignatureCalculatorFactory(IFunctionalSignatureBlFactory blFactory) : base(blFactory)
        {
        }

        /// <inheritdoc/>
        protected override void InitSignatureCalculatorDecisionLogic()
        {
            // Assigning a new handler on every call drops any rules registered earlier.
            m_SignatureCalculatorCreationHandler =
                new CreationHandler<Type, IFSignatureCalculator>(4);

            // Matching uses ==, so a subclass of FProgramFunctionalElement does not satisfy this
            // rule.
            m_SignatureCalculatorCreationHandler.AddDecisionRule(
                type => type == typeof(FProgramFunctionalElement),
                type => new FProgramSignatureCalculator(m_BLFactory, this));

            m_SignatureCalculatorCreationHandler.AddDecisionRule(
                type => type == typeof(RuntimegroupFunctionalElement),
                type => new RuntimegroupSignatureCalculator(m_BLFactory, this));

            // The following rule also matches only the exact BaseFunctionalElement type, not its
            // subclasses.
            m_SignatureCalculatorCreationHandler.AddDecisionRule(
                type => type == typeof(FobFunctionalElement),
                type => new FOrganisationBlockCompileSignatureCalculator(m_BLFactory, this));

            //IMPORTANT This decision rule handles all "not known" FEs especially the undefined FE
            m_SignatureCalculatorCreationHandler.AddDecisionRule(
                type => type == typeof(BaseFunctionalElement),
                type => new DefaultFSignatureCalculator(m_BLFactory, this));
        }
    }
}
