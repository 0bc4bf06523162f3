/*
 * Turns the content of a plain source block into a sequence of source elements, which is the
 * element type that parser handlers take as input.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IPlainInstructionsListBuilder
    {
        IEnumerable<ISourceElement> BuildInstructions(IPlainSourceBlockContent plainSourceBlockContent);
    }
}
