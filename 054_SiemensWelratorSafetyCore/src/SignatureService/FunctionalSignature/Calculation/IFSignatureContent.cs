/*
 * Holds a settable sequence of strings visualizing a signature's content.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal interface IFSignatureContent
    {
        IEnumerable<string> ContentVisualization { get; set; }
    }
}
