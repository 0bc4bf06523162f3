/*
 * Contract turning a block's code template into functional elements under a parent container,
 * returning success.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IExpectationsToFunctionalElementsTransformer
    {
        bool Transform(IContainerFunctionalElement parentElement, CodeTemplate codeTemplate, IBlockInfoAccessor blockInfoAccessor);
    }
}
