/*
 * Computes a coded identification value for each relevant coded identification calculation input.
 * Each value is stored in the coded identification signatures under that input's
 * RelevantChannelDriverValueMember. Protect takes no block and works only on the two objects given
 * to the constructor.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
  internal class CodedIdentificationCalculationProtector : IProtector
  {
    private readonly ICodedIdentification m_CodedIdentification;
    private readonly ICodedIdentificationCalculation m_CodedIdentificationCalculation;

    public CodedIdentificationCalculationProtector(ICodedIdentification codedIdentification, ICodedIdentificationCalculation codedIdentificationCalculation)
    {
      this.m_CodedIdentification = codedIdentification;
      this.m_CodedIdentificationCalculation = codedIdentificationCalculation;
    }

    public void Protect()
    {
      var codedSignatures = this.m_CodedIdentification.CodedIdentificationSignatures;
      // Inputs are computed and stored one at a time, so values are stored in the order
      // RelevantCodedIdentificationCalculations yields them.
      foreach (var identificationInput in this.m_CodedIdentification.CodedIdentificationCalculationInputs.RelevantCodedIdentificationCalculations)
      {
        var codedIdentificationValue = this.m_CodedIdentificationCalculation.GetCodedIdentificationValue(identificationInput);
        codedSignatures.StoreCodedIdentification(identificationInput.RelevantChannelDriverValueMember, codedIdentificationValue);
      }
    }
  }
}
