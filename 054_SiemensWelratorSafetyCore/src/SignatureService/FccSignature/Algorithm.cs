/*
 * Lists the FCC signature kinds that IFccCalculatorFactory can be asked to create a calculator
 * for.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FccSignature
{
   internal enum Algorithm
    {
        FccActual,
        FccValue,
        FccCompensation,
        FccConfigHardware,
        FccConfigSoftware,
        FccSwPart
    }
}
