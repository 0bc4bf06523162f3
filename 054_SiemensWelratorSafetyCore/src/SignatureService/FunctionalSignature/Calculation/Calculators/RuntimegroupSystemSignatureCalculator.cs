/*
 * Computes the system-side signatures of a runtime group: its global references handler and then
 * its system blocks handler each calculate themselves, and the result is true only when both
 * succeed.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators
{
    internal class RuntimegroupSystemSignatureCalculator : BaseFSignatureCalculator
    {
        public RuntimegroupSystemSignatureCalculator(IFunctionalSignatureBlFactory blFactory, IFSignatureCalculatorFactory calculatorFactory)
                : base(blFactory, calculatorFactory)
        { }

        public override bool Calculate(IFSignatureCalculationDataProvider dataProvider, FSignatureTypeGroup fSignatureTypeGroup)
        {
            bool retVal = false;

            var rtgData = dataProvider as IRuntimegroupFSignatureCalculationDataProvider;
            // A provider that is not a runtime group provider gives false, with nothing
            // calculated.
            if (rtgData != null)
            {
                retVal = this.CalculateGlobalReferences(rtgData.GlobalReferences, fSignatureTypeGroup);
                // The system blocks handler runs even if the global references failed, since &=
                // does not short-circuit.
                retVal &= this.CalculateSystemBlocks(rtgData.SystemBlocks, fSignatureTypeGroup);
            }
            return retVal;
        }

        private bool CalculateGlobalReferences(IGlobalReferenceHandler globalReferenceHandler, FSignatureTypeGroup fSignatureTypeGroup)
        {
            // Each handler is cast directly to IFSignatureCalculatableElement, which throws
            // InvalidCastException if the handler does not implement that interface.
            return ((IFSignatureCalculatableElement)globalReferenceHandler).PerformCalculate(this.CalculatorFactory, fSignatureTypeGroup);
        }

        private bool CalculateSystemBlocks(ISystemBlocksHandler systemBlocksHandler, FSignatureTypeGroup fSignatureTypeGroup)
        {
            return ((IFSignatureCalculatableElement)systemBlocksHandler).PerformCalculate(this.CalculatorFactory, fSignatureTypeGroup);
        }
    }
}
