/*
 * Creates an IOperandIdentificatorPartCalculator from one setup, which carries identificator type,
 * callable, code block and arguments.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Calculation
{
  interface ISystemCodeElementCalculationFactory
  {
    IOperandIdentificatorPartCalculator CreateCalculator(
      IIdentificatorCalculationSetup identificatorCalculationSetup);
  }
}
