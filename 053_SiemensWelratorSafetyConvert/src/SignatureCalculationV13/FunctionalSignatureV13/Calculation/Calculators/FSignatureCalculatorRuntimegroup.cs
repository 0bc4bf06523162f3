/*
 * Provides two calculators for a runtime group's data provider. RuntimegroupSignatureCalculator
 * calculates every F organisation block of the group and then its global references.
 * RuntimegroupSystemSignatureCalculator calculates the global references and then the system
 * blocks, with no organisation blocks. Both pass the shared CalculatorFactory and
 * FSignatureTypeGroup to each element's PerformCalculate and combine results with &=, so a failure
 * never stops later steps but makes the result false. Both return false when the provider is not
 * an IRuntimegroupFSignatureCalculationDataProvider.
 */
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators
{
    internal class RuntimegroupSignatureCalculator
        : BaseFSignatureCalculator
    {
        public RuntimegroupSignatureCalculator(IFunctionalSignatureBlFactory blFactory,
                                                IFSignatureCalculatorFactory calculatorFactory)
            : base(blFactory, calculatorFactory)
        {
        }

        public override bool Calculate(IFSignatureCalculationDataProvider dataProvider,
                                        FSignatureTypeGroup fSignatureTypeGroup)
        {
            // Starts false so a provider of the wrong type reports that no work was performed.
            var workPerformed = false;

            if (dataProvider is IRuntimegroupFSignatureCalculationDataProvider rtgCalculatableFbsp)
            {
                workPerformed = CalculateFOrganisationBlocks(rtgCalculatableFbsp, fSignatureTypeGroup);
                // Global references are calculated even when an organisation block failed, because
                // &= evaluates its right side. The result is true only when both steps succeed.
                workPerformed &= CalculateGlobalReferences(rtgCalculatableFbsp.GlobalReferences, fSignatureTypeGroup);
            }

            return workPerformed;
        }

        private bool CalculateFOrganisationBlocks(IRuntimegroupFSignatureCalculationDataProvider rtgCalculatable,
                                                   FSignatureTypeGroup fSignatureTypeGroup)
        {
            var workPerformed = true;

            // Each block is cast first to IFobFunctionalElement and then to
            // IFSignatureCalculatableElement, and a block missing either interface throws
            // InvalidCastException. An empty block list yields true.
            foreach (var fob in rtgCalculatable.FOrganisationBlocks.Cast<IFobFunctionalElement>())
            {
                workPerformed &= ((IFSignatureCalculatableElement)fob).PerformCalculate(CalculatorFactory, fSignatureTypeGroup);
            }

            return workPerformed;
        }

        private bool CalculateGlobalReferences(IGlobalReferenceHandler globalReferenceHandler, FSignatureTypeGroup fSignatureTypeGroup)
        {
            // The handler must implement IFSignatureCalculatableElement or the cast throws.
            return ((IFSignatureCalculatableElement)globalReferenceHandler).PerformCalculate(CalculatorFactory, fSignatureTypeGroup);
        }
    }

    internal class RuntimegroupSystemSignatureCalculator
    : BaseFSignatureCalculator
    {
        public RuntimegroupSystemSignatureCalculator(IFunctionalSignatureBlFactory blFactory, IFSignatureCalculatorFactory calculatorFactory)
            : base(blFactory, calculatorFactory)
        {
        }

        public override bool Calculate(IFSignatureCalculationDataProvider dataProvider, FSignatureTypeGroup fSignatureTypeGroup)
        {
            // As in RuntimegroupSignatureCalculator, a provider of the wrong type yields false.
            var workPerformed = false;

            if (dataProvider is IRuntimegroupFSignatureCalculationDataProvider rtgCalculatableFbsp)
            {
                workPerformed = CalculateGlobalReferences(rtgCalculatableFbsp.GlobalReferences, fSignatureTypeGroup);
                // Global references come first, then system blocks. Both always run once the
                // provider type matches, and either failure makes the result false.
                workPerformed &= CalculateSystemBlocks(rtgCalculatableFbsp.SystemBlocks, fSignatureTypeGroup);
            }

            return workPerformed;
        }

        private bool CalculateGlobalReferences(IGlobalReferenceHandler globalReferenceHandler, FSignatureTypeGroup fSignatureTypeGroup)
        {
            return ((IFSignatureCalculatableElement)globalReferenceHandler).PerformCalculate(CalculatorFactory, fSignatureTypeGroup);
        }

        private bool CalculateSystemBlocks(ISystemBlocksHandler systemBlocksHandler, FSignatureTypeGroup fSignatureTypeGroup)
        {
            // The system blocks handler must implement IFSignatureCalculatableElement or the cast
            // throws, and its result is returned unchanged.
            return ((IFSignatureCalculatableElement)systemBlocksHandler).PerformCalculate(CalculatorFactory, fSignatureTypeGroup);
        }
    }
}
