/*
 * Public holder of the block templates as a settable, mutable list.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    public interface IDriverSignatureTemplates
    {
        List<BlockTemplate> BlockTemplates { get; set; }
    }
}
