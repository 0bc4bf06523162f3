/*
 * Obtains a transient B-signature from the accessing service once, in the constructor, from a
 * coded identification input and calculation, and returns that instance on every later call.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping
{
  using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
  using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Services;
  using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
  using Siemens.Welrator.Safety.Interface.Trees.Coded;

  internal class IdentifierMappingToTransientSignature : IIdentifierMappingToBSignature
  {
    private readonly IBSignature m_Signature;

    public IdentifierMappingToTransientSignature( ICodedIdentificationCalculationInput codedIdentificationInput,  ICodedIdentificationCalculation codedIdentificationCalculation, IBSignatureAccessingService signatureAccessingService)
    {
      // No argument is checked: a null service fails here with NullReferenceException, and null
      // inputs are passed to the service as they are.
      m_Signature = signatureAccessingService.GetOrCreateTransientSignature(codedIdentificationInput, codedIdentificationCalculation);
    }

    public IBSignature GetOrCreateBSignature()
    {
      return m_Signature;
    }
  }
}
