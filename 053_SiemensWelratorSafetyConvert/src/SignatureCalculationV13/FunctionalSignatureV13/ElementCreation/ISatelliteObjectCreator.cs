/*
 * One satellite object creator. HandlesElement filters the functional elements it applies to, and
 * HandleObjectCreation builds the object for the new element within the block element and basic
 * block.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface ISatelliteObjectCreator
    {
        bool HandlesElement(IFunctionalElement functionalElement);

        bool HandleObjectCreation(ICodeBlockFunctionalElement blockFElem, IFunctionalElement newFE, IBasicBlock<IFunctionalElement> basicBlock);
    }
}
