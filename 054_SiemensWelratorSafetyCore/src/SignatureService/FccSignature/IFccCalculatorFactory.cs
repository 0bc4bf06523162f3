/*
 * Creates a signature calculator for a programmable device and the selected FCC Algorithm value.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FccSignature
{
    internal interface IFccCalculatorFactory
    {
        ISignatureCalculator CreateCalculator(IProgrammableDevice device, Algorithm algorithm);
    }
}
