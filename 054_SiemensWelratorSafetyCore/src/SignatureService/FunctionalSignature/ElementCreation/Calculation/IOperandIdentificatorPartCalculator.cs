/*
 * Calculate works out one operand part; its signature, identifier name and debug name are read
 * back as properties.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Calculation
{
  internal interface IOperandIdentificatorPartCalculator
  {
    void Calculate();

    uint OperandPartSignature { get; }

    string OperandIdentifierName { get; }
    
    string RelatedDebugName { get; }
  }
}
