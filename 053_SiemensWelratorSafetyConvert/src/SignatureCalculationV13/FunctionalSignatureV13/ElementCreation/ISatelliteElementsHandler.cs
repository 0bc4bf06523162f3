/*
 * Single entry point: it checks a newly created child element for the satellite elements it needs
 * and adds them to the given basic block of the block element. The bool reports the outcome.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface ISatelliteElementsHandler
    {
        bool CheckAndAddNeededSatelliteElements(ICodeBlockFunctionalElement blockFElement,
                                                IFunctionalElement newChildFElement,
                                                IBasicBlock<IFunctionalElement> basicBlock);
    }
}
