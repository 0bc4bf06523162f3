/*
 * Resolves the B-signature for a calculated descriptor once, in the constructor, through the
 * accessing service, and returns that same instance on every GetOrCreateBSignature call.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping
{
  using System;
  using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
  using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Services;
  using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

  internal class IdentifierMappingToBSignatureForCalculatedDescriptor : IIdentifierMappingToBSignature
  {
    private readonly IBSignature m_Signature;

    public IdentifierMappingToBSignatureForCalculatedDescriptor(IBSignatureAccessingService accessingService, ICalculatedSignatureDescriptor calculatedSignatureDescriptor)
    {
      // The descriptor is checked before the service, so when both are null the exception names
      // the descriptor.
      if (calculatedSignatureDescriptor == null) 
      { 
        throw new ArgumentNullException("calculatedSignatureDescriptor");  
      }
      if (accessingService == null)
      {
        throw new ArgumentNullException("accessingService");
      }
      // The lookup runs eagerly, so any failure in the service surfaces from the constructor
      // rather than from GetOrCreateBSignature.
      m_Signature = accessingService.GetOrCreateSignature(calculatedSignatureDescriptor);
    }

    public IBSignature GetOrCreateBSignature()
    {
      return m_Signature;
    }
  }
}
