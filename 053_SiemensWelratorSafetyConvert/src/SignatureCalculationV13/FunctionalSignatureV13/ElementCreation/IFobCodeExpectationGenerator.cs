/*
 * FOB code expectation generator that can also integrate a cover block.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IFobCodeExpectationGenerator : ICodeExpectationGenerator
    {
        void IntegrateCover(ICoverBlockInfoAccessor cover);
    }
}
