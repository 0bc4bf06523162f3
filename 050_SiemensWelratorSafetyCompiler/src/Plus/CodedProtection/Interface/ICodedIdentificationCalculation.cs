/*
 * Computes uint coded identification numbers: start values from a calculation input, an instance B
 * value for one channel, and a coded identification value for a channel value.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface {
  internal interface ICodedIdentificationCalculation {
    uint GetStartValues(ICodedIdentificationCalculationInput codedIdentificationCalculationInput);

    uint GetInstanceBFor(ICodedIdentificationCalculationInputForChannel codedIdentificationCalculationInput);

    uint GetCodedIdentificationValue(ICodedIdentificationCalculationInputForChannelValue calculationInput);
  }
}
