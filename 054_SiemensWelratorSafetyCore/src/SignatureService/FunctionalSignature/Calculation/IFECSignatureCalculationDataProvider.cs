/*
 * Provides a code block's input and output expectation elements as two separate sequences for
 * signature calculation.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    interface IFECSignatureCalculationDataProvider
    {
        IEnumerable<ICodeBlockExpectationDataElement> GetInputExpectations();

        IEnumerable<ICodeBlockExpectationDataElement> GetOutputExpectations();
    }
}
