/*
 * Declares a calculator that reduces plain source block content to a single int value.
 */
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature
{
    internal interface IPlainPropagationCalculator
    {
        int Calculate(IPlainSourceBlockContent content);
    }
}
